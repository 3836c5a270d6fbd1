/*
 * Applies the inspector-set color to the slider's foreground sprite once, when the component
 * starts.
 */
using UnityEngine;

public class SliderForegroundColorChanger : MonoBehaviour
{
	[SerializeField] private Color32 ForegroundSLiderColor;
	[SerializeField] private UI2DSprite ForegroundSliderSprite;
	// Use this for initialization
	void Start ()
	{
		ChangeSliderForeground();
	}
	
	private void ChangeSliderForeground()
	{
		ForegroundSliderSprite.color = ForegroundSLiderColor;
	}
}
