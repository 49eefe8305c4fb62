using System;
using Assets.SimpleAndroidNotifications;

/// <summary>
/// Local notifications for chests (keyed by the chest id) and the training reminder. Nothing is
/// sent when the player has switched notifications off.
/// </summary>
public static class OblanixLocalNotif
{
    private const int CompleteTrainingId = -1;
    private static readonly TimeSpan CompleteTrainingDelay = TimeSpan.FromDays(1);

    public static void SendChestNotif(int id, TimeSpan delay, string body, string title)
    {
        if (!Enabled)
        {
            return;
        }
        NotificationManager.Cancel(id);
        NotificationManager.Send(id, delay, title, body);
    }

    public static void CancelChestNotif(int id)
    {
        NotificationManager.Cancel(id);
    }

    public static void SendCompleteTraining(string body, string title)
    {
        SendChestNotif(CompleteTrainingId, CompleteTrainingDelay, body, title);
    }

    public static void CancelCompleteTraining()
    {
        NotificationManager.Cancel(CompleteTrainingId);
    }

    private static bool Enabled
    {
        get
        {
            var player = ValueUtility.Instance != null ? ValueUtility.Instance.GetPlayer : null;
            return player == null || player.Setting == null || player.Setting.Notifications;
        }
    }
}
