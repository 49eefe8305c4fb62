/*
 * Starts OneSignal when the component starts, registers an empty notification-opened handler, and
 * shows notifications that arrive while the app is in focus.
 */
using UnityEngine;

public class PushNotificationInitializer : MonoBehaviour
{
    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
        .HandleNotificationOpened(HandleNotificationOpened)
        .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    private static OneSignal.NotificationOpened m_NotificationOpened;

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
