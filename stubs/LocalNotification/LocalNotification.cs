// Stand-in for the Android local notifications plugin (LocalNotification): a device stand-in that only records.
// SendNotification puts a notification in Scheduled (replacing one with the same id); CancelNotification takes it
// out and adds the id to Cancelled. The player prints both lists.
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
    }

    public static void CancelNotification(int id)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Cancelled.Add(id);
    }
}
