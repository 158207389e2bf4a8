// Stand-in for the device's local notifications: scheduled notifications are kept and printed,
// never shown.
using System;
using System.Collections.Generic;

namespace Notifications
{
    public class ScheduledNotification
    {
        public int Id;
        public string Title;
        public string Text;
        public int DelaySeconds;
    }

    public static class DeviceNotifications
    {
        static readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();

        public static IReadOnlyDictionary<int, ScheduledNotification> Scheduled
        {
            get { return scheduled; }
        }

        // Replaces any notification with the same id.
        public static void Schedule(int id, string title, string text, int delaySeconds)
        {
            scheduled[id] = new ScheduledNotification { Id = id, Title = title, Text = text, DelaySeconds = delaySeconds };
            Console.WriteLine("Notification " + id + " in " + delaySeconds + "s: " + title + " - " + text);
        }

        public static void Cancel(int id)
        {
            scheduled.Remove(id);
        }

        public static void Reset()
        {
            scheduled.Clear();
        }
    }
}
