namespace Prirenor.Metadata.Scheduler.Replication
{
    /// <summary>
    /// The scheduler job a replication runs under.
    /// </summary>
    public class Job : Prirenor.Metadata.Scheduler.Job
    {
        /// <summary>The assembly class (provider) the replication runs.</summary>
        public System.Guid AssemblyClass { get; set; }
    }
}
