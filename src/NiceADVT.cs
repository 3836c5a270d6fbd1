/*
 * Drives an Android banner ad through a Java wrapper object. SetupNiceAdvt stores the ids,
 * position and size in static fields, Awake keeps a single persistent instance, and Start creates
 * the Java object and passes those settings to it. Other scripts show or hide the banner through
 * the static _ShowBanner and _HideBanner calls. isBannerGone decides whether pausing and resuming
 * the app stop and restart the banner.
 */
using UnityEngine;

public class NiceADVT : MonoBehaviour 
{       
	#region ENUM
	/// <summary>
	/// The numeric values go to the Java initialize call as ints, so renumbering changes what it
	/// receives.
	/// </summary>
	public enum BannerPosition
	{
		BOTTOM = 0,
		TOP = 1,
		UNDEFINED = 2
	}
	public enum BannerSize
	{
		AUTO_SIZE = 0,
		DEFAULT_BANNER_320_50 = 1,
		FULL_BANNER_468_60 =2,
		LARGE_BANNER_320_100 = 3,
		LEADERBOARD_728_90 = 4,
		MEDIUM_RECTANGLE_300_250 = 5,
		UNDEFINED = 6
	}
	#endregion

	#region Static Variables
	
	//settable static variables
	private static string MmediaPlacementId = string.Empty;
	private static string InmobiAccountId = string.Empty;
	private static string InmobiPlacementId = string.Empty;
	
	/// <summary>
	/// These stay UNDEFINED, sent as 2 and 6, unless SetupNiceAdvt runs first.
	/// </summary>
	private static BannerPosition bannerPosition = BannerPosition.UNDEFINED;
	private static BannerSize bannerSize = BannerSize.UNDEFINED;
	
	private static bool needChangeIds  = true;
	#endregion
	
	#region Editor Settable Variables
	[SerializeField]
	private BannerPosition bannerPositionForInspector;
	
	[SerializeField]
	private BannerSize bannerSizeForInspector = BannerSize.DEFAULT_BANNER_320_50;
	#endregion
	
	#region For Current State
	public static NiceADVT Instance = null;
	
	private bool isBannerGone = true;
	private AndroidJavaObject bannerAndroidJavaObject;
	#endregion

	#region Stage 1 -> FIRST METHOD TO CALL BEFORE NICEADVT
	public static void SetupNiceAdvt(string MmediaPlacementId , string InmobiAccountId , string InmobiPlacementId , BannerPosition bannerPosition , BannerSize bannerSize)
	{
		NiceADVT.MmediaPlacementId = MmediaPlacementId;
		NiceADVT.InmobiAccountId = InmobiAccountId;
		NiceADVT.InmobiPlacementId = InmobiPlacementId;
		NiceADVT.bannerPosition = bannerPosition;
		NiceADVT.bannerSize = bannerSize;
		needChangeIds  = false;
	}
	#endregion

	#region Stage 2 -> SECOND METHOD TO CALL AFTER AWAKE
	private void Awake()
	{
		if (Instance != null)
		{
			DestroyImmediate(gameObject);
		}
		else 
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;					//somehow we need to access this script so generalized instance.
		}
	}
	#endregion

	#region Stage 3 -> Final Step to CREATE BANNER AND SET IT ACCORDING TO FIRST METHOD
	private void loadBanner()
	{	
		// It starts true, so the call from Start builds the Java object unless ShowBanner ran
		// earlier.
		if(isBannerGone)//to avoid banner is created again and again
		{
			bannerAndroidJavaObject = new AndroidJavaObject ("com.elrenor.sdk_wrapper_unity.NiceADVT", AndroidActivity.getCurrentActivity());
			bannerAndroidJavaObject.Call ("initialize", (int)bannerPosition , (int)bannerSize, MmediaPlacementId, InmobiAccountId, InmobiPlacementId);
		}
	}
	#endregion

	#region Feature Functions For ShowBanner & HideBanner
	public void onBannerLoaded(string isBannerLoadedSucsess)
	{
		// bool.Parse accepts "true" or "false" in any letter case and throws FormatException for
		// any other text.
		bool isSucsess = bool.Parse(isBannerLoadedSucsess);

		AndroidBannerUpdater.MmediaBannerLoaded(isSucsess);
	}

	void OnApplicationPause(bool pauseState) 
	{
		// Only a shown banner is stopped on pause and restarted on resume; a hidden one stays
		// stopped.
		if(!isBannerGone)
		{
			if(pauseState)
			{
				stopBanner();
			}
			else
			{
				startBanner();
			}
		}
    }
	#endregion

	#region Calls From Other Scripts
	public static void _HideBanner()
	{
		// Does nothing if no instance has run Awake yet.
		if (Instance != null)
		{
			Instance.HideBanner();
		}
	}
	public static void _ShowBanner()
	{
		if (Instance != null)
		{
			Instance.ShowBanner();
		}
	}
	#endregion
	
	
	#region Caller Functions

	private void HideBanner()
	{
		if(bannerAndroidJavaObject != null)
		{
			// Passing true hides the banner and false shows it.
			bannerAndroidJavaObject.Call ("hideorShowBanner", true);	//this functyion Used Hide or Show.
		}
		stopBanner();

		// Marks the banner hidden so OnApplicationPause leaves it alone.
		isBannerGone = true;

	}

	private void ShowBanner()
	{
		if(bannerAndroidJavaObject != null)
		{
			bannerAndroidJavaObject.Call ("hideorShowBanner", false);	//this functyion Used Hide or Show.
		}
		startBanner();
		isBannerGone = false;
	}

	private void stopBanner()
	{
		if(bannerAndroidJavaObject != null)
		{
		    bannerAndroidJavaObject.Call ("stopBanner");	
		}
	}
	private void startBanner()
	{
		if(bannerAndroidJavaObject != null)
		{
		    bannerAndroidJavaObject.Call ("startBanner");	
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		// The settings are read here, so SetupNiceAdvt must be called before this object's Start.
		loadBanner();
	}
	
	
	
	
}
