/*
 * Schedules three reminders each time StartOrResume runs: one at the next slot today or tomorrow,
 * one tomorrow and one the day after. Each carries the shared title and a message chosen from its
 * scheduled hour. Pause cancels all tracked notifications, and the lifecycle code calls it before
 * every reschedule. Both methods create a fresh NotificationUtils, so tracking pending IDs across
 * calls depends on the platform strategy storing them itself.
 */
using System;
using UnityEngine;


public class ConsecutiveDayStrategy : SMPISchedulingStrategy
{

    public ConsecutiveDayStrategy()
    {

    }

    #region SMPISchedulingSTrategy

    public void StartOrResume()
    {
        NotificationUtils scheduler = new NotificationUtils();
        DateTime remider_notification_date;
        String notification_msg;
        // Each Get call reads DateTime.Now again. Only the first reminder passes isNextDay, so a
        // first slot moved to tomorrow gets its own message.
        remider_notification_date = GetRemindHoursFirstTime(DateTime.Now.Hour);
        notification_msg = GetMessageOnHourFirstTime(remider_notification_date.Hour, (remider_notification_date.Date > DateTime.Now.Date));
        scheduler.ScheduleNotificationAtTime(remider_notification_date, NotificationManager.titleNotification, notification_msg);

        remider_notification_date = GetRemindHoursSecondTime(DateTime.Now.Hour);
        notification_msg = GetMessageOnHourSecondTime(remider_notification_date.Hour);
        scheduler.ScheduleNotificationAtTime(remider_notification_date, NotificationManager.titleNotification, notification_msg);

        remider_notification_date = GetRemindHoursThirdTime(DateTime.Now.Hour);
        notification_msg = GetMessageOnHourThirdTime(remider_notification_date.Hour);
        scheduler.ScheduleNotificationAtTime(remider_notification_date, NotificationManager.titleNotification, notification_msg);

    }

    public void Pause()
    {
        NotificationUtils scheduler = new NotificationUtils();
        scheduler.CancelAllNotification();
    }

    #endregion

    #region Get Remind Hours Time

    /// <summary>
    /// Slot for the first reminder: hours 0 to 10 give 13:00 today, 11 to 14 give 17:00, 15 to 16
    /// give 19:00, and 17 to 23 give 12:00 tomorrow. For example, at 16:40 the hour is 16, so the
    /// slot is 19:00 today. The date is built from today and then shifted with AddDays, so month
    /// ends roll over.
    /// </summary>
    public DateTime GetRemindHoursFirstTime(int stopHours)
    {
        int hours = 0, plusDay = 0;
        if (stopHours < 11)
        {
            hours = 13;
        }
        else if (stopHours < 15)
        {
            hours = 17;
        }
        else if (stopHours < 17)
        {
            hours = 19;
        }
        else
        {
            hours = 12;
            plusDay = 1;
        }
        DateTime now = DateTime.Now;
        DateTime nextHour = new DateTime(now.Year, now.Month, now.Day, hours, 0, 0);
        nextHour = nextHour.AddDays(plusDay);
        return nextHour;

    }

    /// <summary>
    /// Always one day ahead: hours 0 to 11 give 12:30, 12 to 16 give 17:30, and 17 to 23 give
    /// 19:00. At 16:40 this is 17:30 tomorrow, 22.5 hours after the first reminder at 19:00 today.
    /// </summary>
    public DateTime GetRemindHoursSecondTime(int stopHours)
    {
        int hours = 0, min = 0, plusDay = 0;
        if (stopHours < 12)
        {
            plusDay = 1;
            hours = 12;
            min = 30;
        }
        else if (stopHours < 17)
        {
            plusDay = 1;
            hours = 17;
            min = 30;
        }
        else
        {
            plusDay = 1;
            hours = 19;
        }
        DateTime now = DateTime.Now;
        DateTime nextHour = new DateTime(now.Year, now.Month, now.Day, hours, min, 0);
        nextHour = nextHour.AddDays(plusDay);
        return nextHour;
    }

    /// <summary>
    /// Same slot table as the second reminder but two days ahead, e.g. at 16:40 it gives 17:30 the
    /// day after tomorrow.
    /// </summary>
    public DateTime GetRemindHoursThirdTime(int stopHours)
    {
        int hours = 0, min = 0, plusDay = 0;
        if (stopHours < 12)
        {
            plusDay = 2;
            hours = 12;
            min = 30;
        }
        else if (stopHours < 17)
        {
            plusDay = 2;
            hours = 17;
            min = 30;
        }
        else
        {
            plusDay = 2;
            hours = 19;
        }
        DateTime now = DateTime.Now;
        DateTime nextHour = new DateTime(now.Year, now.Month, now.Day, hours, min, 0);
        nextHour = nextHour.AddDays(plusDay);
        return nextHour;
    }

    #endregion

    #region Get Message

    /// <summary>
    /// Branches are checked in order, so overlapping ranges go to the first match. Scheduled hours
    /// 12 and 13 take the first message, 17 the second and 19 the third. A slot dated tomorrow
    /// skips the hour check entirely.
    /// </summary>
    private String GetMessageOnHourFirstTime(int hour, bool isNextDay)
    {
        if (!isNextDay)
        {
            if (hour <= 13)
            {
                return "តើអ្នកចង់ក្លាយជាមហាសេដ្ឋីឬទេ?";
            }
            else if (12 < hour && hour <= 18)
            {
                return "ចង់ដឹងទេថាអ្នកអាចឆ្លើយបានប៉ុន្មាន​សំនួរ ប្រសិនបើអ្នកចូលលេង កម្មវិធីមហាសេដ្ឋី។";
            }
            else if (8 < hour && hour <= 20)
            {
                return "មានអារម្មណ៍ដូចចូលលេងកម្មវិធីពិតៗ។";
            }
            else
            {
                return "បង្កើនចំណេះដឹងរបស់អ្នកជាមួយកម្មវិធីមហាសេដ្ឋី។";
            }
        }
        else
        {
            return "រន្ធត់ញាប់ញ័រជាមួយកម្មវិធីមហាសេដ្ឋី។";
        }
    }

    /// <summary>
    /// Same table without the next-day case: 12:30 has hour 12 and takes the first message, 17:30
    /// the second and 19:00 the third.
    /// </summary>
    private String GetMessageOnHourSecondTime(int hour)
    {
        if (hour <= 13)
        {
            return "តើអ្នកចង់ក្លាយជាមហាសេដ្ឋីឬទេ?";
        }
        else if (12 < hour && hour <= 18)
        {
            return "ចង់ដឹងទេថាអ្នកអាចឆ្លើយបានប៉ុន្មាន​សំនួរ ប្រសិនបើអ្នកចូលលេង កម្មវិធីមហាសេដ្ឋី។";
        }
        else if (8 < hour && hour <= 20)
        {
            return "មានអារម្មណ៍ដូចចូលលេងកម្មវិធីពិតៗ។";
        }
        else
        {
            return "បង្កើនចំណេះដឹងរបស់អ្នកជាមួយកម្មវិធីមហាសេដ្ឋី។";
        }
    }

    /// <summary>
    /// Same mapping as the second reminder's messages.
    /// </summary>
    private String GetMessageOnHourThirdTime(int hour)
    {
        if (hour <= 13)
        {
            return "តើអ្នកចង់ក្លាយជាមហាសេដ្ឋីឬទេ?";
        }
        else if (12 < hour && hour <= 18)
        {
            return "ចង់ដឹងទេថាអ្នកអាចឆ្លើយបានប៉ុន្មាន​សំនួរ ប្រសិនបើអ្នកចូលលេង កម្មវិធីមហាសេដ្ឋី។";
        }
        else if (8 < hour && hour <= 20)
        {
            return "មានអារម្មណ៍ដូចចូលលេងកម្មវិធីពិតៗ។";
        }
        else
        {
            return "បង្កើនចំណេះដឹងរបស់អ្នកជាមួយកម្មវិធីមហាសេដ្ឋី។";
        }
    }

    #endregion

}
