/*
 * Holds one scene-surviving instance that owns an interstitial and a bottom banner from the Google
 * Mobile Ads plugin; static methods forward to it and do nothing when no instance exists. An
 * interstitial is requested at Start and replaced right after each show. The banner is built
 * lazily on the first ShowBanner when no no-ads purchase exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

public class ManagerAdMob : MonoBehaviour
{
  	public static string  InterstitialAdUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
  	public static string  BannerAdUnitId = "YOUR_BANNER_AD_UNIT_ID";

	private static ManagerAdMob Instance;

    /// <summary>
    /// True once a banner request was made; _DestroyBanner clears it so the next ShowBanner builds
    /// a new banner.
    /// </summary>
    private bool isInit=false;

    private InterstitialAd interstitial;
    private BannerView bannerView;

    public static ManagerAdMob getInstance(){
        return Instance;
    }

    private bool needShowBanner { get { return !AdsDestroyer.isNoAdsPurchased(); } }

    void Awake() {
        // A duplicate from a reloaded scene is removed, so only the first instance keeps the ads.
        if (Instance != null) {
            DestroyImmediate(gameObject);
        } else {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }

    void Start()
    {
		RequestInterstitial ();
    }

   

    private void RequestInterstitial()
    {
        if (interstitial != null)
        {
            // The old ad is released before a new one replaces it in the field.
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(InterstitialAdUnitId);


         AdRequest request = new AdRequest.Builder().Build();
        

        interstitial.LoadAd(request);
    }

    private void _ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            // Starts loading the next ad at once so a later call has one ready.
            RequestInterstitial();
        }
    }

    public static void ShowInterstitial()
    {
		if (Instance != null) {
			Instance._ShowInterstitial ();
		}
    }

    private void _DestroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }

    public static void DestroyInterstitial()
    {
		if (Instance != null) {
			Instance._DestroyInterstitial ();
		}
    }

    private void RequestBanner()
    {
        if (bannerView == null)
        {

            // Uses the smaller Banner size when ScreenSizeHelper asks for it, and Leaderboard
            // otherwise.
            if (ScreenSizeHelper.NeedChangeScreenSize())
            {
                bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
            }
            else
            {
                bannerView = new BannerView(BannerAdUnitId, AdSize.Leaderboard, AdPosition.Bottom);
            }
			AdRequest request = new AdRequest.Builder().Build();
			
			bannerView.LoadAd(request);
        }
    }

    private void _ShowBanner()
    {
        if (!isInit && needShowBanner)
        {
            RequestBanner();
            isInit = true;
        }

        // Checked again here because a banner may exist from before a no-ads purchase.
        if (bannerView != null && !AdsDestroyer.isNoAdsPurchased())
        {
            bannerView.Show();
        }
    }

    public static void ShowBanner()
    {
		if (Instance != null) {
			Instance._ShowBanner ();		
		}
    }

    private void _DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
            isInit = false;
        }
    }

    public static void DestroyBanner()
    {
		if (Instance != null) {
			Instance._Hide ();
			Instance._DestroyBanner ();
		}
    }

    private void _Hide()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    public static void Hide()
    {
		if (Instance != null) {
			Instance._Hide ();
		}
    }

	public static void DestroyAllAds()
	{
		DestroyInterstitial ();
		// After this call, ShowInterstitial does nothing, because a null interstitial is only
		// requested again by Start.
		DestroyBanner ();
	}

}
