/*
 * Shared base for scheduler migrators. It holds the scheduler wrapper and the data factory for
 * subclasses and offers helpers to withdraw enqueued jobs and to send progress or error updates.
 * It also declares the migrate, rollback and estimate members that SchedulerMigrationService calls
 * on each migrator, with each work member in a plain form and a progress-reporting form.
 */
using Prirenor.DA;
using Prirenor.Interfaces.Scheduler;
using PrireNor.Scheduler.Execution;
using System.Collections.Generic;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.Migrators
{
	public abstract class SchedulerMigratorBase : ISchedulerMigrator
	{
		protected readonly ISchedulerExecution _schedulerExecution;
		protected readonly IDataServiceFactory _dataServiceFactory;

		public SchedulerMigratorBase(ISchedulerExecution schedulerExecution, IDataServiceFactory dataServiceFactory)
		{
			_schedulerExecution = schedulerExecution;
			_dataServiceFactory = dataServiceFactory;
		}

		/// <summary>
		/// Removes each listed job id from the scheduler; TriggerMigrator uses it to withdraw jobs
		/// it enqueued before a failure.
		/// </summary>
		protected void OperationalRollback(List<string> jobIdList)
		{
			foreach (var id in jobIdList)
			{
				_schedulerExecution.RemoveJob(id);
			}
		}
		protected void UpdateMigrationStatus(string taskName, string taskDetails, System.Action<MigrationProgressUpdate> updateFunction)
		{
			var update = new MigrationProgressUpdate() { CurrentTask = taskName, CurrentTaskDetails = taskDetails };
			updateFunction.Invoke(update);
		}
		/// <summary>
		/// Same as UpdateMigrationStatus, but fills ErrorMessage and sets ErrorEncountered instead
		/// of setting task details.
		/// </summary>
		protected void UpdateMigrationErrorStatus(string taskName, string errorMessage, System.Action<MigrationProgressUpdate> updateFunction)
		{
			var update = new MigrationProgressUpdate() { CurrentTask = taskName, ErrorMessage = errorMessage, ErrorEncountered = true };
			updateFunction.Invoke(update);
		}
		public abstract void MigrateTasks();
		public abstract void MigrateTasks(System.Action<MigrationProgressUpdate> updateFunction);
		public abstract int EstimateAmountOfSubTasksForMigration();

		public abstract void LocalRollback();
		public abstract void LocalRollback(System.Action<MigrationProgressUpdate> updateFunction);
		public abstract int EstimateAmountOfSubTasksForRollback();
	}
}
