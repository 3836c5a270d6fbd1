/*
 * Registers with the OneSignal SDK on Start through its builder chain: StartInit with the app ID
 * and project number, then the notification-opened callback, then EndInit. The serialized fields
 * are read once, at that call.
 */
using UnityEngine;

public class OneSignalManager : MonoBehaviour
{
    private static OneSignal.NotificationOpened notificationOpenedHandler;

    [SerializeField]
    private string AndroidAppID = "YOUR_ANDROID_ONESIGNAL_APP_ID";
    [SerializeField]
    private string IosAppId = "YOUR_IOS_ONESIGNAL_APP_ID";
    [SerializeField]
    private string GoogleProjectNumber = "YOUR_GOOGLE_PROJECT_NUMBER";

    /// <summary>
    /// Supplies the ID passed to StartInit, and it reads only AndroidAppID.
    /// </summary>
    private string OneSignalAppId
    {
        get
        {
            return AndroidAppID;
        }
    }

    void Start()
    {
        InitOneSignal();
    }

    private void InitOneSignal()
    {
        // Opened notifications are routed to HandleNotificationOpened. Its empty body means
        // opening one triggers no in-game action.
        OneSignal.StartInit(OneSignalAppId, GoogleProjectNumber)
            .HandleNotificationOpened(HandleNotificationOpened)
            .EndInit();
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
