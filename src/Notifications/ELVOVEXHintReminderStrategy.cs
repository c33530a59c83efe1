public class ELVOVEXHintReminderStrategy : SMPISchedulingStrategy
{
    public ELVOVEXHintReminderStrategy()
    {
    }

    #region SMPISchedulingSTrategy

    public void StartOrResume()
    {
    }

    public void Pause()
    {
    }

    #endregion
}
