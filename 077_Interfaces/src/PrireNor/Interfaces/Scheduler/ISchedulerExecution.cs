using System;
using System.Linq.Expressions;

namespace Prirenor.Interfaces.Scheduler
{
    /// <summary>
    /// Wraps Hangfire background job storage. Ids returned by EnqueueJob and ScheduleJob are the
    /// ones later passed to RequeueJob, RemoveJob and GetBackgroundJob.
    /// </summary>
    public interface ISchedulerExecution
    {
        /// <summary>
        /// Enqueues the specified job method, so the Hangfire server will be able to execute it in background.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        string EnqueueJob(Expression<Action> methodCall);

        /// <summary>
        /// Enqueues the specified job method, so the Hangfire server will be able to execute it in background.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        string EnqueueJob<T>(Expression<Action<T>> methodCall);

        /// <summary>
        /// Requeues a background job (Hangfire job) previously enqueued.
        /// </summary>
        /// <param name="jobId">Job identifier.</param>
        void RequeueJob(string jobId);

        /// <summary>
        /// Pushes the specified job method in the scheduled queue, so the Hangfire server will be able to execute it in background at a certain moment.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        /// <param name="delay">The moment on which the job must be pushed in the execution queue.</param>
        string ScheduleJob(Expression<Action> methodCall, DateTime delay);

        /// <summary>
        /// Pushes the specified job method in the scheduled queue, so the Hangfire server will be able to execute it in background at a certain moment.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        /// <param name="delay">The moment on which the job must be pushed in the execution queue.</param>
        string ScheduleJob<T>(Expression<Action<T>> methodCall, DateTime delay);

        /// <summary>
        /// Creates a new <see cref="Hangfire.RecurringJob"/> and immediately adds the job to the job storage.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        /// <param name="recurringJobId">Recurring job identifier.</param>
        /// <param name="cronExpression">CRON expression (<see cref="Cron.MinuteInterval"/>).</param>
        /// <remarks>
        /// Identifier is an arbitrary string representing a recurring job inside the storage. Default value is "Type.FullName.Method",
        /// e.g.: "System.DateTime.ToString", "Namespace.Type.Method", for C# methods or "Prirenor.Context.Type.Method" for more exotic ones.
        /// </remarks>
        void SetRecurringJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression);

        /// <summary>
        /// Creates a new <see cref="Hangfire.RecurringJob"/> and immediately adds the job to the job storage. Allows only one execution at a time for this job.
        /// </summary>
        /// <param name="methodCall">Instance method call expression.</param>
        /// <param name="recurringJobId">Recurring job identifier.</param>
        /// <param name="cronExpression">CRON expression (<see cref="Cron.MinuteInterval"/>).</param>
        /// <remarks>
        /// Identifier is an arbitrary string representing a recurring job inside the storage. Default value is "Type.FullName.Method",
        /// e.g.: "System.DateTime.ToString", "Namespace.Type.Method", for C# methods or "Prirenor.Context.Type.Method" for more exotic ones.
        /// </remarks>
        void SetRecurringSingletonJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression);

        /// <summary>
        /// Delete a  background job (Hangfire job).
        /// </summary>
        /// <param name="jobId">Job identifier.</param>
        void RemoveJob(string jobId);

        /// <summary>
        /// Delete a recurring job.
        /// </summary>
        /// <param name="jobId">Job identifier.</param>
        void RemoveRecurringJob(string jobId);

        /// <summary>
        /// Gets a job from some jobs storage, tries to match the id verbatim
        /// </summary>
        /// <param name="jobId">Job identifier</param>
        BaseJob GetBackgroundJob(string jobId);

        /// <summary>
        /// Gets a job from some jobs storage, tries to match the id verbatim
        /// </summary>
        /// <param name="jobId">Job identifier</param>
        BaseJob GetRecurringdJob(string jobId);

        /// <summary>
        /// Checks if the recurring job exists
        /// </summary>
        /// <param name="jobId">Job identifier</param>
        bool ExistRecurringJob(string jobId);

        /// <summary>
        /// Returns the cron expression for the job
        /// </summary>
        /// <param name="jobId">Identifier of recurring job</param>
        string GetRecurringJobCron(string jobId);

        /// <summary>
        /// Computes the cron expression from the scheduling range
        /// </summary>
        /// <param name="schInfo">Scheduling range information</param>
        string GetCronExpression(SchedulingVO schInfo);
    }
}
