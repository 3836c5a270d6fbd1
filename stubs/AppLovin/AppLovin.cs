// Stand-in for the AppLovin SDK (an ad service, not rebuilt). Events reach the listener object named by
// SetUnityAdListener as onAppLovinEventReceived messages in the next frame. A rewarded video ends closed
// early unless a host has set CompleteNextRewardedView.
using UnityEngine;

public static class AppLovin
{
    static string listener;
    static bool rewardedLoaded, interstitialLoaded;

    /// <summary>Host: the next rewarded video is watched to the end.</summary>
    public static bool CompleteNextRewardedView;

    static void Send(string ev)
    {
        string target = listener;
        UnityThreadHelper.Dispatcher.Dispatch(() =>
        {
            GameObject go = target == null ? null : GameObject.Find(target);
            if (go != null) go.SendMessage("onAppLovinEventReceived", ev, SendMessageOptions.DontRequireReceiver);
        });
    }

    public static void SetSdkKey(string key) { Debug.Log("AppLovin SDK key set"); }
    public static void InitializeSdk() { interstitialLoaded = true; Debug.Log("AppLovin initialized"); }
    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

    public static void LoadRewardedInterstitial()
    {
        rewardedLoaded = true;
        Send("LOADEDREWARDED");
    }

    public static bool IsIncentInterstitialReady() { return rewardedLoaded; }
    public static bool HasPreloadedInterstitial() { return interstitialLoaded; }

    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin interstitial shown");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded) { Send("LOADREWARDEDFAILED"); return; }
        rewardedLoaded = false;
        bool complete = CompleteNextRewardedView;
        CompleteNextRewardedView = false;
        Debug.Log("AppLovin rewarded video shown, " + (complete ? "watched to the end" : "closed early"));
        Send("DISPLAYEDREWARDED");
        Send(complete ? "REWARDAPPROVEDINFO" : "USERCLOSEDEARLY");
        Send("HIDDENREWARDED");
    }
}
