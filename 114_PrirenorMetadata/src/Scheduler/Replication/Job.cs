namespace Prirenor.Metadata.Scheduler.Replication
{
    /// <summary>
    /// The scheduler job a replication runs under.
    /// </summary>
    public class Job
    {
    }
}
