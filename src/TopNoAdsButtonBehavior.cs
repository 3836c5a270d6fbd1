/*
 * Forwards no-ads clicks to the AdsButtonBehavior instance when one exists, and sets the animated
 * alpha from an integer value.
 */
using UnityEngine;

public class TopNoAdsButtonBehavior : MonoBehaviour
{
	[SerializeField]	private AnimatedAlpha alpha;
	
	
	//--------------------------------------------------------------------------------------
	
	public void OnNoAdsButtonCLick()
	{
		if (AdsButtonBehavior.Instance != null)
		{
			AdsButtonBehavior.Instance.DisableAds();
		}
	}

	public void ChangeAlpha(int alphaValue)
	{
		alpha.alpha = alphaValue;
	} 
}
