using System;
using UnityEngine;

public class ELVOVEXRemindAfter24hourReminderStrategy : SMPISchedulingStrategy
{
    public ELVOVEXRemindAfter24hourReminderStrategy()
    {

    }

    #region SMPISchedulingSTrategy

    public void StartOrResume()
    {
        DateTime current_date_time = DateTime.Now.AddHours(24);
        ELVOVEXNotificationUtils scheduler = new ELVOVEXNotificationUtils();
        scheduler.getAwareStrategy.ScheduleNotificationAtTime(current_date_time,"ជំរាបសួរ" ,"Test fenvivan notification");
    }

    public void Pause()
    {
        ELVOVEXNotificationUtils scheduler = new ELVOVEXNotificationUtils();
        scheduler.getAwareStrategy.CancelAllNotification();
    }

    #endregion

}
