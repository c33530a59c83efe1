/*
 * Holds the scheduling strategy passed to InitializeWithStrategy and the shared notification
 * title; getSchedulingStrategy stays null until that call, so callers must initialize first.
 */
using UnityEngine;

public class NotificationManager
{
    private SMPISchedulingStrategy schedulingStrategy;

    public const string titleNotification = "ជំរាបសួរ";

    #region  Getter

    public SMPISchedulingStrategy getSchedulingStrategy
    {
        get
        {
            return this.schedulingStrategy;
        }
    }

    #endregion

    public NotificationManager()
    {

    }


    public void InitializeWithStrategy(SMPISchedulingStrategy schedulingStrategy)
    {
        this.schedulingStrategy = schedulingStrategy;
    }


}
