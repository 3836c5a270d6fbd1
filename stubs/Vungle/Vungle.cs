// Stand-in for the Vungle SDK (an ad service, not rebuilt): after init an advert is available; a played
// advert reports onAdFinishedEvent in the next frame, closed early unless a host has set CompleteNextView.
using System;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static bool initialized;

    /// <summary>Host: the next advert is watched to the end.</summary>
    public static bool CompleteNextView;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        initialized = true;
        Debug.Log("Vungle initialized");
    }

    public static bool isAdvertAvailable() { return initialized; }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        if (!initialized) return;
        var args = new AdFinishedEventArgs { IsCompletedView = CompleteNextView };
        CompleteNextView = false;
        Debug.Log("Vungle advert played, " + (args.IsCompletedView ? "watched to the end" : "closed early"));
        UnityThreadHelper.Dispatcher.Dispatch(() => onAdFinishedEvent?.Invoke(args));
    }
}
