/*
 * Alternates rewarded videos between Vungle and AppLovin through a persistent singleton. Each
 * changeVideo call tries the network that was not shown last, counting shows per network against
 * that network's RequestLimit. A network at its limit hands off to the other network. An
 * unavailable network makes the other network play directly, without counting the show or changing
 * CurrentVideo. Once both counts together reach REQUEST_COUNT_MAX, both return to zero.
 */
using UnityEngine;

public class VideoRewardedUpdater : MonoBehaviour
{

    public static VideoRewardedUpdater Instance;

    private BannerInfo vungle;
    private BannerInfo appLovin;

    private const int REQUEST_COUNT_MAX = 10;

    public int CurrentCountRequest;

    public CURRENT_VIDEO_REWARD CurrentVideo = CURRENT_VIDEO_REWARD.UNDEFINED;

    void Awake()
    {
		// A second copy destroys its object, but Destroy is deferred, so the rest of Awake still
		// runs on that copy.
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
		}

		else
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	    vungle = new BannerInfo("vungle");
	    appLovin = new BannerInfo("app_lovin"); 
        Debug.Log("CURRENT MAX VUNGLE "+vungle.RequestLimit);
        Debug.Log("CURRENT MAX APPLOVIN " + appLovin.RequestLimit);
        // Starting at VUNGLE makes the first changeVideo call try AppLovin.
        CurrentVideo = CURRENT_VIDEO_REWARD.VUNGLE;
       
    }

    public void changeVideo()
    {
        // UNDEFINED matches no case, so nothing plays.
        switch (CurrentVideo)
        {
            case CURRENT_VIDEO_REWARD.VUNGLE:
                ShowAppLovin();
                break;
            case CURRENT_VIDEO_REWARD.APPLOVIN:
                ShowVungle();
                break;
        }
    }

    private void ShowAppLovin()
    {
        if (appLovin.CurrentLimit < appLovin.RequestLimit)
        {
            if (ManagerAppLovin.Instance.IsAvailableShowRewardedInterstitial())
            {
                ManagerAppLovin.Instance.ShowRewarded();
                appLovin.CurrentLimit++;
                Debug.Log("CURRENT APPLOVIN " + appLovin.CurrentLimit);
                UpdateRequestCount();
                CurrentVideo = CURRENT_VIDEO_REWARD.APPLOVIN;
            }
            else
            {
                Debug.Log("APPLOVIN DONT AVAILABLE");
                // Requests an AppLovin video for later and plays Vungle now. Because neither the
                // count nor CurrentVideo changes, the next call tries AppLovin again.
                ManagerAppLovin.Instance.LoadRewardedInterstitial();
                VungleHelper.Instance.NeedPlayVungleVideo();
            }
        }
        else
        {
            Debug.Log("REQUEST APPLOVIN MAX");
            ShowVungle();            
        }
    }

    private void ShowVungle()
    {
        if (vungle.CurrentLimit < vungle.RequestLimit)
        {
                if (VungleHelper.Instance.isAvailableShow())
                {
                    VungleHelper.Instance.NeedPlayVungleVideo();
                    vungle.CurrentLimit++;
                    Debug.Log("CURRENT VUNGLE " + vungle.CurrentLimit);
                    UpdateRequestCount();
                    CurrentVideo = CURRENT_VIDEO_REWARD.VUNGLE;
                }
                else
                {
                    Debug.Log("VUNGLE DONT AVAILABLE");
                    // Falls back to AppLovin without checking its availability or counting the
                    // show.
                    ManagerAppLovin.Instance.ShowRewarded();
                }
        }
        else
        {
            Debug.Log("REQUEST VUNGLE MAX");
            ShowAppLovin();
            
        }
    }

    private void UpdateRequestCount()
    {
        // Example: AppLovin 6 plus Vungle 4 reaches 10, so both counts and CurrentCountRequest are
        // set to 0.
        if ((appLovin.CurrentLimit + vungle.CurrentLimit) >= REQUEST_COUNT_MAX)
        {
            Debug.Log("CLEAR");
            CurrentCountRequest = 0;
            appLovin.CurrentLimit = 0;
            vungle.CurrentLimit = 0;
        }
    }

    public enum CURRENT_VIDEO_REWARD
    {
        VUNGLE,
        APPLOVIN,
        UNDEFINED
    }
}
