// Stand-in for the AppsFlyer SDK (an analytics service, not rebuilt): calls are logged.
using UnityEngine;

public static class AppsFlyer
{
    static string appId;

    public static void setAppsFlyerKey(string key) { }
    public static void setAppID(string id) { appId = id; }
    public static void setIsDebug(bool debug) { }
    public static void createValidateInAppListener(string objectName, string callbackMethod, string callbackFailedMethod) { }
    public static void loadConversionData(string objectName, string callbackMethod, string callbackFailedMethod) { }
    public static void trackAppLaunch() { Debug.Log("AppsFlyer app launch tracked for " + appId); }
    // There is no device id here.
    public static string getAppsFlyerId() { return ""; }
}
