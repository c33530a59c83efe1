// Stand-in for the Android local notifications plugin (LocalNotification): a device stand-in that only records.
// SendNotification puts a notification in Scheduled (replacing one with the same id); CancelNotification takes it
// out and adds the id to Cancelled. The player prints each as it happens.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum NotificationExecuteMode
    {
        ExactAndAllowWhileIdle
    }

    public class Notification
    {
        public int Id;
        public string Title;
        public string Message;
        public long DelaySeconds;
        public DateTime Time;
    }

    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static readonly List<int> Cancelled = new List<int>();

    public static void SendNotification(int id, long delay, string title, string message, Color bgColor, bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new Notification
        {
            Id = id,
            Title = title,
            Message = message,
            DelaySeconds = delay,
            Time = DateTime.Now.AddSeconds(delay)
        });
        // the delay is in whole seconds: the time is shown to the nearest minute
        UnityEngine.Player.Notice("notification " + id + " scheduled for " + DateTime.Now.AddSeconds(delay + 30).ToString("yyyy-MM-dd HH:mm") + ": " + message);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Cancelled.Add(id);
        UnityEngine.Player.Notice("notification " + id + " cancelled");
    }
}
