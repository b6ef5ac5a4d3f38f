/*
 * Moves the scheduler between version 1 and version 2 by running every migrator the factory
 * returns. Migrate runs each migrator's MigrateTasks and Rollback runs each one's LocalRollback,
 * all inside one database transaction, and only then is the SchedulerVersion setting written. Each
 * direction has a plain form that throws on failure and a form that reports progress through a
 * callback and swallows errors after logging them. The Estimate methods give totals in advance:
 * one task per migrator and the summed sub-task counts. The plain forms take their provider from
 * the static CDataServiceFactory, while the other methods use the injected factory.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata.Configuration;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.Scheduler.Execution;
using LanguageExt;
using System;
using System.Linq;

namespace PrireNor.Scheduler.Migrators
{
	[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
	public class SchedulerMigrationService : ISchedulerMigrationService
	{
		private readonly IScheduledTaskMigratorFactory _taskMigratorFactory;
		private readonly IPrirenorInfoManager _prirenorInfoManager;
		private readonly IDataServiceFactory _dataServiceFactory;
		private readonly IEventLogService _eventLogService;

		public SchedulerMigrationService(IScheduledTaskMigratorFactory taskMigratorFactory, IPrirenorInfoManager prirenorInfoManager, IDataServiceFactory dataServiceFactory, IEventLogService eventLogService)
		{
			_taskMigratorFactory = taskMigratorFactory;
			_prirenorInfoManager = prirenorInfoManager;
			_dataServiceFactory = dataServiceFactory;
			_eventLogService = eventLogService;
		}

		/// <summary>
		/// Every migrator runs before the version is written, so a failure in any of them leaves
		/// SchedulerVersion unchanged and the open transaction rolled back. The thrown exception
		/// keeps only the original message text.
		/// </summary>
		public void Migrate()
		{
			var transaction = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			try
			{
				transaction.BeginTransaction();
				// Allows each command up to 3600 seconds, or one hour.
				transaction.CommandTimeout = 3600;
				var migrators = _taskMigratorFactory.GetAllInstances();
				foreach (var migrator in migrators)
				{
					migrator.Value.MigrateTasks();
				}
				_prirenorInfoManager.UpdateValue(PrirenorInfoKeys.SchedulerVersion, "2");
				if (transaction.InTransaction)
					transaction.Commit();
			}
			catch (Exception ex)
			{
				if (transaction.InTransaction) transaction.Rollback(true);
				throw new Exception("Incomplete migration process.\nDetails: " + ex.Message);
			}
		}
		/// <summary>
		/// Unlike Migrate(), errors are not rethrown. After the event log entry and the rollback,
		/// the caller learns of a failure only through an update with ErrorEncountered set.
		/// </summary>
		public void Migrate(Action<MigrationProgressUpdate> updateFunction)
		{
			using (var transaction = _dataServiceFactory.createDataProvider())
			{
				try
				{
					transaction.BeginTransaction();
					transaction.CommandTimeout = 3600;
					var migrators = _taskMigratorFactory.GetAllInstances();
					foreach (var migrator in migrators)
					{
						migrator.Value.MigrateTasks(updateFunction);
						// One TaskCompleted update per migrator matches AmountOfTasksToPerform
						// from EstimateMigrationWork, and a one-second pause follows each
						// migrator.
						updateFunction.Invoke(new MigrationProgressUpdate() { TaskCompleted = true });
						System.Threading.Thread.Sleep(1000);
					}
					_prirenorInfoManager.UpdateValue(PrirenorInfoKeys.SchedulerVersion, "2");
					if (transaction.InTransaction)
						transaction.Commit();
				}
				catch (System.Threading.ThreadAbortException)
				{
					// A thread abort returns without an error update, a log entry or an explicit
					// rollback; the using block still disposes the provider.
					return;
				}
				catch (Exception ex)
				{
					_eventLogService.WriteErrorInEventLog(string.Format("Scheduler migration error. {0}:{1}\n{2}", ex.GetType(), ex.Message, ex.StackTrace));
					updateFunction.Invoke(new MigrationProgressUpdate() { ErrorMessage = "Scheduler migration error. " + ex.Message, ErrorEncountered = true });
					if (transaction.InTransaction) transaction.Rollback(true);
				}
			}
		}

		public MigrationWorkEstimate EstimateMigrationWork()
		{
			using (var transaction = _dataServiceFactory.createDataProvider())
			{
				try
				{
					// No transaction is begun here, and the provider only gets its timeout.
					// Sub-task counts are summed across migrators: estimates of 4 and 1 give
					// AmountOfSubTasksTotal 5 and AmountOfTasksToPerform 2.
					transaction.CommandTimeout = 3600;
					var migrators = _taskMigratorFactory.GetAllInstances();
					var totalSubTasks = migrators.Map(m => m.Value.EstimateAmountOfSubTasksForMigration()).Sum();
					return new MigrationWorkEstimate() { AmountOfSubTasksTotal = totalSubTasks, AmountOfTasksToPerform = migrators.Count };
				}
				catch (Exception ex)
				{
					_eventLogService.WriteErrorInEventLog("Unable to estimate migration work. Encountered error\t" + ex.Message + "\n" + ex.StackTrace);
					throw new Exception("Unable to estimate migration work.\nDetails: " + ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Mirrors Migrate(): each migrator's LocalRollback runs in the same transaction, and
		/// SchedulerVersion goes back to "1" only after all of them succeed.
		/// </summary>
		public void Rollback()
		{
			var transaction = CDataServiceFactory.getDatabaseFactory().createDataProvider();
			try
			{
				transaction.BeginTransaction();
				transaction.CommandTimeout = 3600;
				var migrators = _taskMigratorFactory.GetAllInstances();
				foreach (var migrator in migrators)
				{
					migrator.Value.LocalRollback();
				}
				_prirenorInfoManager.UpdateValue(PrirenorInfoKeys.SchedulerVersion, "1");
				if (transaction.InTransaction)
					transaction.Commit();
			}
			catch (Exception ex)
			{
				if (transaction.InTransaction) transaction.Rollback(true);
				throw new Exception("Incomplete migration process.\nDetails: " + ex.Message);
			}
		}

		/// <summary>
		/// Reports progress like Migrate(updateFunction) and also swallows errors after logging and
		/// rolling back, but it has no separate thread-abort case.
		/// </summary>
		public void Rollback(Action<MigrationProgressUpdate> updateFunction)
		{
			using (var transaction = _dataServiceFactory.createDataProvider())
			{
				try
				{
					transaction.BeginTransaction();
					transaction.CommandTimeout = 3600;
					var migrators = _taskMigratorFactory.GetAllInstances();
					foreach (var migrator in migrators)
					{
						migrator.Value.LocalRollback(updateFunction);
						updateFunction.Invoke(new MigrationProgressUpdate() { TaskCompleted = true });
						System.Threading.Thread.Sleep(1000);
					}
					_prirenorInfoManager.UpdateValue(PrirenorInfoKeys.SchedulerVersion, "1");
					if (transaction.InTransaction)
						transaction.Commit();
				}
				catch (Exception ex)
				{
					_eventLogService.WriteErrorInEventLog(string.Format("Scheduler migration error. {0}:{1}\n{2}", ex.GetType(), ex.Message, ex.StackTrace));
					updateFunction.Invoke(new MigrationProgressUpdate() { ErrorMessage = "Scheduler migration error. " + ex.Message, ErrorEncountered = true });
					if (transaction.InTransaction) transaction.Rollback(true);
				}
			}
		}

		public MigrationWorkEstimate EstimateRollbackWork()
		{
			using (var transaction = _dataServiceFactory.createDataProvider())
			{
				try
				{
					transaction.CommandTimeout = 3600;
					var migrators = _taskMigratorFactory.GetAllInstances();
					var totalSubTasks = migrators.Map(m => m.Value.EstimateAmountOfSubTasksForRollback()).Sum();
					return new MigrationWorkEstimate() { AmountOfSubTasksTotal = totalSubTasks, AmountOfTasksToPerform = migrators.Count };
				}
				catch (Exception ex)
				{
					// Nothing is logged here, and only the message text of the original exception
					// is kept.
					throw new Exception("Unable to estimate rollback work.\nDetails: " + ex.Message);
				}
			}
		}
	}
}
