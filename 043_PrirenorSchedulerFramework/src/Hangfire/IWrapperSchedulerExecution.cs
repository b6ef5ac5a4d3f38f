using System;
using System.Linq;
using System.Linq.Expressions;
using Prirenor.UtilCommon.Scheduler.VOs;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Interface wrapper scheduling execution.
    /// </summary>
    public interface IWrapperSchedulerExecution
    {
        /// <summary>
        /// Enqueues the job.
        /// </summary>
        /// <param name="methodCall">The method call.</param>
        /// <returns></returns>
        string EnqueueJob(Expression<Action> methodCall);

        /// <summary>
        /// Generic - Enqueues the job.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodCall">The method call.</param>
        /// <returns></returns>
        string EnqueueJob<T>(Expression<Action<T>> methodCall);

        /// <summary>
        /// Requeues the specified job identifier.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        void RequeueJob(string jobId);

        /// <summary>
        /// Schedules the job.
        /// </summary>
        /// <param name="methodCall">The method call.</param>
        /// <param name="delay">The delay.</param>
        /// <returns></returns>
        string ScheduleJob(Expression<Action> methodCall, DateTime delay);

        /// <summary>
        /// Generic - Schedules the job.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodCall">The method call.</param>
        /// <param name="delay">The delay.</param>
        /// <returns></returns>
        string ScheduleJob<T>(Expression<Action<T>> methodCall, DateTime delay);

        /// <summary>
        /// Generic - Sets the recurring job.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodCall">The method call.</param>
        /// <param name="recurringJobId">The recurring job identifier.</param>
        /// <param name="cronExpression">The cron expression.</param>
        void SetRecurringJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression);

        /// <summary>
        /// Generic - Sets the recurring singleton job
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="methodCall">The method call.</param>
        /// <param name="recurringJobId">The recurring job identifier.</param>
        /// <param name="cronExpression">The cron expression.</param>
        void SetRecurringSingletonJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression);

        /// <summary>
        /// Removes the job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        void RemoveJob(string jobId);

        /// <summary>
        /// Removes the recurring job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        void RemoveRecurringJob(string jobId);

        /// <summary>
        /// Gets the background job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="addedPerformContext">(optional) Include performContext</param>
        /// Return the <see cref="Job"/>.<see cref="string"/>.
        BaseJob GetBackgroundJob(string jobId, bool addedPerformContext = false);

        /// <summary>
        /// Gets the recurringd job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// Return the <see cref="Job"/>.<see cref="string"/>.
        BaseJob GetRecurringdJob(string jobId);

        /// <summary>
        /// Check if exist recurring job.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// Return true if exist the job.
        bool ExistRecurringJob(string jobId);

        /// <summary>
        /// Gets the recurring job cron.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// Return the string from cron.
        string GetRecurringJobCron(string jobId);

        /// <summary>
        /// Gets the cron expression.
        /// </summary>
        /// <param name="schInfo">The scheduler information.</param>
        /// Return the string  with cron expression.
        string GetCronExpression(SchedulingVO schInfo);

        /// <summary>
        /// Gets the clean cases mode.
        /// </summary>
        /// Return the <see cref="mode">int </see> .
        int GetCleanCasesMode();

        /// <summary>
        /// Return the state of started jobs.
        /// </summary>
        /// <returns>Enum state for job.</returns>
        string GetBackgroundJobState(string jobId);
    }
}
