using System;
using UnityEngine;


public interface SMPINotifcationAwareStrategy
{
    int[] FindScheduleNotification();
    void CancelAllNotification();
    int ScheduleNotificationAtTime(DateTime time, string title, string message);
    void CancelNotification(int notificationID);
}

public interface SMPISchedulingStrategy
{
    void StartOrResume();
    void Pause();
}


public class NotificationUtils
{
    private SMPINotifcationAwareStrategy awareStrategy;

    public NotificationUtils()
    {
        #if UNITY_ANDROID
        awareStrategy = new AndroidNativePluginStrategy();
        #else
        awareStrategy = new SMPiOSNativePluginStrategy();
        #endif
    }

    #region Getter

    public SMPINotifcationAwareStrategy getAwareStrategy
    {
        get
        {
            return awareStrategy;
        }
    }

    #endregion

    #region API Builder Methods

    public int[] FindScheduleNotification()
    {
        return awareStrategy.FindScheduleNotification();
    }

    public void CancelAllNotification()
    {
        awareStrategy.CancelAllNotification();
    }

    public int ScheduleNotificationAtTime(DateTime time, string title, string message)
    {
        return awareStrategy.ScheduleNotificationAtTime(time, title, message);
    }

    public void CancelNotification(int notificationID)
    {
        awareStrategy.CancelNotification(notificationID);
    }

    #endregion
}
