/// <summary>
/// Scheduling strategy whose start and pause do nothing, so it schedules no notifications.
/// </summary>
public class HintReminderStrategy : SMPISchedulingStrategy
{
    public HintReminderStrategy()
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
