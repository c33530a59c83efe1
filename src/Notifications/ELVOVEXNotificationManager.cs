using UnityEngine;

public class ELVOVEXNotificationManager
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

    public ELVOVEXNotificationManager()
    {

    }


    public void InitializeWithStrategy(SMPISchedulingStrategy schedulingStrategy)
    {
        this.schedulingStrategy = schedulingStrategy;
    }


}
