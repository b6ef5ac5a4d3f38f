using System.Runtime.CompilerServices;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire.Common;
using Hangfire.Storage;

namespace Prirenor.UtilCommon.Scheduler.Interfaces
{
    /// <summary>
    /// Describe the help to create a recurrent job
    /// </summary>
    public interface IRecurringJobHelper
    {
        /// <summary>
        /// Starts the recurring job.
        /// </summary>
        /// <param name="jobInfo">The job information.</param>
        /// <param name="recurringJobId">The recurring job identifier.</param>
        /// <param name="cronExpression">The cron expression.</param>
        void StartRecurringJob(JobVO jobInfo, string recurringJobId, string cronExpression);

        /// <summary>
        /// Starts the recurring task.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="cronExpression">The cron expression.</param>
        /// <param name="useSingleton">if set to <c>true</c> [use singleton].</param>
        void StartRecurringTask(RecurringJobData data, string cronExpression, bool useSingleton = false);
    }
}
