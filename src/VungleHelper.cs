/*
 * Plays Vungle rewarded videos through a persistent singleton and reports the result to UIManager.
 * NeedPlayVungleVideo makes sure Vungle is initialized, attaches the finish handler and starts one
 * availability check. The check waits up to five seconds once, then either mutes music and plays,
 * or detaches the handler and reports an incomplete view. When playback finishes, the handler
 * detaches itself, reports whether the view completed, and restores the saved music mute setting.
 */
using System;
using System.Collections;
using UnityEngine;

public class VungleHelper : MonoBehaviour
{

    /// <summary>
    /// Set by SetupVungleId. It must run before the first InitVungle call, because Vungle.init runs
    /// only once.
    /// </summary>
    private static string androidAppId = String.Empty;
    private static string iosAppId = String.Empty;

    private bool isVungleInit;
    private bool isCorutineEnabled;

    public static VungleHelper Instance = null;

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
    public static void SetupVungleId(string androidAppId, string iosAppId)
    {
        VungleHelper.iosAppId = iosAppId;
        VungleHelper.androidAppId = androidAppId;
    }

    void Start()
    {
        isCorutineEnabled = false;
        InitVungle();
    }

    private static void OnVunglePlaybackFinished(AdFinishedEventArgs vungleArgs)
    {
        // Unsubscribing here makes the handler fire once per requested video.
        Vungle.onAdFinishedEvent -= OnVunglePlaybackFinished;
        UIManager.isUserCompleteSeeVideo(vungleArgs.IsCompletedView);
        // Restores the saved mute setting, undoing the forced mute from PlayVungleVideo.
        MusicPlayer.Source.mute = SettingsManager.GetBoolean(SettingsManager.isMusicMuted,false); 
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    private IEnumerator isVungleAvailable()
    {
        isCorutineEnabled = true;

        // The wait happens at most once; availability is read again afterwards and not polled
        // further.
        if (!Vungle.isAdvertAvailable())
        {
            yield return new WaitForSeconds(5);
        }

        PlayVungleVideo(Vungle.isAdvertAvailable());
        // Clearing the flag only after the play decision lets a later request start a new check.
        isCorutineEnabled = false;

    }

    private void InitVungle()
    {
        if (!isVungleInit)
        {
            Vungle.init(androidAppId, iosAppId, "vungleTest");
            isVungleInit = true;
        }
    }

    private void PlayVungleVideo(bool isAdvertAvailable)
    {
        if (isAdvertAvailable)
        {
            MusicPlayer.Source.mute = true; 
            Vungle.playAd(false, String.Empty, 6);
            Debug.Log("CALL VUNGLE");
        }
        else
        {
            // With no ad to show, the handler is dropped and UIManager gets an incomplete-view
            // result.
            Vungle.onAdFinishedEvent -= OnVunglePlaybackFinished;
            UIManager.isUserCompleteSeeVideo(false);
        }
    }

    public void NeedPlayVungleVideo()
    {
        InitVungle();
        // While a check is running, further requests are ignored.
        if (!isCorutineEnabled)
        {
            // Removing the handler before adding it keeps a single subscription across repeated
            // requests.
            Vungle.onAdFinishedEvent -= OnVunglePlaybackFinished;
            Vungle.onAdFinishedEvent += OnVunglePlaybackFinished;
            StartCoroutine(isVungleAvailable());
        }
       
    }

    public bool isAvailableShow()
    {
        return Vungle.isAdvertAvailable();
    }
}
