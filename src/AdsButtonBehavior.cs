/*
 * Exposes the most recently awakened instance statically, so other buttons can forward a no-ads
 * purchase request to the UI manager.
 */
using UnityEngine;

public class AdsButtonBehavior : MonoBehaviour {
	public static AdsButtonBehavior Instance = null;
	void Awake()
	{
		Instance = this;
	}
	public void DisableAds()
	{
		UIManager.Instance.PucrhaseRequiredForUnityIap();
	}
	public static  bool isAdsEnabled;
}
