/*
 * Persistent singleton that starts a Flurry analytics session in Awake and forwards named events
 * with string parameters to it. The API keys come from SetupFlurry when it is called before the
 * first Awake; otherwise Awake uses the inspector fields. If no Flurry instance is obtained, or
 * both keys are empty, flurry stays null and LogEvent drops every event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DLC;
using Analytics;

public class FlurryReporter : MonoBehaviour {
    [Header("Flurry Settings")]
    [SerializeField]
    private string _iosApiKeyForInspector = string.Empty;

    [SerializeField]
    private string _androidApiKeyForInspector = string.Empty;

    private static string _androidApiKey;
    private static string _iosApiKey;

    IAnalytics flurry = null;
    public static FlurryReporter Instance = null;
    /// <summary>
    /// Starts true; SetupFlurry sets it to false, so Awake keeps keys set in code instead of
    /// copying the inspector values over them.
    /// </summary>
    private static bool needUpdateFlurryId = true;

    void Start()
    {

    }

    public static void SetupFlurry(string androidApiKey, string iosApiKey)
    {
        _androidApiKey = androidApiKey;
        _iosApiKey = iosApiKey;
        needUpdateFlurryId = false;
    }

    protected void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
            if(needUpdateFlurryId)
                SetupFlurry(_androidApiKeyForInspector, _iosApiKeyForInspector);

            IAnalytics _flurry = MonoSingleton<Flurry>.Instance;

            if (AssertNotNull(_flurry, "Unable to create Flurry instance!", this))
            {
                // The || starts the session when either key is non-empty; for example, an iOS key
                // with an empty Android key still starts it.
                if (Assert(!string.IsNullOrEmpty(_iosApiKey), "_iosApiKey is empty!", this) || Assert(!string.IsNullOrEmpty(_androidApiKey), "_androidApiKey is empty!", this))
                {
                    flurry = _flurry;
                    flurry.SetLogLevel(LogLevel.All);
                    flurry.StartSession(_iosApiKey, _androidApiKey);
                }
            }
        }
    }


    public void LogEvent(string name, Dictionary<string, string> Params)
    {
        LogEvent(new object[] { name, Params });
    }

    /// <summary>
    /// customEvent[0] is read as the name and customEvent[1] as the parameter dictionary. An array
    /// shorter than two throws, and the exception is caught and logged. Entries of the wrong type
    /// become null through as and are passed on.
    /// </summary>
    public void LogEvent(object[] customEvent)
    {
        if (flurry != null)
        {
            try
            {
                string eventName = customEvent[0] as string;
                Dictionary<string, string> parameters = customEvent[1] as Dictionary<string, string>;
                flurry.LogEvent(eventName, parameters);
            }
            catch (Exception e)
            {
                Debug.LogError(e, this);
            }
        }
    }

    /// <summary>
    /// Returns the condition unchanged; message and context are not used.
    /// </summary>
    private bool Assert(bool condition, string message, UnityEngine.Object context)
    {
        if (condition)
        {
            return true;
        }
        return false;
    }

    private bool AssertNotNull(object target, string message, UnityEngine.Object context)
    {
        return Assert(target != null, message, context);
    }
}
