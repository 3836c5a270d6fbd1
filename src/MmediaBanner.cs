/*
 * Persistent singleton that wraps an Android Java banner object. Start picks BANNER when
 * ScreenSizeHelper asks for a screen-size change, and LEADERBOARD otherwise. showBanner creates
 * the Java object on first use and then calls its showBanner, and destroyBanner forwards to it
 * only once it exists.
 */
using UnityEngine;

public class MmediaBanner : MonoBehaviour {


    public enum BannerType
    {
        BANNER, FULL_BANNER, LARGE_BANNER, LEADERBOARD, MEDIUM_RECTANGLE, SMART_BANNER
    }


	public static MmediaBanner Instance;


	public enum Pos
    {
        Top, 
        Bottom
    }

    public Pos bannerPosition;
    private BannerType bannerType;

    public string placementId = "YOUR_PLACEMENT_ID";
    public int bannerRefreshInterval = 10000;

    AndroidJavaObject advt;
	void Awake () {
        if (Instance != null)
        {
			DestroyImmediate (this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
		Instance=this;
	}

    void Start()
    {
        bannerType = ScreenSizeHelper.NeedChangeScreenSize() == true ? BannerType.BANNER : BannerType.LEADERBOARD;
    }

    public void destroyBanner()
    {
        if (advt != null)
        {
            advt.Call("destroyBanner");
        }
    }

    public void showBanner()
    {
        if (advt == null)
        {
            // Built once and reused, so changes to position, size, placement or interval made
            // after the first show never reach the Java object. The enums are passed as their
            // ordinal ints, so reordering Pos or BannerType changes the values the Java side
            // receives.
            advt = new AndroidJavaObject("com.mmmunity.mmads.MMMADVT", new object[] { AndroidActivity.getCurrentActivity(), placementId, (int)bannerPosition, bannerRefreshInterval, (int)bannerType });
        }

        advt.Call("showBanner");
    }
}
