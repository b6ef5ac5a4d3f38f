/*
 * Job runner contract: runs current jobs, reports log info, and exposes exclusive-access,
 * monitoring and enabled flags.
 */
namespace PrireNor.Scheduler
{
    public interface ISchedulableJobRunner
    {
        void RunCurrentJobs();

        string ShowLogInfo();

        bool MustHaveExclusiveAccess { get; }

        bool DoMonitor { get; }

        bool IsEnabled { get; }
    }
}
