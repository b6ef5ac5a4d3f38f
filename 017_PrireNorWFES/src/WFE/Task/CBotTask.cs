/*
 * Workflow task that, on entry, sends the work item's notification and creates a one-off system
 * job set to run ten seconds later. The job's step carries a JSON payload with startJob and the
 * task GUID. When the WindowsAgentBotsIncluded info value is "2", the job is also handed to a
 * background job wrapper through delayed workflow actions. Registration errors are logged and
 * rethrown, so entering the task fails with them. On exit the task only checks for cancellations.
 */
using Newtonsoft.Json;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using PrireNor.Scheduler;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.Web.Interfaces.WorkflowEngine;
using System;
using System.Collections.Generic;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using JobType = Prirenor.Interfaces.Jobs.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;

namespace PrireNor.WFES.WFE.Task
{
    public class CBotTask : CTask
    {
        private IMetadataManager _metadataManager;
        /// <summary>
        /// Backing field for WaitDelay; protected internal, so subclasses and the assembly can set
        /// it directly.
        /// </summary>
        protected internal int iWaitDelay;
        #region "  Methods  "


        public CBotTask() : base()
        {
            _metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
        }

        /// <summary>
        /// Sends the notification and registers the bot job
        /// </summary>
        /// <param name="tskEvtType">Task event type</param>
        /// <param name="workItem">Workitem to work with</param>
        public override void onEnter(PrireNor.Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // The notification is sent before the job is created, so it goes out even when job
            // registration then throws.
            workItem.sendNotification();
            RegisterBotJob(workItem);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Wait delay in minutes
        /// </summary>
        public virtual int WaitDelay
        {
            get
            {
                return iWaitDelay;
            }
            set
            {
                iWaitDelay = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Checks for cancellations when leaving the task
        /// </summary>
        /// <param name="tskEvtType">Task event type</param>
        /// <param name="workItem">Workitem to work with</param>

        public override void onExit(PrireNor.Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            checkForCancellations(workItem);
        }

        #endregion

        #region private methods

        private void RegisterBotJob(CWorkItem workItem)
        {
            try
            {
                var parameters = new Dictionary<string, string>
                {
                    ["startJob"] = "true",
                    ["taskGuid"] = workItem.Task.Guid.ToString()
                };

                var dtRunDate = DateTime.Now;
                // The run date is computed once and shared by the job parameters, the schedule and
                // the delayed execution, so all three use the same time.
                dtRunDate = dtRunDate.AddSeconds(10);
                // Job name and description embed the work item and case ids; no creator user is
                // set.
                var oJobParameters = new JobParameters($"Bot RPA START {workItem.Id}",
                    $"Bot Task Case {workItem.Process.Id}",
                    JobType.System, DateTime.Now, jobEnabled: true, idCreatorUser: LanguageExt.Option<int>.None, caseId: workItem.Process.Id,
                    idWorkitem: workItem.Id, nextRunTime: dtRunDate);

                var jobManager = new CJobManager();
                var job = jobManager.CreateJob(oJobParameters);
                job.AddJobStep("BotTask", JsonConvert.SerializeObject(parameters), 1, OnEndStep.QuitWithSuccess, OnEndStep.QuitWithFailure);
                // With the forever flag false, this schedule fires once at dtRunDate.
                job.AddJobSchedule("BotTask", false, dtRunDate);

                var setting = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(PrirenorInfoKeys.WindowsAgentBotsIncluded);
                if (!string.IsNullOrWhiteSpace(setting) && setting == "2")
                {
                    var jobInfo = job.ConvertToJobVO();

                    // The delayed action captures jobInfo and dtRunDate. When it actually executes
                    // is decided by IWFEDelayedActions, not here.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWFEDelayedActions>.Service.AddAction(()=> 
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>.Service.ExecuteJob(jobInfo, JobContentType.Code, dtRunDate);
                    });
                
                }

                jobManager.Dispose();
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                    $"Error while registering Timer execution for workitem {workItem.Id}. Encountered '{ex.Message}'\n{ex.StackTrace}");
                // Rethrowing after logging lets the failure reach the caller of onEnter instead of
                // being swallowed.
                throw;
            }
        }

        #endregion
    }
}
