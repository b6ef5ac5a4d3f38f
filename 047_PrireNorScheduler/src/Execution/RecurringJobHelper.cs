using System;
using System.Linq.Expressions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using PrireNor.Scheduler.DA;

namespace PrireNor.Scheduler.Execution
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
	public class RecurringJobHelper : IRecurringJobHelper
	{
		private readonly IWrapperSchedulerExecution _schedulerExecution;

		public RecurringJobHelper(IWrapperSchedulerExecution schedulerExecution)
		{
			_schedulerExecution = schedulerExecution;
		}

		public void StartRecurringJob(JobVO jobInfo, string recurringJobId, string cronExpression)
		{
			// Any job type other than SystemObject is run as entity content.
			var jobContentType = jobInfo.JobType == JobType.System ? JobContentType.Metadata : JobContentType.Data;
			_schedulerExecution.SetRecurringJob<IBackgroundJobExecution>(obj => obj.ExecuteJob(default(object), jobInfo, jobContentType), recurringJobId, cronExpression);
		}

		public void StartRecurringTask(RecurringJobData data, string cronExpression, bool useSingleton = false)
		{
			//When the system uses docker containers to run, if more than one container is running,
			//it is possible that a job will execute twice because each container has an instance of hangfire
			//To avoid this, we create tasks with a single instance, using SetRecurringSingletonJob
			if (useSingleton)
			{
				_schedulerExecution.SetRecurringSingletonJob<IRecurrentJobProcessorExecution>(obj =>
					obj.ExecuteRecurrentJob(data.Id, data.Type, false), data.RecurrentJobId, cronExpression);
			}
			else {
				_schedulerExecution.SetRecurringJob<IRecurrentJobProcessorExecution>(obj => obj.ExecuteRecurrentJob(data.Id, data.Type, false), data.RecurrentJobId, cronExpression);
			}
			
			// Only these two task types keep the recurring id in the database; other types store
			// nothing here.
			switch (data.Type)
			{
				case MaintenanceTaskType.Replication:
					new Scheduler20DA().PersistBackgroundJobIdForReplication(data.Id, data.RecurrentJobId);
					break;
				case MaintenanceTaskType.StartCases:
					new Scheduler20DA().UpdateBackgroundIdForTimerStartEvent(data.Id, data.RecurrentJobId);
					break;
			}
		}
	}
}
