/*
 * Schedules one notification 24 hours after StartOrResume runs and cancels all tracked
 * notifications on Pause; each call builds its own NotificationUtils rather than keeping one.
 */
using System;
using UnityEngine;

public class RemindAfter24hourReminderStrategy : SMPISchedulingStrategy
{
    public RemindAfter24hourReminderStrategy()
    {

    }

    #region SMPISchedulingSTrategy

    public void StartOrResume()
    {
        DateTime remind_date_time = DateTime.Now.AddHours(24);
        NotificationUtils scheduler = new NotificationUtils();
        scheduler.getAwareStrategy.ScheduleNotificationAtTime(remind_date_time,"ជំរាបសួរ" ,"Test fenvivan notification");
    }

    public void Pause()
    {
        NotificationUtils scheduler = new NotificationUtils();
        scheduler.getAwareStrategy.CancelAllNotification();
    }

    #endregion

}
