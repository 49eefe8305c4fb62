// Stand-in for Simple Android Notifications' Assets.SimpleAndroidNotifications.NotificationManager: records, shows nothing.
using System;
using System.Collections.Generic;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static List<string> Log = new List<string>();

        /// <summary>
        /// The delay only ends up in the log text and no notification is scheduled, whereas the
        /// plug-in shows one once the delay has passed.
        /// </summary>
        public static int Send(int id, TimeSpan delay, string title, string message)
        {
            Log.Add("send " + id + " " + delay + " " + title + ": " + message);
            return id;
        }

        public static void Cancel(int id)
        {
            Log.Add("cancel " + id);
        }
    }
}
