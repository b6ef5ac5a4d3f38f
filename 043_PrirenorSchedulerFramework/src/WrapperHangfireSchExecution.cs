/*
 * Implements IWrapperSchedulerExecution on top of Hangfire's static BackgroundJob, RecurringJob
 * and JobStorage APIs. Enqueue, schedule and delete calls go through
 * HangfireUtil.ExecuteRetryPolicy, so brief storage failures are retried every 100 ms before a
 * fixed message is thrown; requeue and recurring registration are called directly. The read
 * methods fetch job data from the current storage and return the BaseJob carried in the job's
 * arguments, the same argument HangfireCustomJobFilter uses for retries and queue choice.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Configuration;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire;
using Prirenor.Scheduler.Framework.Hangfire;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Wrapper to hangfire execution
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class WrapperHangfireSchExecution : IWrapperSchedulerExecution
    {
        /// <summary>
        /// Wrapper enqueue job executions
        /// </summary>
        /// <param name="methodCall">job expression</param>        
        /// <returns>Token job </returns>
        public string EnqueueJob(Expression<Action> methodCall)
        {
            // A retry count of 20 allows up to 21 enqueue attempts, with about two seconds of
            // pauses, before the fixed message is thrown. The returned string is the Hangfire job
            // id.
            return HangfireUtil.ExecuteRetryPolicy(() =>
            {
                return BackgroundJob.Enqueue(methodCall);
            }, 20, "It is not possible to register the background job at the moment. Try again later, please.", 100);
        }

        /// <summary>
        /// Wrapper enqueue job executions
        /// </summary>
        /// <param name="methodCall">job expression</param>        
        /// <returns>Token job </returns>
        public string EnqueueJob<T>(Expression<Action<T>> methodCall)
        {
            return HangfireUtil.ExecuteRetryPolicy(() =>
            {
                return BackgroundJob.Enqueue(methodCall);
            }, 20, "It is not possible to register the background job at the moment. Try again later, please.", 100);
        }

        /// <summary>
        /// Wrapper requeue job executions
        /// </summary>
        /// <param name="jobId">job id</param>        
        public void RequeueJob(string jobId)
        {
            // Not wrapped in the retry policy, so a storage failure surfaces at once; the result
            // of Requeue is discarded.
            BackgroundJob.Requeue(jobId);
        }

        /// <summary>
        /// Wrapper remove job executions
        /// </summary>
        /// <param name="jobId">job id</param>        
        public void RemoveJob(string jobId)
        {
            // The bool returned by Delete is discarded, so callers cannot tell whether the job was
            // actually deleted.
            HangfireUtil.ExecuteRetryPolicy(() =>
            {
                return BackgroundJob.Delete(jobId);
            }, 20, "It is not possible to remove the background job at the moment. Try again later, please.", 100);
        }

        /// <summary>
        /// Wrapper remove recurring job executions
        /// </summary>
        /// <param name="jobId">job id</param>        
        public void RemoveRecurringJob(string jobId)
        {
            // Removing an id that does not exist is not an error.
            RecurringJob.RemoveIfExists(jobId);
        }

        /// <summary>
        /// Wrapper schedule job executions
        /// </summary>
        /// <param name="methodCall">job expression</param>
        /// <param name="delay">time to execute job</param>
        /// <returns>Token job</returns>
        public string ScheduleJob(Expression<Action> methodCall, DateTime delay)
        {
            // This overload retries only 3 times (4 attempts), while the generic one allows 20.
            // Despite its name, delay is an absolute run time.
            return HangfireUtil.ExecuteRetryPolicy(() =>
            {
                return BackgroundJob.Schedule(methodCall, delay);
            }, 3, "It is not possible to register the background job at the moment. Try again later, please.", 100);
        }


        /// <summary>
        /// Wrapper schedule job executions
        /// </summary>
        /// <param name="methodCall">job expression</param>
        /// <param name="delay">time to execute job</param>
        /// <returns>Token job</returns>
        public string ScheduleJob<T>(Expression<Action<T>> methodCall, DateTime delay)
        {
            return HangfireUtil.ExecuteRetryPolicy(() =>
            {
                return BackgroundJob.Schedule(methodCall, delay);
            }, 20, "It is not possible to register the background job at the moment. Try again later, please.", 100);
        }

        /// <summary>
        /// Wrapper recurring job executions
        /// </summary>
        /// <param name="methodCall">Job expression</param>
        /// <param name="recurringJobId">recurring job id</param>
        /// <param name="cronExpression">cron expression</param>        
        public void SetRecurringJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression)
        {
            // Registers or replaces the recurring job, evaluating the cron in the server's local
            // time zone and naming the "default" queue. HangfireCustomJobFilter can still move
            // each run to a priority queue when its arguments carry a BaseJob.
            RecurringJob.AddOrUpdate(recurringJobId, methodCall, cronExpression, TimeZoneInfo.Local, "default");
        }

        /// <summary>
        /// Wrapper recurring job singleton executions
        /// </summary>
        /// <param name="methodCall">Job expression</param>
        /// <param name="recurringJobId">recurring job id</param>
        /// <param name="cronExpression">cron expression</param>        
        [SingletonConcurrenyFilter(600)]
        public void SetRecurringSingletonJob<T>(Expression<Action<T>> methodCall, string recurringJobId, string cronExpression)
        {
            // Same registration as SetRecurringJob, with the same time zone and queue.
            RecurringJob.AddOrUpdate(recurringJobId, methodCall, cronExpression, TimeZoneInfo.Local, "default");
        }

        /// <summary>
        /// Get a background job information by job id
        /// </summary>
        /// <param name="jobId">job id</param>
        /// <returns>a basic job information</returns>
        public BaseJob GetBackgroundJob(string jobId, bool addedPerformContext = false)
        {
            var jobData = JobStorage.Current.GetConnection().GetJobData(jobId);

            // Returns null when storage has no data for the id.
            if (jobData == null)
            {
                return null;
            }
            else
            {
                //Guid? value makes sure the it is not a object of guid which is a failover recurring jobs
                if (jobData.Job.Args[0] is Guid?) return null;

                // addedPerformContext selects the second argument, for jobs whose first argument
                // is something else; the chosen argument must be a BaseJob or the cast throws.
                return addedPerformContext ? (BaseJob)jobData.Job.Args[1] : (BaseJob)jobData.Job.Args[0];
            }
        }

        /// <summary>
        /// Get a background job state information by job id
        /// </summary>
        /// <param name="jobId">job id</param>
        /// <returns>a job state</returns>
        public string GetBackgroundJobState(string jobId)
        {
            // Callers must pass an existing job id. The returned string is the job's current state
            // name, such as the "Failed" and "Enqueued" names the filter checks.
            return JobStorage.Current.GetConnection().GetJobData(jobId).State;
        }

        /// <summary>
        /// Get a recurring job information by job id
        /// </summary>
        /// <param name="jobId">job id</param>
        /// <returns>a basic job information</returns>
        public BaseJob GetRecurringdJob(string jobId)
        {
            // Delegates to HangfireHelper, which expects the recurring job to exist.
            return HangfireHelper.GetRecurringJob(jobId);
        }

        /// <summary>
        /// Determine if a recurring job is already in the repository
        /// </summary>
        /// <param name="jobId">recurring job id</param>
        /// <returns>yes or no</returns>
        public bool ExistRecurringJob(string jobId)
        {
            return HangfireHelper.ExistRecurringJob(jobId);
        }

        /// <summary>
        /// Get the cron expression of a recurring job in the repository
        /// </summary>
        /// <param name="jobId">recurring job id</param>
        /// <returns>cron expression</returns>
        public string GetRecurringJobCron(string jobId)
        {
            return HangfireHelper.GetRecurringJobCron(jobId);
        }

        /// <summary>
        /// Get a recuring job cron expression
        /// </summary>
        /// <param name="schInfo"></param>
        /// <returns></returns>
        public string GetCronExpression(SchedulingVO schInfo)
        {
            // Uses the HangfireUtil cron rules, so SchType.None gives an empty string.
            return HangfireUtil.GetSimpleCronExpression(schInfo);
        }

        /// <summary>
        /// Get cleancacesdata parameter
        /// </summary>
        /// <returns></returns>
        public int GetCleanCasesMode()
        {
            // A stored CLEAN_CASES_DATA value takes precedence and is parsed as an integer, so
            // non-numeric text throws FormatException. When it is blank, the CleanCasesDataOnLine
            // setting gives 2 if true and 0 otherwise.
            var transaction = GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue((PrirenorInfoKeys)PrirenorInfoConfigurationKeys.CLEAN_CASES_DATA, null, false);
            if (string.IsNullOrWhiteSpace(transaction))
            {
                const string keyName = "CleanCasesDataOnLine";
                if (Prirenor.Settings.CSettingsFactory.GetBoolean(keyName, false))
                {
                    return 2; //Active value in the configuration file.
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return int.Parse(transaction);
            }
        }
    }
}
