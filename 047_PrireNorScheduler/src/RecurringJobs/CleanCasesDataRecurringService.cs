/*
 * Registers, updates and runs a recurring background job that cleans the cases data table, driven
 * by one job metadata record looked up by a fixed GUID. RegisterTasks matches the scheduler to
 * that record: it removes the recurring entry when the job is disabled or the stored clean mode is
 * online, rewrites it when its cron differs, or creates it as a singleton when absent. Update
 * writes the posted flag, mode and hours into the record, schedules or removes the entry, then
 * saves. Every method that reads hours uses only Schedules[0].
 */
using System;
using System.Dynamic;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecution;
using Newtonsoft.Json;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Scheduler;
using Job = Prirenor.Metadata.Scheduler.Job;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    /// <summary>
    ///  Recurring service that register the cleanup task of customer casesdata table on database, depending off period 
    /// (it could be every day after downtime or from downtime start to end)
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class CleanCasesDataRecurringService : IRecurringJob, IRecurringSchedule
    {

        protected static string BackgroundJobName => "CleanCasesData";
        /// <summary>
        /// Fixed key for the metadata record; each method reloads the job by this GUID rather than
        /// caching it.
        /// </summary>
        protected static Guid JobGuid => Guid.Parse("D05E4C55-56FC-4C85-A70E-D008E504C0EB");
        protected static MaintenanceTaskType JobType => MaintenanceTaskType.CleanCasesData;
        private readonly IEventLogService _eventLogService;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        private readonly IMetadataManager _metadataManager;
        private readonly IPrirenorInfoManager _prirenorInfoManager;
        private readonly IAsynchExecutionJobFactory _jobFactory;

         public CleanCasesDataRecurringService(
            IEventLogService eventLogService,
            IWrapperSchedulerExecution schedulerProgrammer,
            IMetadataManager metadataManager,
            IPrirenorInfoManager prirenorInfoManager,
            IAsynchExecutionJobFactory jobFactory)
         {
            _eventLogService = eventLogService;
            _schedulerProgrammer = schedulerProgrammer;
            _metadataManager = metadataManager;
            _prirenorInfoManager = prirenorInfoManager;
            _jobFactory = jobFactory;
         }

        /// <summary>
        /// Executes the clean cases data job within the configured schedule hours.
        /// </summary>
 
        public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
        {
            // The factory picks the concrete cleanup job by type; the hours below bound when it
            // works.
            var deleteJobs = _jobFactory.GetInstance(EAsynchJobType.CleanCasesDataJob);
            var jobMetadata = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);
            // Assumes at least one schedule exists; an empty Schedules list throws here.
            var startHour = jobMetadata.Schedules[0].StartHour;
            var endHour = jobMetadata.Schedules[0].EndHour;

            deleteJobs.Execute(startHour, endHour);
        }

        /// <summary>
        /// Method responsible for register the recurring service job.
        /// </summary>
        public void RegisterTasks()
        {
            var job = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);
            // Cron is built before branching so the same value serves both the comparison and a
            // new registration.
            var cronSelector = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
            var cronExpression = cronSelector.CronValue();

            if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
            {
                // Mode is compared as an int because the scheduler wrapper returns the stored mode
                // numerically; online mode means no recurring entry should exist.
                if (!job.Enabled || _schedulerProgrammer.GetCleanCasesMode() == (int) CleanCasesOperationMode.OnLine)
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }else if (!_schedulerProgrammer.GetRecurringJobCron(BackgroundJobName).Equals(cronExpression))
                {
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(x => x.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
                }
            }
            else if (job.Enabled && _schedulerProgrammer.GetCleanCasesMode() != (int) CleanCasesOperationMode.OnLine)
            {
                // A missing entry is created as a singleton, while changed ones above use plain
                // SetRecurringJob.
                _schedulerProgrammer.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(x => x.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
            }
        }

         /// <summary>
         /// Method to modify recurring service job
         /// </summary>
         /// <param name="jobInfo">Job post data</param>
        public void Update(RecurringJobData jobInfo)
        {
            // Guid.Empty is accepted as meaning this job; any other foreign id throws before
            // anything is loaded or changed.
            if (!(jobInfo.Id == Guid.Empty) && jobInfo.Id != JobGuid) // When the job Id is empty, the job to update is the one defined by this recurring service
            {
                throw new Exception(String.Format("Scheduler API: The job Id '{0}' doesn't belong to the maintenance task type '{1}'.", jobInfo.Id, (int)jobInfo.Type));
            }

            var job = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);
            job.Enabled = jobInfo.Enabled;

            // Null or unknown modes fall back to DownTime; for example OperationMode null makes
            // both lifted comparisons false, so .Value is only read when it holds DownTime or
            // OnLine.
            var operationMode = jobInfo.OperationMode == (int)CleanCasesOperationMode.DownTime || jobInfo.OperationMode == (int)CleanCasesOperationMode.OnLine ? (CleanCasesOperationMode)jobInfo.OperationMode.Value : CleanCasesOperationMode.DownTime;
            if (!job.Enabled)
            {
                if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }

                // A disabled job stores "0" whatever mode was posted.
                _prirenorInfoManager.UpdateValue(PrirenorInfoKeys.CleanCasesDataInDowntimeMode, 0.ToString());
            }
            else
            {
                // The CleanCasesDataOnLine setting overrides the posted mode, defaulting to false
                // when absent.
                if (CSettingsFactory.GetBoolean("CleanCasesDataOnLine", false))
                {
                    operationMode = CleanCasesOperationMode.OnLine;
                }

                if (operationMode == CleanCasesOperationMode.DownTime)
                {
                    // Without Scheduling JSON the stored hours are kept and only the cron is
                    // rebuilt from them.
                    if (jobInfo.Scheduling != null)
                    {
                        // Only StartHour and EndHour are copied from the posted schedule; other
                        // fields stay as stored.
                        var data = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
                        job.Schedules[0].StartHour = data.StartHour;
                        job.Schedules[0].EndHour = data.EndHour;
                    }
                    var cronSelector = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
                    var cronExpression = cronSelector.CronValue();
                    // Registered unconditionally in downtime mode, creating or overwriting the
                    // entry.
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(x => x.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
                }
                else if(_schedulerProgrammer.ExistRecurringJob(BackgroundJobName)) {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }

                // The enum's numeric value is stored as text, e.g. OnLine becomes its integer as a
                // string.
                _prirenorInfoManager.UpdateValue(PrirenorInfoKeys.CleanCasesDataInDowntimeMode, ((int)operationMode).ToString());
            }

             // Saved last, so if a scheduler call above throws the metadata change is not
             // persisted.
             _metadataManager.Save(job);
        }

        /// <summary>
        /// Executes a database action and logs any exception it throws
        /// </summary>
        /// <param name="dbAction">Database action to execute</param>
        private void ExecuteAndCatchDBException(Action dbAction)
         {
             try
             {
                 dbAction();
             }
             catch(Exception e)
             {
                 var message = UtilServer.ExtractException(e);
                 CHelperTrace.LogSchedulerError(message);
                 _eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), message);
             }
         }

         /// <summary>
         /// Gets job information
         /// </summary>
         public object GetData() 
         {
            // Builds a dynamic object with lower-case keys for the API from the stored record.
            var job = _metadataManager.GetById<Prirenor.Metadata.Scheduler.Job>(JobGuid);

            dynamic data = new ExpandoObject();
            data.jobGuid = job.Id;
            data.name = BackgroundJobName;
            data.description = job.DisplayName;
            data.enabled = job.Enabled;
            data.type = (int)JobType;

            dynamic scheduling = new ExpandoObject();
            // Hours are formatted as two-digit hours and minutes, such as 02:30.
            scheduling.startHour = job.Schedules[0].StartHour.ToString(@"hh\:mm");
            scheduling.endHour = job.Schedules[0].EndHour.ToString(@"hh\:mm");
            // The scheduling block is serialized to a JSON string inside the result, the same
            // string form Update reads from jobInfo.Scheduling.
            data.scheduling = JsonConvert.SerializeObject(scheduling);

            return data;
         }
    }
}
