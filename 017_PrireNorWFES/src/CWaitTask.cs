/*
 * Pauses a case for a set time: entering the task sends a notification and registers a scheduler
 * job that later resumes the same work item, and leaving it only checks for cancellations. The
 * wake-up time is either now plus the work item's Duration in minutes or the work item's estimated
 * solution date, both in server time, chosen by the EnableWorkingTimeSchemaInWaits setting. Job
 * creation failures are logged with the work item id and rethrown to the caller.
 */
using System;
using System.Text;

using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.Scheduler;
using PrireNor.Log;
using Prirenor.Interfaces.Jobs;
using Prirenor.Injection;
using Prirenor.Metadata.Configuration;
using Prirenor.Scheduler.Framework.Hangfire;
using LanguageExt;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.Web.Interfaces.WorkflowEngine;

namespace PrireNor.WFES
{
    using System.Configuration;
    using System.Linq.Expressions;
    using Prirenor.Archiving;
    using Prirenor.DA.Defs;
    using PrireNor.EntityManager.ClassGenerator;
    using PrireNor.PAL;
    using Prirenor.UtilCommon;
    using global::Prirenor.MD.BusinessEntities;
	using Prirenor.MD.BusinessEntities;
    using Newtonsoft.Json.Linq;
    using Scheduler;

    public class CWaitTask : CTask
    {
        #region Attributes

        protected internal int iWaitDelay;

        public virtual int WaitDelay
        {
            get { return this.iWaitDelay; }
            set { this.iWaitDelay = value; }
        }

        #endregion Attributes

        #region Constructors

        public CWaitTask()
        {
        }

        #endregion Constructors

        /// <summary>
        /// The notification is sent before the job is registered, so it goes out even if
        /// registration then throws.
        /// </summary>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Send mail message.
            workItem.sendNotification();
            registerWakeUpTime(workItem);
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            checkForCancellations(workItem);
        }

        /// <summary>
        /// Builds the job named "Wait WI " plus the work item id, with one step "WaitEvent" whose
        /// query is "doWorkItemById(process, workItem);", scheduled at dtRunDate.
        /// </summary>
        private void registerWakeUpTime(CWorkItem workItem)
        {
            DateTime dtRunDate;

            DateTime currentTimeServer = GetCurrentTimeServer();

            // The setting is read with a default of true, so working-time scheduling applies
            // unless it is set false. When it is false, a Duration of 30 at server time 10:00
            // makes the job run at 10:30.
            if (!Prirenor.Settings.CSettingsFactory.GetBoolean("EnableWorkingTimeSchemaInWaits", true))
            {
                dtRunDate = currentTimeServer.AddMinutes(Convert.ToDouble(workItem.Duration));
            }
            else
            {
                var organization = workItem.Process.Organization;
                // The estimated solution date is treated as a client-side time and converted to
                // server time.
                dtRunDate = GetCurrentTimeServer(workItem.EstimatedSolutionDate);
            }

            StringBuilder query = new StringBuilder();
            PrireNor.Scheduler.CJobManager jobManager = new PrireNor.Scheduler.CJobManager();

            try
            {
                JobParameters jobParameters = new JobParameters("Wait WI " + workItem.Id,
                                                                "Wait Event WorkItem " + workItem.Id,
                                                                Prirenor.Interfaces.Jobs.JobType.Wait,
                                                                currentTimeServer, true, LanguageExt.Option<int>.None,
                                                                workItem.Process.Id, workItem.Id, dtRunDate);
                query.AppendFormat("doWorkItemById({0}, {1});", workItem.Process.Id, workItem.Id);

                var stepName = "WaitEvent";

                var schedulerType = ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Configuration.IPrirenorInfoManager>.Service.GetValue(Prirenor.Metadata.Configuration.PrirenorInfoKeys.SchedulerExecutionServiceType);
                // Both branches add the schedule at dtRunDate; only when the configured scheduler
                // type is exactly "2" is the job's execution also queued as a delayed action
                // capturing jobInfo and dtRunDate. Any other value, including blank, takes the
                // second branch.
                if (!string.IsNullOrWhiteSpace(schedulerType) && schedulerType == "2")
                {
                    var job = jobManager.CreateJob(jobParameters);
                    job.AddJobStep(stepName,
                                   query.ToString(),
                                   1,
                                   Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.GoToNextStep,
                                   Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.QuitWithFailure);

                    job.AddJobSchedule(stepName, false, dtRunDate);
                    var jobInfo = job.ConvertToJobVO();
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(()=> ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Scheduler.IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobInfo, Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Trigger, dtRunDate));
                }
                else
                {
                    var job = jobManager.CreateJob(jobParameters);
                    job.AddJobStep(stepName,
                                   query.ToString(),
                                   1,
                                   Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.GoToNextStep,
                                   Prirenor.UtilCommon.Scheduler.Enum.OnEndStep.QuitWithFailure);

                    job.AddJobSchedule(stepName, false, dtRunDate);
                }
                jobManager.Dispose();
            }
            catch (Exception ex)
            {
                // The log line carries the work item id, message and stack trace; throw; then
                // rethrows the same exception with its original stack.
                ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog($"Error while registering Timer execution for workitem {workItem.Id}. Encountered '{ex.Message}'\n{ex.StackTrace}");
                throw;
            }
        }

        /// <summary>
        /// Gets the current time on server location
        /// </summary>
        /// <param name="date">Date</param>
        /// <returns>Date with the current time in the server location</returns>
        private DateTime GetCurrentTimeServer(DateTime? date = null)
        {
            // With no date, DateTime.Now is converted; the time zone manager is built from the
            // current Olson time zone name.
            var timeHelper = new PrireNor.Globalization.TimeZone.CTimeZoneManager(string.Empty, Globalization.TimeZone.OlsonTimeZone.CurrentTimeZone.Name);
            return timeHelper.ClientDateToServerDate(date ?? DateTime.Now);
        }

        /// <summary>
        /// Resolved once from the service locator, when the class is first initialized.
        /// </summary>
        private static readonly IWrapperSchedulerExecution _schedulerExecution = ServiceLocator.GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>.Service;
    }
}
