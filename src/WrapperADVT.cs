/*
 * Starts Android banner and optional interstitial ads through a Java wrapper object from a
 * persistent singleton. Start builds the wrapper with the current Unity activity, then passes the
 * chosen SDK names, position and type across.
 */
using UnityEngine;

public class WrapperADVT : MonoBehaviour
{


	public BannerPosition bannerPosition = BannerPosition.TOP;
	public BannerType bannerType;
	public string bannerSdk = "mobfox";
	public string interstitialSdk = "mobfox";
	public bool isIntersititalEnable;

	private static WrapperADVT Instance = null;

	private AndroidJavaObject advt;

	public enum BannerPosition
	{
		BOTTOM,
		TOP,
		RIGHTSIDE,
		LEFTSIDE
	};

	public enum BannerType
	{
		PHONE_BANNER,
		TABLET_BANNER}
	;

	void Awake()
	{
		if (Instance != null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}

	void Start()
	{
		// Start runs only on the surviving instance, because the duplicate is destroyed
		// immediately in Awake.
		advt = new AndroidJavaObject("com.elrenor.sdk_wrapper_unity.WrapperADVT", getCurrentActivity());
		initBanner();
		if (isIntersititalEnable)
		{
			initInterstitial();
		}
	}


	private void initBanner()
	{
		// Position and type are passed as their enum integers, for example TOP is 1 and
		// TABLET_BANNER is 1.
		advt.Call("initBanner", new object[]{bannerSdk, (int)bannerPosition, (int)bannerType});
	}

	private void initInterstitial()
	{
		advt.Call("initInterstitial", new object[]{interstitialSdk});
	}

	private AndroidJavaObject getCurrentActivity()
	{
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		return activity;
	}

}
