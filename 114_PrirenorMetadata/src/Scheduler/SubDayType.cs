namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// Unit of the repetition within a day of a recurring job schedule (035's CReplicationAdapterDA;
    /// Time, a single run at the start hour, for 047's CronExpressionBuilder).
    /// </summary>
    public enum SubDayType
    {
        Hours,
        Minutes,
        Time
    }
}
