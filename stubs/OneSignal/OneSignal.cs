// Stand-in for the OneSignal push SDK: keeps the init settings, registers nothing, delivers no notification.
public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    public static bool Initialized;
    public static string AppId;
    internal static NotificationOpened notificationOpened;

    public static Builder StartInit(string appId)
    {
        return new Builder(appId);
    }

    public class Builder
    {
        readonly string appId;
        NotificationOpened opened;

        internal Builder(string appId) { this.appId = appId; }

        public Builder HandleNotificationOpened(NotificationOpened handler)
        {
            opened = handler;
            return this;
        }

        public void EndInit()
        {
            AppId = appId;
            notificationOpened = opened;
            Initialized = true;
        }
    }
}

/// <summary>
/// Empty here; PlayMaker's OneSignal result carries the opened notification and the action taken.
/// </summary>
public class OSNotificationOpenedResult
{
}
