/*
 * Hands jobs and triggers to the background scheduler wrapper and records the returned background
 * job id. ExecuteJob either enqueues at once or schedules for the start date. It then passes the
 * id to the content-type processor's job log. ExecuteTrigger always enqueues and stores the id
 * through the trigger data service.
 */
using System;
using System.Linq.Expressions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VO;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Web.Interfaces.Scheduler;
using PrireNor.EntityManager.DA;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;
using IBackgroundTriggerExecution = Prirenor.Interfaces.Scheduler.Triggers.IBackgroundTriggerExecution;

namespace PrireNor.Scheduler.Execution
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	public class BackgroundJobExecutionWrapper : IBackgroundJobExecutionWrapper
	{
		private readonly IWrapperSchedulerExecution _schedulerExecution;
		private readonly IBackgroundJobProcessorFactory _jobProcessorFactory;
		private ITriggerDA _triggerDAService;

		private static int DEFAULT_RETRIES = 3;

		public BackgroundJobExecutionWrapper(
			IWrapperSchedulerExecution schedulerExecution,
			IBackgroundJobProcessorFactory jobProcessorFactory,
			ITriggerDA triggerDAService)
		{
			_schedulerExecution = schedulerExecution;
			_jobProcessorFactory = jobProcessorFactory;
			_triggerDAService = triggerDAService;
		}

		public string ExecuteJob(JobVO jobInfo, JobContentType jobContentType,DateTime startDate)
		{
			// The retry count is set on jobInfo before it is captured in the job expression, so
			// every job carries 3 and any caller value is replaced.
			jobInfo.NumberOfRetries = DEFAULT_RETRIES;
			string backgroundJobId = null;
			// Both dates are compared as text to the second, so a creation time of 10:15:30.4 and
			// a start of 10:15:30.9 match and run now; any start not later than now is also
			// enqueued.
			if (jobInfo.CreationDate.ToString("MM/dd/yyyy HH:mm:ss") == startDate.ToString("MM/dd/yyyy HH:mm:ss") || startDate <= DateTime.Now)
			{
				backgroundJobId = _schedulerExecution.EnqueueJob<IBackgroundJobExecution>(obj => obj.ExecuteJob(default(object), jobInfo, jobContentType));
			}
			else
			{
				backgroundJobId = _schedulerExecution.ScheduleJob<IBackgroundJobExecution>(obj => obj.ExecuteJob(default(object), jobInfo, jobContentType), startDate);
			}

			// Data jobs are logged under IdJob and all other content types under GuidJob.
			if (jobContentType == JobContentType.Data)
			{
				_jobProcessorFactory.GetInstance(jobContentType).SetPrirenorJobLog(jobInfo.IdJob, backgroundJobId, startDate);
			}
			else
			{
				_jobProcessorFactory.GetInstance(jobContentType).SetPrirenorJobLog(jobInfo.GuidJob, backgroundJobId, startDate);
			}

			return backgroundJobId;
		}

		public string ExecuteTrigger(Trigger triggerInfo)
		{
			// Triggers are never delayed, and the new id is saved against the trigger's IdJob.
			var backgroundJobId = _schedulerExecution.EnqueueJob<IBackgroundTriggerExecution>(obj => obj.ExecuteTrigger(triggerInfo));
			_triggerDAService.SetBackgroundJob(backgroundJobId, triggerInfo.IdJob);
			return backgroundJobId;
		}
	}
}
