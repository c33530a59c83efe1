/*
 * Schedules a single reminder at the next fixed slot after the current hour, with a message chosen
 * from that slot's hour, and cancels all tracked notifications on Pause.
 */
using System;
using UnityEngine;

public class RemindOneTimeInTheDayStrategy : SMPISchedulingStrategy
{

    public RemindOneTimeInTheDayStrategy()
    {
    }

    #region SMPISchedulingSTrategy

    public void StartOrResume()
    {
        DateTime remider_notification_date = GetRemindHoursTime(DateTime.Now.Hour);
        // isNextDay compares dates, so only hours 20 to 23 reach the next-day message; e.g. at
        // 13:00 the slot is 16:00, and hour 16 yields Evening.
        String notification_msg = GetMessageOnHour(remider_notification_date.Hour, (remider_notification_date.Date > DateTime.Now.Date));
        NotificationUtils scheduler = new NotificationUtils();
        scheduler.ScheduleNotificationAtTime(remider_notification_date, NotificationManager.titleNotification, notification_msg);
    }

    public void Pause()
    {
        NotificationUtils scheduler = new NotificationUtils();
        scheduler.CancelAllNotification();
    }

    /// <summary>
    /// Maps the hour to a slot: 0 to 11 gives 12:00, 12 to 14 gives 16:00, 15 to 16 gives 18:00 and
    /// 17 to 19 gives 20:00 today, while 20 to 23 gives 20:00 tomorrow. The date is built from
    /// today and then moved with AddDays, so month and year ends roll over correctly.
    /// </summary>
    public DateTime GetRemindHoursTime(int stopHours)
    {
        int hours = 0, plusDay = 0;
        if (stopHours <= 11)
        {
            hours = 12;
        }
        else if (stopHours >= 12 && stopHours <= 14)
        {
            hours = 16;
        }
        else if (stopHours > 14 && stopHours <= 16)
        {
            hours = 18;
        }
        else if (stopHours >= 17 && stopHours < 20)
        {
            hours = 20;
        }
        else
        {
            plusDay = 1;
            hours = 20;
        }
        DateTime now = DateTime.Now;
        return new DateTime(now.Year, now.Month, now.Day, hours, 0, 0).AddDays(plusDay);
    }

    #endregion

    #region Get Message

    private String GetMessageOnHour(int hour, bool isNextDay)
    {
        if (!isNextDay)
        {
            if (hour <= 13)
            {
                return "Affternoon";
            }
            else if (12 < hour && hour < 17)
            {
                return "Evening";
            }
            else
            {
                return "Night";
            }
        }
        else
        {

            return "Next Day";
        }
    }


    #endregion
}
