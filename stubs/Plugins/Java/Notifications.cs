// Stand-in for the Java side of the notifications plug-in, com.bravirex.notify.Notifications, reached through
// AndroidJavaClass by Core.NativeNotifications. The device's notification tray is not rebuilt: the scheduled
// notifications are kept in Notifications.Scheduled, where a test can read them.
using System.Collections.Generic;

namespace com.bravirex.notify
{
    public class Notifications
    {
        public class Notification
        {
            public int Id;
            public int Delay;
            public string Text;
        }

        public static readonly List<Notification> Scheduled = new List<Notification>();

        private static int lastId;

        // Schedules a notification the given number of seconds from now and returns its id.
        public static int MakeNotify(int delay, string text)
        {
            Scheduled.Add(new Notification { Id = ++lastId, Delay = delay, Text = text });
            return lastId;
        }

        public static void CancelNotify(int id)
        {
            Scheduled.RemoveAll(n => n.Id == id);
        }

        public static void ClearAll()
        {
            Scheduled.Clear();
        }
    }
}
