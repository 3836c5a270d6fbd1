using UnityEngine;

/// <summary>
/// Scale factor behaviour.
/// Calculates the screen scale factor and adjusts the root size for screens that need it
/// </summary>
[RequireComponent(typeof(UIRoot))]
public class ScaleFactorBehaviour : MonoBehaviour
{
	
	public UIWidget widjet;
	private float scaleFactor;
	private UIRoot scaler;
	public static ScaleFactorBehaviour instance;
	
	void Awake()
	{
		scaler = GetComponent<UIRoot>();
		ChangeScreenSize();
	}
	
	void Start ()
	{
		if(instance == null)
		{
			instance = this;
		}
	}

	
	/// <summary>
	/// Gives the screen width divided by the widget width. For example, a 1600 px screen and an 800
	/// unit widget give 2.
	/// </summary>
	private float SetScaleFactor()
	{
		var currentRatio = (float)Screen.width / (float)Screen.height;
		var defaultRatio = (float)scaler.manualWidth / (float)scaler.manualHeight;
		scaleFactor = (float)Screen.width / (float)widjet.width;
		
		return scaleFactor;
	}
	
	public float GetScaleFactor()
	{
		// A zero value is treated as not yet computed, so the value is computed lazily on first
		// request.
		return scaleFactor == 0 ? SetScaleFactor() : scaleFactor;
	}
	
	private void ChangeScreenSize()
	{
		if(ScreenSizeHelper.NeedChangeScreenSize())
		{
			// Switches the root to a fixed 800×660 manual size for screens the helper reports as
			// needing it.
			scaler.manualWidth = 800;
			scaler.manualHeight = 660;
			scaler.UpdateScale(true);
		}
	}
	
}
