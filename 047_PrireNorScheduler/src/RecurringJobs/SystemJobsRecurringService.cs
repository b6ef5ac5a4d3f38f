/*
 * Base for recurring system maintenance jobs driven through a scheduler wrapper. Each subclass
 * fixes a job type and a metadata Guid. RegisterTasks and Update read that Job, turn its first
 * schedule into a cron expression, and add, replace or remove the recurring entry keyed by the
 * MaintenanceTaskType name. GetData exposes the same definition in a shape that Update can read
 * back. ExecuteJob finds the system job whose catalog name matches the type and runs the executor
 * only inside that job's hour window.
 */
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Scheduler;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Scheduler.AsynchExecutionJobs;
using Newtonsoft.Json;
using System;
using System.Linq;
using Prirenor.UtilCommon.Scheduler.VOs;
using Newtonsoft.Json.Linq;
using EAsynchJobType = PrireNor.Scheduler.AsynchExecutionJobs.EAsynchJobType;

namespace PrireNor.Scheduler.RecurringJobs
{
    using Job = Prirenor.Metadata.Scheduler.Job;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    internal abstract class SystemJobsRecurringService : IRecurringJob, IRecurringSchedule
    {
        /// <summary>
        /// Executor for this job type, supplied by the subclass from the factory; it is only ever
        /// called as Execute(startHour, endHour).
        /// </summary>
        private readonly IAsynchExecutionJobs _asynchJob;
        private readonly EAsynchJobType _jobType;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        /// <summary>
        /// Used by RegisterTasks; Update, GetData and ExecuteJob resolve IMetadataManager from the
        /// global service locator instead.
        /// </summary>
        protected readonly IMetadataManager _metadataManager;

        /// <summary>
        /// Id of the Job metadata record. It is also passed to every scheduled ExecuteRecurrentJob
        /// call and checked by Update.
        /// </summary>
        protected abstract Guid JobGuid { get; }

        public SystemJobsRecurringService(
            IAsynchExecutionJobs asynchJob,
            EAsynchJobType jobType,
            IWrapperSchedulerExecution schedulerProgrammer,
            IMetadataManager metadataManager)
        {
            _asynchJob = asynchJob;
            _jobType = jobType;
            _schedulerProgrammer = schedulerProgrammer;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Any exception is reported to diagnostics and the event log and is not rethrown, so a
        /// failed run ends quietly.
        /// </summary>
        public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
        {
            try
            {
                // Only job definitions whose first schedule is of type StartEnd are considered;
                // a definition without schedules is skipped.
                var systemJobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service
                    .GetSystemJobs(ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service)
                    .Where(data => data.Schedules.Any() && data.Schedules[0].Frequency.Type == ScheduleType.StartEnd);
                foreach (var job in systemJobs)
                {
                    // A catalog name that is not an EAsynchJobType member is skipped, and the
                    // later definitions are still checked.
                    if (Enum.TryParse(job.CatalogName, out EAsynchJobType jobType) && jobType == this._jobType)
                    {
                        // Only the first schedule's hours are used, even if the definition has
                        // more schedules.
                        var startHour = job.Schedules[0].StartHour;
                        var endHour = job.Schedules[0].EndHour;
                        if (!ValidateSystemJobsExecutionHours(startHour, endHour))
                        {
                            // Outside the window the method stops here, so no later definitions
                            // are checked and nothing runs.
                            return;
                        }
                        _asynchJob.Execute(startHour, endHour);
                        // Stops at the first match, so duplicate definitions of the same type run
                        // the executor only once.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);

                RegisterEventLog(ex);
            }
        }

        /// <summary>
        /// Both bounds are exclusive and use local server time. With a 02:00 to 05:00 window, 02:00
        /// exactly does not run but 02:00:01 does. A window that crosses midnight, like 22:00 to
        /// 03:00, passes after 22:00 or before 03:00.
        /// </summary>
        private bool ValidateSystemJobsExecutionHours(TimeSpan startHour, TimeSpan endHour)
        {
            // Local server time; only the time of day is compared, not the date.
            var hourNow = DateTime.Now.TimeOfDay;

            // Equal bounds, for example 03:00 to 03:00, take the first branch and never pass,
            // because no time is both above and below 03:00.
            return startHour <= endHour
                ? (hourNow > startHour) && (hourNow < endHour)
                : (hourNow > startHour) || (hourNow < endHour);
        }

        /// <summary>
        /// Flattens the exception to text and writes it as an error under the scheduler service
        /// name.
        /// </summary>
        private void RegisterEventLog(Exception ex)
        {
            string exception = UtilServer.ExtractException(ex);
            var eventLog = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
            eventLog.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), exception);
        }

        /// <summary>
        /// The job is registered under its task type name. If an entry exists and the job is
        /// disabled, it is removed. If an entry exists and its cron differs, it is replaced. An
        /// entry with a matching cron is left alone. If no entry exists and the job is enabled, it
        /// is added through the singleton variant. Nothing is saved to metadata.
        /// </summary>
        void IRecurringSchedule.RegisterTasks()
        {
            var job = _metadataManager.GetById<Job>(JobGuid);
            var jobType = GetTaskType().ToString();
            // Only Schedules[0] drives the cron, so the definition must hold at least one
            // schedule.
            CronExpressionBuilder.CronSelector cronSelector = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
            var scheduling = cronSelector.CronValue();
            if (_schedulerProgrammer.ExistRecurringJob(jobType))
            {
                if (!job.Enabled)
                {
                    _schedulerProgrammer.RemoveRecurringJob(jobType);

                }
                else if (!_schedulerProgrammer.GetRecurringJobCron(jobType).Equals(scheduling))
                {
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, GetTaskType(), false), jobType, scheduling);
                }

            }
            else
            {
                if (job.Enabled)
                {
                    _schedulerProgrammer.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, GetTaskType(), false), jobType, scheduling);
                }
            }
        }

        /// <summary>
        /// An empty jobInfo.Id is accepted as meaning this job. The Enabled flag and any new hours
        /// are saved in both branches.
        /// </summary>
        void IRecurringSchedule.Update(RecurringJobData jobInfo)
        {
            if (jobInfo.Id != Guid.Empty && jobInfo.Id != JobGuid)
            {
                throw new Exception($"Scheduler API: The job Id '{jobInfo.Id}' doesn't belong to the maintenance task type '{(int)jobInfo.Type}'.");
            }

            var job = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Job>(JobGuid);

            job.Enabled = jobInfo.Enabled;

            var jobType = GetTaskType().ToString();

            if (!job.Enabled)
            {
                if (_schedulerProgrammer.ExistRecurringJob(jobType))
                {
                    _schedulerProgrammer.RemoveRecurringJob(jobType);
                }
            }
            else
            {
                JobSchedule format;

                if (jobInfo.Scheduling != null)
                {
                    // Only StartHour and EndHour are copied into the first schedule; the other
                    // schedule fields keep their stored values.
                    format = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);

                    job.Schedules[0].StartHour = format.StartHour;
                    job.Schedules[0].EndHour = format.EndHour;
                }

                CronExpressionBuilder.CronSelector cronSelector = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
                var scheduling = cronSelector.CronValue();

                // Unlike RegisterTasks, this uses SetRecurringJob whether or not the entry already
                // exists.
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, GetTaskType(), false), jobType, scheduling);
            }

            ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Save(job);
        }

        /// <summary>
        /// CleanNotificationLog maps to CleanNotification. Any unmapped type throws, which breaks
        /// RegisterTasks, Update and GetData for that subclass.
        /// </summary>
        private MaintenanceTaskType GetTaskType()
        {
            switch (_jobType)
            {
                case EAsynchJobType.DeleteCaseResources:
                    return MaintenanceTaskType.DeleteCaseResources;

                case EAsynchJobType.CleanWFEData:
                    return MaintenanceTaskType.CleanWFEData;

                case EAsynchJobType.UploadOfflineForms:
                    return MaintenanceTaskType.UploadOfflineForms;

                case EAsynchJobType.CleanNotificationLog:
                    return MaintenanceTaskType.CleanNotification;

                case EAsynchJobType.SfWorkItemDelayer:
                    return MaintenanceTaskType.SfWorkItemDelayer;

                default:
                    throw new Exception($"SystemJobRecurrentService : Invalid Task Type");
            }
        }

        object IRecurringSchedule.GetData()
        {
            var jobData = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Job>(JobGuid, LoadType.FullLoad);
            dynamic data = new System.Dynamic.ExpandoObject();
            data.jobGuid = jobData.Id;
            data.name = GetTaskType().ToString();
            data.description = jobData.DisplayName;
            data.enabled = jobData.Enabled;
            data.type = (int)GetTaskType();
            dynamic scheduling = new System.Dynamic.ExpandoObject();
            // The "hh\:mm" format keeps hours and minutes only, so 02:05:30 becomes "02:05" and
            // seconds are dropped.
            scheduling.startHour = jobData.Schedules[0].StartHour.ToString("hh\\:mm");
            scheduling.endHour = jobData.Schedules[0].EndHour.ToString("hh\\:mm");
            // The nested schedule is serialized to a JSON string, the same form that Update
            // deserializes from jobInfo.Scheduling.
            data.scheduling = JsonConvert.SerializeObject(scheduling);

            return data;
        }
    }
}
