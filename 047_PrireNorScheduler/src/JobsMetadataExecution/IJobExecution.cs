/*
 * Exposes an enabled flag and a method that runs the current jobs.
 */
using Prirenor.Defs.Jobs;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    public interface IJobExecution
    {
        bool IsEnabled { get; }

        void RunCurrentJobs();
    }
}
