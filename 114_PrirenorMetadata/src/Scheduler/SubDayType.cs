namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// Unit of the repetition within a day of a recurring job schedule. Written from its callers
    /// (added for 035's CReplicationAdapterDA).
    /// </summary>
    public enum SubDayType
    {
        Hours,
        Minutes
    }
}
