/*
 * Keeps one persistent GameObject that starts the Facebook SDK, activates the app and logs an
 * install event once, and provides LogEvent as the single path through which StatisticsLogger
 * sends app events. A copy that arrives with a later scene destroys itself in Awake.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookHelper : MonoBehaviour
{
    private static FacebookHelper Instance;

    void Awake()
    {
        // The first copy remains the Instance and survives scene loads; any later copy removes its
        // whole GameObject.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }

    void Start()
    {
        // If the SDK is already initialised, activation and install logging run at once; otherwise
        // they run in the Init callback.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            LogAppInstalled();
        }
        else
            FB.Init(() => {
                FB.ActivateApp();
                LogAppInstalled();
            });
    }

    void LogAppInstalled()
    {
        // The flag is set after the event is sent, so the install event goes out once for as long
        // as the saved settings exist.
        if (!SettingsManager.GetBoolean(SettingsManager.FACEBOOK_INSTALL_EVENT_TRACKED))
        {
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams[AppEventParameterName.ContentID] = "installs";
            eventParams[AppEventParameterName.Description] = "Total number of app installs";
            eventParams[AppEventParameterName.Success] = "1";
            LogEvent("installs", eventParams);

            SettingsManager.SetBoolean(SettingsManager.FACEBOOK_INSTALL_EVENT_TRACKED, true);
        }
    }

    public static void LogEvent(string eventName, Dictionary<string, object> eventParams, float Sum = 0f)
    {
        // Parameters take priority: a non-empty dictionary is sent without Sum, a positive Sum is
        // sent only when there are no parameters, and an empty or null dictionary with Sum 0 sends
        // a plain event.
        if(eventParams != null && eventParams.Count > 0)
        {
            FB.LogAppEvent(eventName, null, eventParams);
        }
        else
        {
            if (Sum > 0)
            {
                FB.LogAppEvent(eventName, Sum, null);
            }
            else
            {
                FB.LogAppEvent(eventName);
            }

        }
    }
}
