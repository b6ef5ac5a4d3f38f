/*
 * Replaces Hangfire's automatic retry with a per-job policy and sends enqueued jobs to priority
 * queues. Whenever Hangfire elects a new state for a job, OnStateElection checks the candidate
 * state. A failed job is rescheduled according to the retry count and interval carried by its
 * BaseJob argument, and an enqueued job gets its queue from that argument's priority. Retry
 * progress is kept in the job parameters RetryCount and InternalRetryCount; on Oracle, RetryCount
 * is written directly to the Hangfire_JobParameter table instead. OnCreating stamps every new job
 * with a fixed culture.
 */
using Prirenor.DA;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.VOs;
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.States;
using System;
using System.Globalization;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Custom JobFilter to manage all events in creation and starting job in hangfire
    /// </summary>
    public class HangfireCustomJobFilter : JobFilterAttribute, IElectStateFilter, IClientFilter
    {
        #region IElectStateFilter
        #region private
        /// <summary>
        /// Cap on the quick five-second retries given to deadlock failures; these do not use up the
        /// job's own retry budget.
        /// </summary>
        private const int NUMBER_INTERNAL_RETRIES = 3;
        /// <summary>
        /// Performs filter
        /// </summary>
        /// <param name="context">context</param>
        public void OnStateElection(ElectStateContext context)
        {
            // State names are compared as plain strings, and any other candidate state passes
            // through unchanged.
            switch (context.CandidateState.Name)
            {
                case "Failed":
                    SetPolicyRetry(context);
                    break;
                case "Enqueued":
                    SetProcessingQueue(context);
                    break;
            }
        }

        /// <summary>
        /// Configure job retry policy 
        /// </summary>
        /// <param name="context">context</param>
        private void SetPolicyRetry(ElectStateContext context)
        {
            // This filter looking for failed jobs in order to make retries
            if (context.BackgroundJob.Job != null && context.BackgroundJob.Job.Args.Count > 0)
            {
                // Get arguments
                BaseJob prirenorJob = GetBaseJob(context);

                // Jobs whose arguments carry no BaseJob get no retry handling, so their failure
                // stands.
                if (prirenorJob != null)
                {
                    // Deadlocks get a few quick internal retries before the configured retry policy applies
                    if ((context.CandidateState is FailedState) && ((FailedState)context.CandidateState).Exception.Message.Contains("deadlock"))
                    {
                        // GetJobParameter returns 0 when the parameter was never set, so the first
                        // deadlock reads 0.
                        int internalRetryCount = context.GetJobParameter<int>("InternalRetryCount");
                        if (internalRetryCount < NUMBER_INTERNAL_RETRIES)
                        {
                            // The counter is never reset here, so the three quick retries are
                            // shared across the whole life of the job, not granted per failure.
                            context.SetJobParameter("InternalRetryCount", internalRetryCount + 1);
                            // Passes the current RetryCount rather than an incremented one, so the
                            // stored count stays the same. For example, RetryCount 1 with
                            // NumberOfRetries 3 reschedules after 5 seconds with the reason "Retry
                            // attempt 1 of 3".
                            ScheduleAgainLater(context, context.GetJobParameter<int>("RetryCount"), prirenorJob, true);
                            return;
                        }
                    }

                    // With no retries configured, the Failed state is kept as elected.
                    if (prirenorJob.NumberOfRetries == 0) return;

                    // Example with NumberOfRetries 3: stored RetryCount values 0, 1 and 2 give
                    // attempts 1, 2 and 3, each rescheduled after RetryInterval minutes; a stored
                    // 3 gives 4, which exceeds the limit.
                    int retryAttempt = context.GetJobParameter<int>("RetryCount") + 1;

                    if (retryAttempt <= prirenorJob.NumberOfRetries)
                    {
                        ScheduleAgainLater(context, retryAttempt, prirenorJob);
                    }
                    else
                    // If the current job can not retry anymore we keep the last attempt number
                    {
                        // The job stays in the Failed state; only the counter is updated, through
                        // the same Oracle or job-parameter path that ScheduleAgainLater uses.
                        if (IsOracle())
                        {
                            SetRetryCountParameterFromOracle(Convert.ToInt64(context.BackgroundJob.Id), retryAttempt.ToString());
                        }
                        else
                        {
                            context.SetJobParameter("RetryCount", retryAttempt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Configure policy to set queue processing
        /// </summary>
        /// <param name="context">context</param>
        private void SetProcessingQueue(ElectStateContext context)
        {
            // Jobs without arguments keep the queue Hangfire already picked.
            if (context.BackgroundJob.Job.Args.Count > 0)
            {
                // Get priority enqueued
                EnqueuedState enqueuedState = context.CandidateState as EnqueuedState;
                // Priority is cast to TaskPriority and mapped by QueueManager; values it does not
                // know send the job to the "default" queue.
                BaseJob prirenorJob = GetBaseJob(context);

                // Set queue to processing job
                if (prirenorJob != null) enqueuedState.Queue = QueueManager.GetQueueName((TaskPriority)prirenorJob.Priority);
            }
        }

        /// <summary>
        /// Schedules the job to run again later.
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="retryAttempt">Retry attempt</param>
        /// <param name="useInternalDelay">If true, use the internal delay for scheduling another attempt.</param>
        private void ScheduleAgainLater(ElectStateContext context, int retryAttempt, BaseJob prirenorJob, bool useInternalDelay = false)
        {
            if (prirenorJob != null)
            {
                // RetryInterval is read as minutes, so 10 gives a 10-minute delay unless
                // useInternalDelay replaces it with 5 seconds.
                var delay = TimeSpan.FromMinutes(prirenorJob.RetryInterval);
                if (useInternalDelay) delay = TimeSpan.FromSeconds(5);

                // The new RetryCount must be stored here, because SetPolicyRetry derives the next
                // attempt number from it.
                if (IsOracle())
                {
                    SetRetryCountParameterFromOracle(Convert.ToInt64(context.BackgroundJob.Id), retryAttempt.ToString());
                }
                else
                {
                    context.SetJobParameter("RetryCount", retryAttempt);
                }

                // Replacing the candidate state is what turns the failure into a delayed re-run:
                // Hangfire stores Scheduled instead of Failed.
                context.CandidateState = new ScheduledState(delay)
                {
                    Reason = $"Retry attempt { retryAttempt } of { prirenorJob.NumberOfRetries }"
                };
            }
        }

        /// <summary>
        /// Get a typeOf Prirenor JOB
        /// </summary>
        /// <param name="context">Base context</param>
        /// <returns>BaseJob</returns>
        private BaseJob GetBaseJob(ElectStateContext context)
        {
            BaseJob prirenorJob = null;

            // Callers must ensure Args has at least one element. The BaseJob is taken from the
            // first argument, or from the second when the first is something else (for jobs whose
            // first argument is a perform context). The result is null when neither holds one.
            if (context.BackgroundJob.Job.Args[0] is BaseJob)
            {
                prirenorJob = context.BackgroundJob.Job.Args[0] as BaseJob;
            }
            else if (context.BackgroundJob.Job.Args.Count > 1)
            {
                prirenorJob = context.BackgroundJob.Job.Args[1] as BaseJob;
            }
            return prirenorJob;
        }

        /// <summary>
        /// Databse type of the background jobs database
        /// </summary>
        /// <returns>true if the database type is Oracle</returns>
        private static bool IsOracle()
        {
            // Reads the provider type from a newly created data provider on every call; the answer
            // decides how RetryCount is stored.
            return CDatabaseFactory.getDatabaseFactory().createDataProvider().ProviderType == Prirenor.DA.Defs.EProviderType.Oracle;
        }

        /// <summary>
        /// Configure job retry wehn database type is ORACLE
        /// </summary>
        /// <param name="jobId">job background identifier</param>
        /// <returns>Number of retry</returns>
        private static int GetRetryCountParameterFromOracle(string jobId)
        {
            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Takes the newest RetryCount row for the job, ordered by Id descending, and
                // returns 0 when no row exists or its value is null.
                const string getSqlRetryCount = @"select ""Value"" from ""Hangfire_JobParameter"" where ""JobId"" = @jobId and ""Name"" = 'RetryCount' ORDER BY ""Id"" DESC ";

                dp.AddParameter("@jobId", Prirenor.DA.Defs.EDataType.Int, 0, jobId);
                var result = dp.RunQueryScalar(getSqlRetryCount);

                if (result == null || result == DBNull.Value)
                {
                    return 0;
                }
                else
                {
                    return Convert.ToInt32(result);
                }
            }
        }

        /// <summary>
        /// Set job retry value in ORACLE database
        /// </summary>
        /// <param name="jobId">background job identifier</param>
        /// <param name="value">retry value</param>
        private static void SetRetryCountParameterFromOracle(long jobId, string value)
        {
            using (IDataProvider dp = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                const string name = "RetryCount";

                string updateQuery = $@"UPDATE ""Hangfire_JobParameter"" SET ""Value""='{value}' WHERE ""JobId""={jobId} AND ""Name"" = '{name}' ";

                string insertQuery = $@" INSERT INTO ""Hangfire_JobParameter"" (""Id"", ""Name"", ""Value"", ""JobId"") VALUES (hibernate_sequence.nextval, '{name}', '{value}', {jobId}) ";


                dp.AddParameter("mvalue", Prirenor.DA.Defs.EDataType.VarChar, value.Length, value);
                dp.AddParameter("mjobId", Prirenor.DA.Defs.EDataType.Int, 0, jobId);
                dp.AddParameter("mname", Prirenor.DA.Defs.EDataType.VarChar, name.Length, name);

                // Works as an upsert: the UPDATE runs first, and the INSERT, which draws its Id
                // from hibernate_sequence, runs only when no row was updated.
                if (dp.ExecuteQuery(updateQuery) <= 0)
                {
                    dp.AddParameter("mvalue", Prirenor.DA.Defs.EDataType.VarChar, value.Length, value);
                    dp.AddParameter("mjobId", Prirenor.DA.Defs.EDataType.Int, 0, jobId);
                    dp.AddParameter("mname", Prirenor.DA.Defs.EDataType.VarChar, name.Length, name);
                    dp.ExecuteQuery(insertQuery);
                }
            }
        }
        #endregion
        #endregion

        #region IClientFilter

        /// <summary>
        /// Default culture
        /// </summary>
        private static readonly CultureInfo DEFAULT_CULTURE = new CultureInfo("en-US", false);

        /// <summary>
        /// Sets additional parameters before jobs are created.
        /// </summary>
        /// <param name="filterContext">Filter context</param>
        public void OnCreating(CreatingContext filterContext)
        {
            if (filterContext == null)
            {
                throw new ArgumentNullException(nameof(filterContext));
            }

            //Save default culture and uiCulture
            filterContext.SetJobParameter("CurrentCulture", DEFAULT_CULTURE);
            // Both parameters get the same en-US culture, built with useUserOverride false so that
            // machine-level overrides of that culture are not picked up.
            filterContext.SetJobParameter("CurrentUICulture", DEFAULT_CULTURE);
        }

        /// <summary>
        /// Does nothing after job are created
        /// </summary>
        /// <param name="filterContext">Filter context</param>
        public void OnCreated(CreatedContext filterContext) { }

        #endregion
    }
}
