namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// How often a job schedule repeats (035's CReplicationAdapterDA; None, Hour, Minute, StartEnd
    /// and Interval for 047's CronExpressionBuilder, system jobs and the immediate processing queue).
    /// </summary>
    public enum ScheduleType
    {
        Daily,
        Weekly,
        Monthly,
        None,
        Hour,
        Minute,
        StartEnd,
        Interval,
        // Run at start / only on demand (047's JobMapper).
        AUTO_RUN,
        ON_DEMAND
    }
}
