/*
 * Shows an interstitial ad through an Android Java object. The object is created on the first show
 * and then reused, and every show asks it to load again.
 */
using UnityEngine;

public static class MMADVT {
	private const string interstitialPlacementId = "231676";
	private static AndroidJavaObject advtInterstitial = null;

	public static void ShowInterstitial() {
		_showInterstitial();
	}

	private static void setupInterStitial() {
		// The object is built from the placement id and the current Unity activity, and setup runs
		// once for each object created.
		advtInterstitial = new AndroidJavaObject("com.mmmunity.mmads.MMMInterstitial",new object[]{
			interstitialPlacementId,
				getCurrentActivity()});
		advtInterstitial.Call("setupInterstitial");
	}

	private static void _showInterstitial() {
		if (advtInterstitial == null) {
			setupInterStitial();
		}
		advtInterstitial.Call("loadIntertitial");
	}

	/// <summary>
	/// The static reference stays set after this call, so a later ShowInterstitial skips setup and
	/// calls load on the same object.
	/// </summary>
	public static void destroyInterStitial() {
		if (advtInterstitial != null) { 
			advtInterstitial.Call("destroyInterStitial");
		}
	}

	private static AndroidJavaObject getCurrentActivity() {
		var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		return currentActivity;
	}
}
