/*
 * Moves pending asynchronous workitems into the scheduler: rows come from SchedulerMigratorDA, one
 * DoAsynchExecutionsJob call is enqueued per row whose task still exists, and the returned job id
 * is written back to that workitem. The plain MigrateTasks reads every pending row in one pass;
 * the progress-reporting overload reads batches of 50 until a batch migrates nothing, reporting a
 * running count. Both begin, commit and roll back a transaction only when the data provider is not
 * already in one. On failure, scheduler jobs created so far go to OperationalRollback before the
 * exception is rethrown.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Injection.Attributes;
using PrireNor.Scheduler.Migrators.DA;
using Prirenor.UtilCommon;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;
using IWFBackgroundExecution = Prirenor.UtilCommon.Scheduler.Interfaces.IWFBackgroundExecution;
using AsynchWorkitemVO = Prirenor.UtilCommon.Scheduler.VOs.AsynchWorkitemVO;

namespace PrireNor.Scheduler.Migrators
{
    /// <summary>
    /// Migrates the background executions of Assynchronous Workitems from a given node
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class AsynchWorkitemMigrator : SchedulerMigratorBase
    {
        /// <summary>
        /// Shown as CurrentTask in each migration progress update; the rollback update uses its own
        /// task name.
        /// </summary>
        private const string TaskName = "Asynchronous Workitem migration";
        private readonly IWFBackgroundExecution _backgroundExecutionFacade;        

        public AsynchWorkitemMigrator(ISchedulerExecution schedulerExecution, IWFBackgroundExecution backgroundExecutionFacade, IDataServiceFactory dataServiceFactory) : base(schedulerExecution, dataServiceFactory)
        {
            _backgroundExecutionFacade = backgroundExecutionFacade;
        }

        /// <summary>
        /// Migrates the assynchronous workitems that are in pending state to the Scheduling Service
        /// </summary>
        public override void MigrateTasks()
        {
            // This overload takes its provider from the static CDataServiceFactory rather than the
            // injected factory, and does not dispose it.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            if (!dataProvider.InTransaction)
            {
                try
                {
                    dataProvider.BeginTransaction();

                    InternalMigrateTasks();

                    dataProvider.Commit();
                }
                catch (Exception ex)
                {
                    // Rolls back database changes; scheduler jobs already enqueued were passed to
                    // OperationalRollback inside InternalMigrateTasks before the exception got
                    // here.
                    dataProvider.Rollback(true);
                    throw ex;
                }
            }
            else
            {
                // We can't participate in a transaction and commit, it would be too draconian.
                // If we are currently on a transaction, let it commit or rollback, but do not commit it without knowing what is happening.
                // Only bad things can happen if we commit in the middle of a transaction maintained by an upper node.
                InternalMigrateTasks();
            }
        }

        /// <summary>
        /// Migrates the tasks asynchronously
        /// </summary>
        public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {
            // The provider from the injected factory is disposed when the method leaves, whether
            // migration succeeded or threw.
            using (var dataProvider = _dataServiceFactory.createDataProvider())
            {
                var migrationUpdate = new MigrationProgressUpdate
                {
                    CurrentTask = TaskName,
                    CurrentTaskDetails = "Retrieving Workitems",
                    ErrorEncountered = false
                };

                updateFunction(migrationUpdate);

                if (!dataProvider.InTransaction)
                {
                    try
                    {
                        dataProvider.BeginTransaction();

                        MigrateInBatches(updateFunction);

                        dataProvider.Commit();
                    }
                    catch (Exception)
                    {
                        dataProvider.Rollback(true);
                        throw;
                    }
                }
                else
                {
                    // Inside a caller's transaction the batches run with no commit or rollback
                    // here, as in the plain overload.
                    MigrateInBatches(updateFunction);
                }
            }
        }

        private void MigrateInBatches(Action<MigrationProgressUpdate> updateFunction)
        {
            // Makes the same RecoverAsyncExecutions call as both LocalRollback overloads before
            // the first batch is read.
            SchedulerMigratorDA.RecoverAsyncExecutions();

            MigrationProgressUpdate migrationUpdate;
            var migratedWorkitems = 0;
            const int BatchSize = 50;
            // Starts at 1 only to enter the loop; afterwards it holds the count migrated by the
            // last batch, and zero ends the loop. A batch whose rows all point to missing tasks
            // also yields zero.
            var rowsRetrieved = 1;
            // Collects job ids from completed batches; a failing batch rolls back its own ids
            // inside InternalMigrateTasks and never adds them, so each id is rolled back once.
            var batchExecutionsCreated = new List<string>();
            while (rowsRetrieved > 0)
            {
                try
                {
                    rowsRetrieved = InternalMigrateTasks(BatchSize, batchExecutionsCreated);
                    // Running total: batches of 50, 50 and 12 report 50, 100 and 112 before an
                    // empty batch stops the loop.
                    migratedWorkitems += rowsRetrieved;
                    migrationUpdate = new MigrationProgressUpdate
                    {
                        CurrentTask = TaskName,
                        CurrentTaskDetails = string.Format("Migrated {0} Workitems", migratedWorkitems),
                        ErrorEncountered = false
                    };
                    updateFunction(migrationUpdate);
                }
                catch (Exception ex)
                {
                    migrationUpdate = new MigrationProgressUpdate
                    {
                        CurrentTask = TaskName,
                        ErrorEncountered = true,
                        ErrorMessage = ex.Message
                    };
                    updateFunction(migrationUpdate);
                    // Removes jobs from earlier successful batches, then rethrows so MigrateTasks
                    // can roll back the transaction if it owns one.
                    if (batchExecutionsCreated.Count > 0) OperationalRollback(batchExecutionsCreated);
                    throw;
                }
            }

            migrationUpdate = new MigrationProgressUpdate
            {
                CurrentTask = TaskName,
                CurrentTaskDetails = "Commiting changes...",
                ErrorEncountered = false
            };
            updateFunction(migrationUpdate);
        }

        /// <summary>
        /// Returns the amount of tasks to migrate plus an offset related to the execution results
        /// </summary>
        /// <returns></returns>
        public override int EstimateAmountOfSubTasksForMigration()
        {
            // Compute the batches to execute, estimate code executed per batch, additional tasks:
            //    - Executions recovery
            //    - Commit changes
            const int batchSizeAssumption = 50;
            var pendingWorkitems = SchedulerMigratorDA.GetAmountOfPendingWorkitems();
            const int additionalTasks = 2;
            // Integer division drops a partial batch: 130 pending gives 130 / 50 = 2, plus 2, so 4
            // sub-tasks; zero pending still gives 2.
            return (pendingWorkitems / batchSizeAssumption) + additionalTasks; 
        }

        public override void LocalRollback()
        {
            // Undoes migration on the data side only, through the same call made before batching.
            SchedulerMigratorDA.RecoverAsyncExecutions();
        }

        public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
            var migrationUpdate = new MigrationProgressUpdate()
            {
                CurrentTask = "Asynchronous Workitems recovery",
                CurrentTaskDetails = string.Empty,
                ErrorEncountered = false
            };
            updateFunction(migrationUpdate);
            SchedulerMigratorDA.RecoverAsyncExecutions();
        }

        public override int EstimateAmountOfSubTasksForRollback()
        {
            // Matches the single recovery call both rollback overloads make.
            return 1;
        }
        
        /// <summary>
        /// Migrates assynchronous executions of workitems in pending state
        /// </summary>
        private int InternalMigrateTasks(int? batchSize = null, List<string> batchExecutionsCreated = null)
        {
            // Counts only rows whose task was found, so the result can be smaller than the rows
            // read.
            int tasksToMigrate = 0;
            // Keep a list of executions created so they can be deleted if an error ever occurs
            var executionsCreated = new List<string>();
            try
            {
                // A null batchSize reads every pending workitem at once; otherwise the batch size
                // is passed to the data-access call.
                var table = batchSize == null ? SchedulerMigratorDA.GetAsyncWorkitems() : SchedulerMigratorDA.GetAsyncWorkitems(batchSize.Value);
                foreach (System.Data.DataRow row in table.Rows)
                {
                    int idTask = Convert.ToInt32(row["idTask"]);
                    var task = Prirenor.DataServices.DataContext.Processes.GetTask(idTask);
                    // Rows whose task is not found are skipped: no job is enqueued and no job id
                    // is written for them.
                    if (task != null)
                    {

                        // Nullable columns get defaults: no case gives IdCase null, no workitem
                        // gives IdWorkItem -1, and a missing timeout, retry count or retry
                        // interval gives 0. Timeout and TimeoutSeconds both come from
                        // tskAsynchTimeout.
                        var asyncWorkitemVO = new AsynchWorkitemVO()
                        {
                            IdAsynchWorkItem = Convert.ToInt64(row["idAsynchWorkitem"]),
                            CreationDate = Convert.ToDateTime(row["awCreationDate"]),
                            IdCase = UtilCommons.IsNull(row["idCase"]) ? (int?)null : Convert.ToInt32(row["idCase"]),
                            IdWorkItem = UtilCommons.IsNull(row["idWorkitem"]) ? -1 : Convert.ToInt64(row["idWorkitem"]),
                            IdTask = idTask,
                            State = Convert.ToInt32(row["awState"]),
                            Timeout = UtilCommons.NullToInt(row["tskAsynchTimeout"], 0),
                            NumberOfRetries = UtilCommons.NullToInt(row["tskNumberOfRetries"], 0),
                            RetryInterval = UtilCommons.NullToInt(row["tskRetryInterval"], 0),
                            TimeoutSeconds = UtilCommons.NullToInt(row["tskAsynchTimeout"], 0),
                            Priority = Convert.ToInt32(row["tskPriority"])
                        };

                        var backgroundJobId = _schedulerExecution.EnqueueJob<IWFBackgroundExecution>
                            (x => x.DoAsynchExecutionsJob(null, asyncWorkitemVO));
                        // The id is recorded right after enqueuing and before the database write,
                        // so a failing write still gets this job rolled back.
                        executionsCreated.Add(backgroundJobId);

                        // Links the workitem row to its scheduler job id.
                        SchedulerMigratorDA.SetBackgroundJobIdToAsynchWI(asyncWorkitemVO.IdAsynchWorkItem, backgroundJobId);

                        tasksToMigrate++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rolls back only the jobs created in this call; earlier batches are covered by
                // the caller's list.
                if (executionsCreated.Count > 0) OperationalRollback(executionsCreated);
                throw;
            }

            // Reached only on success; the plain MigrateTasks passes no list, so nothing is
            // collected.
            batchExecutionsCreated?.AddRange(executionsCreated);
            return tasksToMigrate;
        }
    }
}
