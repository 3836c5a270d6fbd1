/*
 * Persistent singleton that starts AppsFlyer tracking in Start with the key and app id last passed
 * to SetupAppsFlyer. That method only sets static fields, so it can run before any instance
 * exists. It must run before the surviving instance's Start, or the empty defaults are sent.
 */
using UnityEngine;

public class AppsFlyerHelper : MonoBehaviour
{
    private static string AppsFlyerDevKey = string.Empty;
    private static string AppId = string.Empty;

    private static AppsFlyerHelper Instance = null;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // DestroyImmediate removes a duplicate before its Start runs, so only the first
            // instance calls InitAppsFlyer.
            DestroyImmediate(this.gameObject, true);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            Instance = this;


        }
    }

    public static void SetupAppsFlyer(string AppsFlyerDevKey, string AppId)
    {
        AppsFlyerHelper.AppsFlyerDevKey = AppsFlyerDevKey;
        AppsFlyerHelper.AppId = AppId;
    }

    private void InitAppsFlyer()
    {
        AppsFlyer.setAppsFlyerKey(AppsFlyerDevKey);
        AppsFlyer.setAppID(AppId);
        AppsFlyer.setIsDebug(false);

        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.trackAppLaunch();
    }

    void Start()
    {
        InitAppsFlyer();
    }
}
