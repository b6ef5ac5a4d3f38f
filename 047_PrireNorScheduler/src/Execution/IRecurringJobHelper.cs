/*
 * Declares recurring work on a cron expression, either for a job value object under a given
 * identifier or for RecurringJobData, optionally as a singleton.
 */
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;

namespace PrireNor.Scheduler.Execution
{
    public interface IRecurringJobHelper
    {
        void StartRecurringJob(JobVO jobInfo, string recurringJobId, string cronExpression);

        void StartRecurringTask(RecurringJobData data, string cronExpression, bool useSingleton = false);
    }
}
