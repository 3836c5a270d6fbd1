// Stand-in for the OneSignal push SDK (a push service, not rebuilt): initialisation is logged; no
// notification ever arrives. OneSignalPlatform.cs is the game's own copy.
using UnityEngine;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public class UnityBuilder
    {
        public string appID;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) { return this; }

        public void EndInit() { Debug.Log("OneSignal initialized for " + appID); }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }
}
