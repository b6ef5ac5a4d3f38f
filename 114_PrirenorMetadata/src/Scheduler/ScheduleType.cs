namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// How often a job schedule repeats. Written from its callers (added for 035's
    /// CReplicationAdapterDA).
    /// </summary>
    public enum ScheduleType
    {
        Daily,
        Weekly,
        Monthly
    }
}
