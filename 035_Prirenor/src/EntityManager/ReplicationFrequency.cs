namespace PrireNor.EntityManager
{
    /// <summary>
    /// Sub-day type of an old-format replication schedule (repSubDayType): run once at the start
    /// time, or repeat every N minutes or hours. The codes are the ones CReplicationAdapterDA writes
    /// (1 once, 4 minutes, 8 hours).
    /// </summary>
    internal enum DailyFrequency
    {
        everyday = 1,
        minutes = 4,
        hours = 8
    }

    /// <summary>
    /// Days of a weekly old-format replication schedule, as bit flags of repInterval (Sunday 1 up to
    /// Saturday 64; CReplicationAdapter walks Monday..Saturday by doubling from 2).
    /// </summary>
    internal enum WeeklyFrequency
    {
        sunday = 1,
        monday = 2,
        tuesday = 4,
        wednesday = 8,
        thursday = 16,
        friday = 32,
        saturday = 64
    }
}
