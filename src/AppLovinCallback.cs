/*
 * Registers this GameObject's name as AppLovin's Unity listener and reacts to the event strings it
 * receives. A declined offer hides the loading screen at once. An approved reward or an early
 * close reports the watch result to UIManager. A hidden or early-closed ad restores the music mute
 * setting, and a hidden one also loads the next rewarded interstitial.
 */
using UnityEngine;
using System;
using Claw.Ads;

public class AppLovinCallback : MonoBehaviour 
{
    void Awake()
    {
        AppLovin.SetUnityAdListener(gameObject.name);
    }

    void onAppLovinEventReceived(string ev)
    {
        Debug.Log("APPLOVIN CALLBACK = " + ev);

        // The checks match substrings in order and only the first match is handled, so an event
        // containing two keys goes to the earlier branch.
        if (ev.Contains("USERDECLINED"))
        {
            Debug.Log("USERDECLINED");
            LoadingScreen.Instance.HideLoadingScreenImmediately();
            
        }

        else if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            Debug.Log("REWARD APPROVED INFO");
            UIManager.isUserCompleteSeeVideo(true);
        }

        else if (ev.Contains("LOADEDREWARDED"))
        {
            Debug.Log("SUCCESSFULLY LOADED REWARDED");
        }

        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            Debug.Log("FAILED LOADED REWARDED");
        }

        else if (ev.Contains("HIDDENREWARDED"))
        {
            Debug.Log("HIDDEN REWARDED");
            MusicPlayer.Source.mute = SettingsManager.GetBoolean(SettingsManager.isMusicMuted, false);
            AppLovin.LoadRewardedInterstitial();
        }

        else if (ev.Contains("USERCLOSEDEARLY"))
        {
            Debug.Log("USER CLOSED EARLY");
            MusicPlayer.Source.mute = SettingsManager.GetBoolean(SettingsManager.isMusicMuted, false);
            UIManager.isUserCompleteSeeVideo(false);
        }

    }

}
