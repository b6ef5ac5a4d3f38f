/*
 * Migrates pending process triggers: it reads them through SchedulerMigratorDA, enqueues one
 * scheduler job per trigger that calls ExecuteTrigger, and writes the returned job id back to the
 * trigger row. Both MigrateTasks forms open their own transaction unless their provider is already
 * in one, in which case the commit is left to the caller. The progress form works in batches of
 * 200 and keeps every enqueued job id, so that a failure withdraws all of those jobs from the
 * scheduler as well as rolling back the database. Rollback clears the stored job ids through
 * SchedulerMigratorDA.
 */
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Interfaces.Scheduler.Triggers;
using PrireNor.Scheduler.Migrators.DA;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.Migrators
{
	[DefaultLifetimeScope(LifetimeScopeType.Transient)]
	internal class TriggerMigrator : SchedulerMigratorBase
	{
		private readonly IBackgroundTriggerExecution _backgroundTriggerExecution;
		private const string TaskName = "Process Trigger migration";

		public TriggerMigrator(ISchedulerExecution schedulerExecution, IBackgroundTriggerExecution backgroundTriggerExecution, IDataServiceFactory dataServiceFactory)
			: base(schedulerExecution, dataServiceFactory)
		{
			_backgroundTriggerExecution = backgroundTriggerExecution;
		}
		/// <summary>
		/// Passes no batch size, so InternalMigrateTasks hands null to GetPendingTriggers. It also
		/// passes no job list, so on failure only the jobs of that single call are withdrawn.
		/// </summary>
		public override void MigrateTasks()
		{
			using (var transaction = this._dataServiceFactory.createDataProvider())
			{
				if (!transaction.InTransaction)
				{
					try
					{
						transaction.BeginTransaction();
						InternalMigrateTasks();
						transaction.Commit();
						return;
					}
					catch (Exception)
					{
						transaction.Rollback(true);
						throw;
					}
				}
				else
					InternalMigrateTasks();
			}
		}

		public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
		{
			using (var transaction = this._dataServiceFactory.createDataProvider())
			{
				MigrationProgressUpdate update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = "Retrieving pending Process Triggers", ErrorEncountered = false };
				updateFunction.Invoke(update);
				var migratedJobs = new List<string>();
				int totalMigrated = 0;
				// Starts at 1 only so that the loop body runs at least once.
				int currentMigrated = 1;
				try
				{
					if (!transaction.InTransaction)
					{
						try
						{
							transaction.BeginTransaction();
							// Stops after a batch migrates nothing, which depends on
							// GetPendingTriggers leaving out rows that SetBackgroundJobIdToTrigger
							// has already given a job id. With 450 pending triggers the batches
							// return 200, 200, 50 and 0, so the loop runs four times and reports
							// 450.
							while (currentMigrated > 0)
							{
								currentMigrated = InternalMigrateTasks(batchSize: 200, migratedJobs: migratedJobs);
								totalMigrated += currentMigrated;
								update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = string.Format("Processed {0} processTriggers", totalMigrated), ErrorEncountered = false };
								updateFunction.Invoke(update);
							}
							update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = "Commiting", ErrorEncountered = false };
							updateFunction.Invoke(update);
							transaction.Commit();
							return;
						}
						catch (Exception)
						{
							// Database changes are undone here, and the rethrow reaches the outer
							// catch, which withdraws the enqueued jobs.
							transaction.Rollback(true);
							throw;
						}
					}
					else
					{
						while (currentMigrated > 0)
						{
							currentMigrated = InternalMigrateTasks(batchSize: 200, migratedJobs: migratedJobs);
							totalMigrated += currentMigrated;
							update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = string.Format("Processed {0} processTriggers", totalMigrated), ErrorEncountered = false };
							updateFunction.Invoke(update);
						}
						update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = "Commiting", ErrorEncountered = false };
						updateFunction.Invoke(update);
						// The transaction was already open when the method started, so commit is
						// left to the caller.
					}
				}
				catch (Exception ex)
				{
					update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = "Process Trigger migration failed:\t" + ex.Message, ErrorEncountered = true };
					updateFunction.Invoke(update);
					// migratedJobs holds only completed batches, because the failing batch has
					// already withdrawn its own jobs in InternalMigrateTasks.
					if (migratedJobs.Count > 0)
						OperationalRollback(migratedJobs);
					throw;
				}
			}
		}

		public override int EstimateAmountOfSubTasksForMigration()
		{
			// Uses integer division plus 2: 450 pending gives 450/200 = 2, plus 2 = 4.
			return (SchedulerMigratorDA.GetAmountOfPendingTriggers() / 200) + 2;
		}

		public override void LocalRollback()
		{
			// Only the stored ids are cleared through the data-access call; no jobs are removed
			// from the scheduler here.
			SchedulerMigratorDA.CleanBackgroundJobId("BADATATRIGGERJOB");
		}

		public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
		{
			var update = new MigrationProgressUpdate() { CurrentTask = TaskName, CurrentTaskDetails = "Recovering Process Trigger jobs", ErrorEncountered = false };
			updateFunction.Invoke(update);
			SchedulerMigratorDA.CleanBackgroundJobId("BADATATRIGGERJOB");
		}

		public override int EstimateAmountOfSubTasksForRollback()
		{
			// LocalRollback sends one progress update, so one sub-task is counted.
			return 1;
		}

		/// <summary>
		/// Returns the number of triggers handled in this call. migratedJobs receives this call's
		/// job ids only after every row has succeeded, so a failing call never adds ids that it
		/// withdraws itself.
		/// </summary>
		private int InternalMigrateTasks(int? batchSize = null, List<string> migratedJobs = null)
		{
			int currentAmountOfTasksMigrated = 0;
			var enqueuedJobs = new List<string>();
			try
			{
				var pendingJobs = SchedulerMigratorDA.GetPendingTriggers(batchSize);
				foreach (DataRow pendingJob in pendingJobs.Rows)
				{
					// The nullable columns guidDataTrigger and data become null on DBNull, Readed
					// is always false and Priority is always 1. A row with a bad idJob or
					// guidEntity throws here and takes the catch path.
					Trigger triggerInfo = new Trigger()
					{
						IdJob = Convert.ToInt32(pendingJob["idJob"]),
						EntityGuid = Guid.Parse(pendingJob["guidEntity"].ToString()),
						EntitySurrogateKey = Convert.ToInt32(pendingJob["entitySurrogateKey"]),
						EventType = Convert.ToInt32(pendingJob["eventType"]),
						DataTriggerGUID = pendingJob["guidDataTrigger"] == DBNull.Value ? (Guid?)null : Guid.Parse(pendingJob["guidDataTrigger"].ToString()),
						Readed = false,
						TriggerType = Convert.ToInt32(pendingJob["triggerType"]),
						Data = pendingJob["data"] != DBNull.Value ? pendingJob["data"].ToString() : null,
						Priority = 1
					};
					// The job is enqueued before its id is written to the row. If that write
					// fails, the job is withdrawn in the catch along with the rest of this call's
					// jobs.
					var backgroundJobId = this._schedulerExecution.EnqueueJob(() => _backgroundTriggerExecution.ExecuteTrigger(triggerInfo));
					triggerInfo.BackgroundJobId = backgroundJobId;
					enqueuedJobs.Add(backgroundJobId);
					SchedulerMigratorDA.SetBackgroundJobIdToTrigger(triggerInfo.IdJob, backgroundJobId);
					currentAmountOfTasksMigrated++;
				}
				migratedJobs?.AddRange(enqueuedJobs);
			}
			catch (Exception)
			{
				// Only jobs from this call are withdrawn. Jobs of earlier batches are withdrawn
				// by the batch loop in MigrateTasks.
				if (enqueuedJobs.Count > 0)
					OperationalRollback(enqueuedJobs);
				throw;
			}
			return currentAmountOfTasksMigrated;
		}
	}
}
