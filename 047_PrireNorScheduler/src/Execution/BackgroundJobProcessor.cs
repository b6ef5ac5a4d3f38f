/*
 * Runs a scheduled job's steps in order and uses each step's outcome to decide whether to
 * continue, to run the job's success or failure rule and stop, or to fail. ProcessJob and
 * RetryProcessRPAJob share one flow: register an operation cache, run each step as a bot job or
 * through the job facade, and hand the outcome to ExecutePostStepRule. They then call the
 * subclass's PostJobProcessing and commit the external and job-log transactions. On an
 * InternalJobException with retries left they rethrow for a Hangfire retry; otherwise they disable
 * or reschedule the job and roll back. GetNextRuntime finds the earliest next run across the job's
 * schedulings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.Organization;
using PrireNor.Organization.Calendars;
using PrireNor.Scheduler.Bots;
using PrireNor.Scheduler.Job.DA;
using PrireNor.Scheduler.JobsMetadataExecution;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Cache;
using Hangfire.Server;
using LanguageExt;
using LanguageExt.UnsafeValueAccess;
using static LanguageExt.Prelude;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Base for job processors; subclasses supply the validity check, post-processing, disabling
    /// and the background job id used by the shared step flow.
    /// </summary>
    public abstract class BackgroundJobProcessor : IBackgroundJobProcessor
    {
        /// <summary>
        /// Runs step code and rules, including the job's success and failure rules.
        /// </summary>
        private readonly IJobFacade _jobFacade;
        /// <summary>
        /// Receives step failure messages only when the Logging setting is on.
        /// </summary>
        private readonly ILoggerFacade _loggerFacade;
        /// <summary>
        /// Used only to remove a background job when its log record cannot be saved.
        /// </summary>
        private readonly IWrapperSchedulerExecution _SchExecutionFacade;
        /// <summary>
        /// Enqueues the job again at its recomputed next run time in RescheduleJob.
        /// </summary>
        private readonly IBackgroundJobExecutionWrapper _backGroundJobExecutionWrapper;

        /// <summary>
        /// Subclasses must assign this before SetPrirenorJobLog is called.
        /// </summary>
        protected CJobAdapterDA _jobDA;

        /// <summary>
        /// Subclass contract: turns a job id into its background job id.
        /// </summary>
        public abstract string GetBackgroundJobId(object jobId);
        /// <summary>
        /// Called after the step loop ends normally and before external transactions are committed;
        /// not reached when the job is invalid or an error reaches the catch block.
        /// </summary>
        protected abstract void PostJobProcessing(JobVO jobInfo);
        /// <summary>
        /// Called from the error path when the DisableTimersOnError rules say the timer must be
        /// turned off.
        /// </summary>
        protected abstract void DisableJob(JobVO jobInfo);
        /// <summary>
        /// Checked first in ProcessJob; false ends the run with no steps, no post-processing and no
        /// commits. RetryProcessRPAJob does not check it.
        /// </summary>
        protected abstract bool IsJobStillValid(JobVO jobInfo);

        public BackgroundJobProcessor(IJobFacade jobFacade, ILoggerFacade loggerFacade, IWrapperSchedulerExecution schExecutionFacade, IBackgroundJobExecutionWrapper backGroundJobExecutionWrapper)
        {
            _jobFacade = jobFacade;
            _loggerFacade = loggerFacade;
            _SchExecutionFacade = schExecutionFacade;
            _backGroundJobExecutionWrapper = backGroundJobExecutionWrapper;
        }

        /// <summary>
        /// Processes the job initialize process.
        /// </summary>
        /// <param name="backgroundJobContext">The background job context.</param>
        /// <param name="jobInfo">The job information.</param>
        public void ProcessJob(PerformContext backgroundJobContext, JobVO jobInfo)
        {

            // The finally block unregisters the operation cache on every exit path, including the
            // early returns and a rethrown retry exception.
            try
            {
                CCacheManager.RegisterOperationCache();
                if (!this.IsJobStillValid(jobInfo))
                {
                    return;
                }

                // A null step list returns without post-processing or commits. An empty list
                // instead skips the loop, writes no execution log, and still runs post-processing
                // and commits.
                if (jobInfo.Steps == null)
                {
                    return;
                }

                //******Process job steps
                int stepsLeft = jobInfo.Steps.Count;
                // stepsLeft is decremented before each step so it reaches 0 on the final one; with
                // three steps it goes 2, 1, 0, which makes only the third step the last.
                foreach (StepVO step in jobInfo.Steps)
                {
                    // The Either holds the step outcome: the Left side is the step's boolean
                    // result and the Right side is an exception it raised. It starts as Left
                    // false.
                    Either<bool, Exception> blResponseStep = false;
                    stepsLeft--;

                    // Jobs whose name contains "Bot" load their CJob record by IdJob and run
                    // through CBotJob with the retry flag false; all others run their step rule or
                    // code.
                    if (jobInfo.Name.Contains("Bot"))
                    {
                        CJobManager jobManager = new CJobManager();
                        CJob cjob = jobManager.GetJob(jobInfo.IdJob);
                        blResponseStep = CBotJob.ExecuteJobBot(jobInfo, step, cjob, false);
                    }
                    else
                    {
                        blResponseStep = this.ExecuteStepRule(step);
                    }
                    bool isLastStep = (stepsLeft == 0);

                    // Match takes the Right (exception) handler first: an exception or a false
                    // result follows OnStepFailure, and a true result follows OnStepSuccess. A
                    // true return means the job is finished, so the execution log is written
                    // without an exception and the loop stops; false moves on to the next step.
                    if (blResponseStep.Match(ex => ExecutePostStepRule(jobInfo, isLastStep, ex, step.OnStepFailure),
                                             resp => ExecutePostStepRule(jobInfo, isLastStep, null, resp ? step.OnStepSuccess : step.OnStepFailure)))
                    {

                        AddToExecutionLog(jobInfo, null);
                        break;
                    }
                }

                // Reached after the loop, whether it ended by break or ran out of steps.
                this.PostJobProcessing(jobInfo);
                CEntityManager.CommitExternalTransactions();

                //Just in case the process doesn't open a CEntityManager, the job logger transaction will be open
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }
            }
            catch (Exception ex)
            {
                // disableTimer stays true unless the DisableTimersOnError setting is "false" (in
                // any case) and the job is a System job. A missing or empty setting disables the
                // timer for every job type.
                var enableTimersOnError = CSettingsFactory.Settings["DisableTimersOnError"];
                bool disableTimer = true;
                if (!string.IsNullOrEmpty(enableTimersOnError) && enableTimersOnError.ToLower() == "false")
                {
                    if (jobInfo.JobType == JobType.System)
                    {
                        disableTimer = false;
                    }
                }

                // While the Hangfire RetryCount job parameter is below NumberOfRetries, the
                // exception is rethrown so Hangfire retries the job, and the disable, reschedule,
                // log commit and rollback below are skipped. Example: with 3 retries, counts 0 to
                // 2 rethrow and count 3 logs the failure.
                if (ex is InternalJobException)
                {
                    if (backgroundJobContext.GetJobParameter<int>("RetryCount") < jobInfo.NumberOfRetries)
                    {
                        throw ex;
                    }

                    // Only an InternalJobException whose retries are used up is written to the
                    // execution log in this block; other exceptions are not added here.
                    AddToExecutionLog(jobInfo, ex);
                }

                // Exactly one of DisableJob or RescheduleJob runs for each handled error.
                if (disableTimer)
                {
                    this.DisableJob(jobInfo);
                }

                if (!disableTimer)
                {
                    this.RescheduleJob(jobInfo);
                }

                //In case the process doesn't open a CEntityManager, the job logger transaction will be open
                if (CLogManager.getInstance().inTransaction)
                {
                    // The log transaction is committed, not rolled back, so the failure entry is
                    // kept while the external transactions are rolled back after it.
                    CLogManager.getInstance().commitLogTransaction(true);
                }

                CEntityManager.RollbackExternalTransactions();
            }
            finally 
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Runs the same step loop as ProcessJob without the IsJobStillValid check, using the given
        /// CJob for bot steps with the retry flag true, and reports the outcome back. "result"
        /// holds the boolean of the last step executed (false when it threw). "rpaMessage" holds
        /// the CJob's RPA message on success or the exception message on a handled error. Example:
        /// step one true, then step two false with QuitWithFailure, gives result false.
        /// </summary>
        public Dictionary<string, object> RetryProcessRPAJob(PerformContext backgroundJobContext, JobVO jobInfo, CJob oJob)
        {
            // Initialize return values
            Dictionary<string, object> returnValues = new Dictionary<string, object>();
            // These defaults are returned unchanged when Steps is null: result false and an empty
            // message.
            returnValues.Add("result", false);
            returnValues.Add("rpaMessage", String.Empty);

            try
            {
                CCacheManager.RegisterOperationCache();
                if (jobInfo.Steps == null)
                {
                    return returnValues;
                }

                //******Process job steps
                int stepsLeft = jobInfo.Steps.Count;
                foreach (StepVO step in jobInfo.Steps)
                {
                    Either<bool, Exception> blResponseStep = false;
                    stepsLeft--;

                    if (jobInfo.Name.Contains("Bot"))
                    {
                        blResponseStep = CBotJob.ExecuteJobBot(jobInfo, step, oJob, true);
                    }
                    else
                    {
                        blResponseStep = this.ExecuteStepRule(step);
                    }

                    // result is overwritten on every step, so after a break it reflects the step
                    // that ended the job.
                    bool isLastStep = (stepsLeft == 0);

                    // Respose of RPA User Service
                    returnValues["result"] = blResponseStep.Match(ex => false,
                                             resp => resp);

                    if (blResponseStep.Match(ex => ExecutePostStepRule(jobInfo, isLastStep, ex, step.OnStepFailure),
                                             resp => ExecutePostStepRule(jobInfo, isLastStep, null, resp ? step.OnStepSuccess : step.OnStepFailure)))
                    {
                        AddToExecutionLog(jobInfo, null);
                        break;
                    }
                }

                this.PostJobProcessing(jobInfo);
                CEntityManager.CommitExternalTransactions();

                // Just in case the process doesn't open a CEntityManager, the job logger transaction will be open
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }
                // Read from oJob for bot and non-bot jobs alike, after the log transaction commit.
                returnValues["rpaMessage"] = oJob.GetRpaMessage();
                return returnValues;
            }
            catch (Exception ex)
            {
                var enableTimersOnError = CSettingsFactory.Settings["DisableTimersOnError"];
                bool disableTimer = true;
                if (!string.IsNullOrEmpty(enableTimersOnError) && enableTimersOnError.ToLower() == "false")
                {
                    if (jobInfo.JobType == JobType.System)
                    {
                        disableTimer = false;
                    }
                }

                // An InternalJobException with retries left is rethrown, so the caller gets an
                // exception rather than a dictionary.
                if (ex is InternalJobException)
                {
                    if (backgroundJobContext.GetJobParameter<int>("RetryCount") < jobInfo.NumberOfRetries)
                    {
                        throw ex;
                    }

                    AddToExecutionLog(jobInfo, ex);
                }

                if (disableTimer)
                {
                    this.DisableJob(jobInfo);
                }

                if (!disableTimer)
                {
                    this.RescheduleJob(jobInfo);
                }

                // In case the process doesn't open a CEntityManager, the job logger transaction will be open
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction(true);
                }

                CEntityManager.RollbackExternalTransactions();
                // Set after the rollback, so the caller sees a failure with the exception's
                // message even when the job was rescheduled.
                returnValues["result"] = false;
                returnValues["rpaMessage"] = ex.Message;
                return returnValues;
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        /// <summary>
        /// Records the job's log row, with its next run time and background job id, through _jobDA.
        /// If that update throws, the background job is removed from the scheduler before the
        /// exception is rethrown, so a job whose log row could not be saved is not left scheduled.
        /// </summary>
        public void SetPrirenorJobLog(object jobId, string backgroundJobId, DateTime? dNextRunTime = null)
        {

            try
            {
                _jobDA.UpdatePrirenorJobLog(jobId, dNextRunTime, backgroundJobId);
            }
            catch (Exception ex)
            {
                this._SchExecutionFacade.RemoveJob(backgroundJobId);
                throw ex;
            }
        }

        /// <summary>
        /// Runs a step as inline code when it has no rule (GuidRule empty) and as the referenced
        /// rule otherwise; the facade's result becomes the Left side. Any exception is logged to
        /// the log files and returned as the Right side rather than thrown, so the step's
        /// OnStepFailure setting decides what happens next.
        /// </summary>
        private Either<bool, Exception> ExecuteStepRule(StepVO step)
        {
            try
            {
                if (step.GuidRule == Guid.Empty)
                {
                    return this._jobFacade.ProcessCode(step.Code);
                }
                else
                {

                    return this._jobFacade.RunRule(step.GuidRule);
                }
            }
            catch (Exception ex)
            {
                RegisterExceptionInLogFiles(step.Code, ex);
                return ex;
            }
        }

        /// <summary>
        /// Applies a step's end action and returns true when the job must stop. GoToNextStep stops
        /// only on the last step. QuitWithSuccess runs the job's success rule, while
        /// QuitWithFailure and any other value run the failure rule, each only when its Guid is
        /// non-null and non-empty. QuitWithFailure after a step exception also writes the exception
        /// to the execution log and rethrows it into the caller's catch block.
        /// </summary>
        private bool ExecutePostStepRule(JobVO jobInfo, bool isLastStep, Exception exStepFailure, OnEndStep onEndStep)
        {
            bool responseExecutePostRule = false;

            switch (onEndStep)
            {
                // On a step that is not the last, this returns false so the loop continues, even
                // when the step threw; that exception is not rethrown.
                case OnEndStep.GoToNextStep:
                    if (isLastStep)
                    {
                        responseExecutePostRule = true;
                    }
                    break;
                case OnEndStep.QuitWithSuccess:
                    if ((jobInfo.GuidSuccessRule ?? Guid.Empty) != Guid.Empty)
                    {
                        this._jobFacade.RunRule(jobInfo.GuidSuccessRule ?? Guid.Empty);
                    }

                    responseExecutePostRule = true;
                    break;
                case OnEndStep.QuitWithFailure:
                    if ((jobInfo.GuidFailureRule ?? Guid.Empty) != Guid.Empty)
                    {
                        this._jobFacade.RunRule(jobInfo.GuidFailureRule ?? Guid.Empty);
                    }

                    responseExecutePostRule = true;

                    // A false step result carries no exception, so the job just stops and the
                    // caller writes a log entry without one.
                    if(exStepFailure != null)
                    {
                        AddToExecutionLog(jobInfo, exStepFailure);
                        throw exStepFailure;
                    }

                    break;
                default:
                    if ((jobInfo.GuidFailureRule ?? Guid.Empty) != Guid.Empty)
                    {
                        this._jobFacade.RunRule(jobInfo.GuidFailureRule ?? Guid.Empty);
                    }

                    responseExecutePostRule = true;
                    break;
            }
            return responseExecutePostRule;
        }

        /// <summary>
        /// Manages the Exception logging
        /// </summary>
        /// <param name="stepCode">Name of the step</param>
        /// <param name="ex">Exception</param>
        private void RegisterExceptionInLogFiles(string stepCode, Exception ex)
        {
            // Nothing is written unless the Logging setting is true; it defaults to false. Each
            // message goes to both the logger facade and the scheduler trace, and then the
            // exception is registered in the event log.
            if (CSettingsFactory.GetBoolean("Logging", false))
            {
                string strLog = "Job Step fails: " + stepCode;
                string strException = "Exception: " + ex.Message;

                this._loggerFacade.Log(strLog);
                this._loggerFacade.Log(strException);
                CHelperTrace.LogSchedulerError(strLog);
                CHelperTrace.LogSchedulerError(strException);

                if (ex.InnerException != null) 
                {
                    // The concatenation uses the inner exception's ToString, so its type, message
                    // and stack trace are included.
                    strException = "InnerException: " + ex.InnerException;
                    this._loggerFacade.Log(strException);
                    CHelperTrace.LogSchedulerError(strException);
                }

                this._loggerFacade.RegisterEventLog(ex);
            }
        }

        /// <summary>
        /// Adds to execution log.
        /// </summary>
        /// <param name="jobInfo">The job information.</param>
        /// <param name="ex">The exception.</param>
        private void AddToExecutionLog(JobVO jobInfo, Exception ex)
        {
            // The job logger comes from the shared log manager, and its fields are overwritten on
            // each call before write.
            CLogManager manager = CLogManager.getInstance();
            CJobLog jobLog = (CJobLog)manager.getLogger(LogType.JOBLOG);

            var disableJobSuccessfulExecutionLog = jobLog.DisablejobSuccessfulExecutionLog;
            // Failures are always written; successful runs are skipped when the logger's
            // DisablejobSuccessfulExecutionLog flag is set.
            if (ex != null || !disableJobSuccessfulExecutionLog)
            {
                jobLog.idJob = jobInfo.IdJob;
                if (jobInfo.GuidJob != null)
                {
                    // GuidJob is a string here, and Guid.Parse throws a FormatException for a
                    // malformed value.
                    jobLog.GuidJob = Guid.Parse(jobInfo.GuidJob);
                }
                // Every job type except User counts as internal.
                jobLog.IsInternalJob = jobInfo.JobType != JobType.User;
                // A null case or work item is stored as -1.
                jobLog.idProcess = jobInfo.IdCase ?? -1;
                jobLog.IdWorkitem = jobInfo.IdWorkItem ?? -1;
                jobLog.logException = ex;

                manager.write(jobLog);
            }
        }

        /// <summary>
        /// Reschedules the recurrent job again.
        /// </summary>
        /// <param name="jobInfo">The job information.</param>
        protected void RescheduleJob(JobVO jobInfo)
        {
            // The new time is stored back on jobInfo before enqueuing. User jobs are queued as
            // Data content and every other type as Metadata.
            jobInfo.NextRunTime = GetNextRuntime(jobInfo);

            if (jobInfo.JobType == JobType.User)
            {
                this._backGroundJobExecutionWrapper.ExecuteJob(jobInfo, JobContentType.Data, jobInfo.NextRunTime.Value);
            } else
            {
                this._backGroundJobExecutionWrapper.ExecuteJob(jobInfo, JobContentType.Metadata, jobInfo.NextRunTime.Value);
            }
        }

        /// <summary>
        /// Returns the next run time of a recurring job
        /// </summary>
        /// <param name="job">Job</param>
        /// <returns>Next run time of job (Return DateTime.MaxValue if job has no next run time</returns>
        public DateTime GetNextRuntime(JobVO job)
        {
            // Starts at MaxValue and keeps the earliest candidate across all schedulings, so a job
            // with no schedulings yields MaxValue.
            DateTime nextRunTime = DateTime.MaxValue;
            DateTime now = DateTime.Now;

            foreach (SchedulingVO scheduling in job.Schedulings)
            {
                // The candidate starts from the job's stored NextRunTime, or from the scheduling's
                // StartDate when that is null.
                DateTime initialDateTime = job.NextRunTime ?? scheduling.StartDate.Value;
                bool enableJobsOnError = true;
                var disableTimersOnError = CSettingsFactory.Settings["DisableTimersOnError"];

                // With DisableTimersOnError set to "false", a disabled System job is re-enabled on
                // the job object itself and given a candidate one minute from now. Every other
                // case takes the normal path.
                if (!string.IsNullOrEmpty(disableTimersOnError) && disableTimersOnError.ToLower() == "false")
                {
                    if (job.JobType == JobType.System && job.Enabled == false)
                    {
                        enableJobsOnError = false;
                    }
                }

                if (!enableJobsOnError)
                {
                    job.Enabled = true;
                    initialDateTime = DateTime.Now.AddMinutes(1);
                }
                else
                {
                    // A one-off scheduling, or a recurring one whose NextRunTime is MinValue,
                    // keeps its candidate only while StartDate is in the future; a start at or
                    // before now sets the candidate to MinValue.
                    if (!scheduling.Recurring || (scheduling.Recurring && job.NextRunTime == DateTime.MinValue))
                    {
                        if (scheduling.StartDate <= now)
                        {
                            initialDateTime = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        // A recurring interval must be positive; otherwise a CSchedulerException
                        // naming the job id is raised.
                        if (scheduling.Ocurrs <= 0)
                        {
                            throw new CSchedulerException(BaseApplicationException.ENumberError.RecurringJobTimeLessThanCero, CResources.GetResourceString("CJob_InvalidRecurringTime", $"Job {job.IdJob} failed, occurring time is 0 or lower"));
                        }

                        // Unless EnableWorkingTimeSchemaInCustomJobs is "1", the candidate steps
                        // forward by whole intervals until it is no longer before now. Example:
                        // start 08:00, Hourly with Ocurrs 2 and now 13:30 gives 10:00, 12:00, then
                        // 14:00.
                        if (CSettingsFactory.Settings["EnableWorkingTimeSchemaInCustomJobs"] != "1")
                        {
                            while (initialDateTime < now)
                            {
                                switch (scheduling.SchType)
                                {
                                    case SchType.Daily:
                                        initialDateTime = initialDateTime.AddDays(scheduling.Ocurrs.Value);
                                        break;
                                    case SchType.Weekly:
                                        initialDateTime = initialDateTime.AddDays(scheduling.Ocurrs.Value * 7);
                                        break;
                                    case SchType.Monthly:
                                        initialDateTime = initialDateTime.AddMonths(scheduling.Ocurrs.Value);
                                        break;
                                    case SchType.Hourly:
                                        initialDateTime = initialDateTime.AddHours(scheduling.Ocurrs.Value);
                                        break;
                                    case SchType.Minutely:
                                        initialDateTime = initialDateTime.AddMinutes(scheduling.Ocurrs.Value);
                                        break;
                                }
                            }
                        }
                        else
                        {
                            COrganization Organization = null;
                            // The default organization is used unless the installation is
                            // multi-organization and the job has a case id of 0 or more; a null
                            // IdCase also falls back to the default.
                            if (!(COrganizationManager.GetInstance().isMultiOrganization() && job.IdCase >= 0))
                            {
                                Organization = COrganizationManager.GetInstance().getOrganizationEx();
                            }
                            else
                            {
                                Organization = COrganizationManager.GetInstance().getOrganizationByProcess(job.IdCase.Value);
                            }

                            CalendarFacade Calendar = new CalendarFacade();
                            // Daily, weekly and monthly steps match the plain branch. Hourly and
                            // minutely steps go through CalendarFacade.SolutionDate with the
                            // interval in minutes (hours times 60) for the chosen organization.
                            while (initialDateTime < now)
                            {
                                switch (scheduling.SchType)
                                {
                                    case SchType.Daily:
                                        initialDateTime = initialDateTime.AddDays(scheduling.Ocurrs.Value);
                                        break;
                                    case SchType.Weekly:
                                        initialDateTime = initialDateTime.AddDays(scheduling.Ocurrs.Value * 7);
                                        break;
                                    case SchType.Monthly:
                                        initialDateTime = initialDateTime.AddMonths(scheduling.Ocurrs.Value);
                                        break;
                                    case SchType.Hourly:
                                        initialDateTime = Calendar.SolutionDate(initialDateTime, scheduling.Ocurrs.Value * 60, Organization, null);
                                        break;
                                    case SchType.Minutely:
                                        initialDateTime = Calendar.SolutionDate(initialDateTime, scheduling.Ocurrs.Value, Organization, null);
                                        break;
                                }
                            }
                        }
                    }
                }

                // Keeps the smaller of this scheduling's candidate and the best time so far.
                nextRunTime = initialDateTime < nextRunTime && initialDateTime >= DateTime.MinValue ? initialDateTime : nextRunTime;
            }

            return CheckNextRuntime(nextRunTime);
        }

        /// <summary>
        /// Check the next run time calculated of the job
        /// </summary>
        /// <param name="nextRunTime"></param>
        /// <returns></returns>
        private DateTime CheckNextRuntime(DateTime nextRunTime)
        {
            // MaxValue passes through, a time at or after now is returned as is, and a past time
            // becomes MinValue. Example: candidates of 14:00 tomorrow and MinValue give MinValue.
            if (nextRunTime == DateTime.MaxValue) return DateTime.MaxValue;
            if (nextRunTime != DateTime.MaxValue && nextRunTime >= DateTime.Now) return nextRunTime;

            return DateTime.MinValue;
        }
    }
}
