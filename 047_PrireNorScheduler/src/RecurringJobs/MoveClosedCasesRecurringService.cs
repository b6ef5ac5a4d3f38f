/*
 * Keeps a recurring scheduler entry named "MoveClosedCases" in step with a Job metadata record,
 * and queues closed-case work. RegisterTasks and Update read the job's first schedule, turn it
 * into a cron string, and add, replace or remove the entry according to Enabled. Update also saves
 * the new Enabled flag and recurrence back to metadata. The entry runs
 * IRecurrentJobProcessorExecution.ExecuteRecurrentJob with this job's guid and type. ExecuteJob
 * enqueues one CloseProcess call per closed-case row, and GetData reports the metadata as a
 * dynamic object.
 */
using System;
using System.Data;
using System.Dynamic;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Scheduler.DA;
using PrireNor.Web.Interfaces.WorkflowEngine;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.Metadata.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using Newtonsoft.Json;
using Prirenor.Metadata.Scheduler;
using Prirenor.Injection.Attributes;
using DefaultLifetimeScopeAttribute = Prirenor.Injection.Attributes.DefaultLifetimeScopeAttribute;
using LifetimeScopeType = Prirenor.Injection.Attributes.LifetimeScopeType;

namespace PrireNor.Scheduler.RecurringJobs
{
    using Job = Prirenor.Metadata.Scheduler.Job;
	[DefaultLifetimeScope(LifetimeScopeType.Transient)]
	internal class MoveClosedCasesRecurringService : IRecurringJob,IRecurringSchedule
    {
        #region Attributes
        private readonly IEventLogService _eventLogService;
        private readonly IWrapperSchedulerExecution _schedulerProgrammer;
        private readonly IMetadataManager _metadataManager;

        /// <summary>
        /// The name keys the scheduler entry and the guid keys the metadata record. If either
        /// changes, the methods no longer find the existing entry or record.
        /// </summary>
        protected static string BackgroundJobName => "MoveClosedCases";
        protected static Guid JobGuid => Guid.Parse("58714B98-2755-4ACE-AFD0-78ECDD64CFB5");
		protected static MaintenanceTaskType JobType => MaintenanceTaskType.MoveClosedCases;

        #endregion
        #region Implement
        public MoveClosedCasesRecurringService(
			IEventLogService eventLogService,
			IWrapperSchedulerExecution schedulerProgrammer,
			IMetadataManager metadataManager)
		{
			this._eventLogService = eventLogService;
			this._schedulerProgrammer = schedulerProgrammer;
			this._metadataManager = metadataManager;
		}

		/// <summary>
		/// jobId and calculateNextRuntime are not read. A null table enqueues nothing. Each row
		/// becomes a separate queued CloseProcess call, so the closing work runs later on the job
		/// queue rather than in this loop.
		/// </summary>
		public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
		{
			// Get move closed cases process
			var dtCases = CWFEAsyncCloseDA.GetClosedCases();

			if (dtCases != null)
			{
				foreach (DataRow row in dtCases.Rows)
				{
					// Set processor
					_schedulerProgrammer.EnqueueJob<IAsynchCloseProcessProcessor>(processor =>
						   processor.CloseProcess(
							   new CloseProcessParam
							   {
								   IdCase = Convert.ToInt32(row["idCase"]),
								   AppName = row["appName"].ToString()
							   }));
				};

			}
		}

        public void RegisterTasks()
        {
            Job jobMetadata = _metadataManager.GetById<Job>(JobGuid);
            // Only the first schedule is used. A job with no schedules throws here.
            var cron = CronExpressionBuilder.ConvertToCron(jobMetadata.Schedules[0]);
            var cronCalculated = cron.CronValue();
            // If the entry exists and the job is disabled, it is removed. If it is enabled, it is
            // rewritten only when the cron text differs. If no entry exists, it is created only
            // when the job is enabled.
            if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
            {
                if (jobMetadata.Enabled == false)
                {
                    _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
                }
                else if (!_schedulerProgrammer.GetRecurringJobCron(BackgroundJobName).Equals(cronCalculated))
                {
                    _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronCalculated);
                }
            }
            else
            {
                if (jobMetadata.Enabled == true)
                    _schedulerProgrammer.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronCalculated);
            }
        }

        public void Update(RecurringJobData jobInfo)
        {

			// An empty Id is accepted and treated as this job. Any other foreign Id throws before
			// metadata is touched.
			if (jobInfo.Id != Guid.Empty && jobInfo.Id != JobGuid)
			{
				throw new Exception($"Scheduler API: The job Id '{jobInfo.Id}' doesn't belong to the maintenance task type '{Convert.ToInt32(jobInfo.Type)}'.");
			}
            Job jobMetadata = _metadataManager.GetById<Job>(JobGuid);

            // The flag is changed on the loaded record and persisted by the Save at the end, which
            // runs in both branches.
            jobMetadata.Enabled = jobInfo.Enabled;


            if (jobMetadata.Enabled == false)
            {
                _schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
            }
            else
            {

                if (jobInfo.Scheduling != null)
                {
                    // Only Frequency.Recurrence is copied from the JSON. The frequency type and
                    // other stored schedule fields stay as they were. A null Scheduling rebuilds
                    // the cron from the stored schedule.
                    JobSchedule _data = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
                    jobMetadata.Schedules[0].Frequency.Recurrence = _data.Frequency.Recurrence;
                }
                var cron = CronExpressionBuilder.ConvertToCron(jobMetadata.Schedules[0]);
                var cronCalculated = cron.CronValue();
                _schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronCalculated);

            }
            _metadataManager.Save(jobMetadata);
        }
        object IRecurringSchedule.GetData()
        {

            Job job = _metadataManager.GetById<Job>(JobGuid);


            dynamic data = new ExpandoObject();
            data.jobGuid = job.Id;
            data.name = BackgroundJobName;
            data.description = job.DisplayName;
            data.enabled = job.Enabled;
            data.type = (int)JobType;
            dynamic scheduling = new ExpandoObject();
            scheduling.frequency = new { type = job.Schedules[0].Frequency.Type.ToString(), recurrence = job.Schedules[0].Frequency.Recurrence };
            // Scheduling goes out as a JSON string, not a nested object. Newtonsoft matches names
            // case-insensitively when deserializing, so this lowercase frequency/recurrence shape
            // can be passed back to Update.
            data.scheduling = JsonConvert.SerializeObject(scheduling);
            return data;
        }
        #endregion

    }
}
