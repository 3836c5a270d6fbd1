/*
 * Keeps one persistent instance wrapping the AppLovin SDK. On Awake it initializes the SDK and
 * preloads a rewarded interstitial. It shows a regular or rewarded interstitial only when one is
 * ready.
 */
using UnityEngine;

public class ManagerAppLovin : MonoBehaviour
{
    public static ManagerAppLovin Instance;

    void Awake()
    {
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        AppLovin.InitializeSdk();
        AppLovin.LoadRewardedInterstitial();
    }

    public void Show()
    {
        if (AppLovin.HasPreloadedInterstitial())
        {
            Debug.Log("CALLL APPLOVIN INTERSTITIAL");
            AppLovin.ShowInterstitial();
        }
    }

    public void ShowRewarded()
    {
        if (IsAvailableShowRewardedInterstitial())
        {
            Debug.Log("CALLL APPLOVIN");
            // Music is muted before the rewarded ad starts.
            MusicPlayer.Source.mute = true;
            AppLovin.ShowRewardedInterstitial();
        }
        else
        {
            // When no rewarded ad is ready, UIManager is told at once that the video was not
            // completed.
            UIManager.isUserCompleteSeeVideo(false);
        }
    }

    public bool IsAvailableShowRewardedInterstitial()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    public bool IsAvailableShowInterstitial()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    public void LoadRewardedInterstitial()
    {
        AppLovin.LoadRewardedInterstitial();
    }
}
