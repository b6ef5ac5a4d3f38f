/*
 * Runs a maintenance job that makes three database calls on operational tables, and keeps the
 * job's recurring scheduler entry in step with a stored job record. The settings come from
 * metadata loaded by a fixed GUID. RegisterTasks and Update build a cron expression from the
 * record's first schedule, then add, replace or remove the entry under a fixed name. ExecuteJob
 * runs its calls in order, and a failure in one is logged without stopping the rest. GetData
 * returns the settings as a dynamic object.
 */
using System;
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecution;
using PrireNor.Scheduler.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Interfaces;
using Prirenor.Scheduler.Framework;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Newtonsoft.Json;

namespace PrireNor.Scheduler.RecurringJobs
{
    using Job = Prirenor.Metadata.Scheduler.Job;
	//this job doesn't require to trace or log EventHistorical because it's a simple clean job without consequences in processes
	[DefaultLifetimeScope(LifetimeScopeType.Singleton)]
	internal class CleanOperationalTablesRecurringService : IRecurringJob, IRecurringSchedule
	{
		private readonly IEventLogService _eventLogService;
		private readonly IWrapperSchedulerExecution _schedulerProgrammer;
		private readonly IMetadataManager _metadataManager;
		/// <summary>
		/// The scheduler entry is looked up, set and removed by this name, so every method here
		/// acts on the same entry.
		/// </summary>
		protected static string BackgroundJobName { get => "CleanOperationalTables"; }

		/// <summary>
		/// Loads the job record and is also passed to ExecuteRecurrentJob when the scheduler fires.
		/// </summary>
		protected static Guid JobGuid { get => Guid.Parse("3839C12C-2530-4F44-AB34-85D09E251553"); }

		protected static MaintenanceTaskType JobType { get => MaintenanceTaskType.CleanOperationalTables; }

		public CleanOperationalTablesRecurringService(IEventLogService eventLogService, IWrapperSchedulerExecution schedulerProgrammer, IMetadataManager metadataManager)
		{
			_eventLogService = eventLogService;
			_schedulerProgrammer = schedulerProgrammer;
			_metadataManager = metadataManager;
		}
		public void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false)
		{ 
			// The first two calls receive this as their record limit for a single run.
			var iMaxRecords = 100;
			// The one-month range runs from the time of this run.
			var timeRanges = new OperationalRange(DateTime.Now, RangeType.ONE_MONTH);
			// Each call is wrapped on its own, so if the first throws, the second and third still
			// run.
			foreach (Action dbAction in new Action[] {
											 () => CWFEAsyncCloseDA.DeleteTable("BACACHESYNC", "DELETED", iMaxRecords),
											 () =>CWFEAsyncCloseDA.UpdateTableColumn("BACACHESYNC", "DELETED", "1", timeRanges, iMaxRecords),
											 () => CWFEAsyncCloseDA.DeleteNotActivatorUsersFromAssignationLog(timeRanges)
										  })
			{
				ExecuteAndCatchDBException(dbAction);
			}
		}


		/// <summary>
		/// Registers the tasks. It will configure the recurring job in the hangfire scheduler
		/// </summary>
		public void RegisterTasks()
		{
			var job = _metadataManager.GetById<Job>(JobGuid, LoadType.FullLoad);
			// Only the first schedule counts, and an empty Schedules collection makes this
			// indexing throw.
			var cronSelected = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
			var cronExpression = cronSelected.CronValue();
			// Four cases: if the entry exists and the job is disabled, it is removed. If it exists
			// and is enabled, it is reset only when its cron differs. If it is absent and enabled,
			// a singleton entry is created. If it is absent and disabled, nothing happens.
			if (_schedulerProgrammer.ExistRecurringJob(BackgroundJobName))
			{
				if (!job.Enabled)
				{
					_schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
					return;
				}
				if (!_schedulerProgrammer.GetRecurringJobCron(BackgroundJobName).Equals(cronExpression))
				{
					_schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
				}
			}
			else if (job.Enabled)
			{
				_schedulerProgrammer.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
			}
		}


		/// <summary>
		/// update the job config
		/// </summary>
		public void Update(RecurringJobData jobInfo)
		{
			// An empty id is accepted as meaning this job, and any other foreign id is rejected.
			if (jobInfo.Id != Guid.Empty && jobInfo.Id != JobGuid)
			{
				throw new Exception($"Scheduler API: The job Id '{jobInfo.Id}' doesn't belong to the maintenance task type '{(int)jobInfo.Type}'.");

			}

			var job = _metadataManager.GetById<Job>(JobGuid, LoadType.FullLoad);
			job.Enabled = jobInfo.Enabled;
			// Disabling removes the entry and saves the record, leaving the stored hours
			// unchanged.
			if (!job.Enabled)
			{
				_schedulerProgrammer.RemoveRecurringJob(BackgroundJobName);
				_metadataManager.Save(job);
				return;
			}
			// Only StartHour and EndHour are taken from the JSON. When Scheduling is null, the
			// stored hours are kept.
			if (jobInfo.Scheduling != null)
			{
				var schedule = JsonConvert.DeserializeObject<JobSchedule>(jobInfo.Scheduling);
				job.Schedules[0].StartHour = schedule.StartHour;
				job.Schedules[0].EndHour = schedule.EndHour;
			}
			var cronSelected = CronExpressionBuilder.ConvertToCron(job.Schedules[0]);
			var cronExpression = cronSelected.CronValue();
			// Unlike RegisterTasks, this sets the entry even when the cron is unchanged.
			_schedulerProgrammer.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(JobGuid, JobType, false), BackgroundJobName, cronExpression);
			_metadataManager.Save(job);
		}

		/// <summary>
		/// Executes the statement and catch possible errors
		/// </summary>
		/// <param name="dbAction">The database action.</param>
		private void ExecuteAndCatchDBException(Action dbAction)
		{
			try
			{
				dbAction.Invoke();
			}
			catch (Exception e)
			{
				var exceptionMessage = UtilServer.ExtractException(e);							
				CHelperTrace.LogSchedulerError(exceptionMessage);
				_eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), exceptionMessage);
			}
		}

		/// <summary>
		/// Get configuration data
		/// </summary>
		public dynamic GetData()
		{
			var job = _metadataManager.GetById<Job>(JobGuid, LoadType.FullLoad);
			dynamic data = new ExpandoObject();
			data.jobGuid = (Guid?)job.Id;
			data.name = BackgroundJobName;
			data.description = job.DisplayName;
			data.enabled = job.Enabled;
			data.type = (int)JobType;
			dynamic scheduling = new ExpandoObject();
			// Only the frequency type, as text, and the recurrence are exposed, not the hours. The
			// result is stored as a JSON string, not as a nested object.
			scheduling.frequency = new { type = job.Schedules[0].Frequency.Type.ToString(), recurrence = job.Schedules[0].Frequency.Recurrence };
			data.scheduling = JsonConvert.SerializeObject(scheduling);

			return data;
		}
	}
}
