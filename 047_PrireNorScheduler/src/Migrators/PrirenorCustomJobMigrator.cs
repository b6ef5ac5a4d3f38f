/*
 * Migrates custom jobs by handing the work to IBackgroundJobManager.RegisterCustomJobs, either in
 * one call or in batches of 200 with a callback that reports progress. It begins no data
 * transaction of its own. Rollback clears stored background job ids of the CUSTOMJOBDATA kind
 * through SchedulerMigratorDA.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler;
using PrireNor.Scheduler.ManagementFacades;
using Prirenor.Interfaces.Jobs;
using Prirenor.DA;
using Prirenor.Interfaces.Scheduler.Management;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.Migrators
{
    /// <summary>
    /// Migrate the custom jobs
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    class PrirenorCustomJobMigrator : SchedulerMigratorBase
    {
        private readonly IBackgroundJobManager _backgroundJobManager;
        const string TaskName = "Custom Job migration";
        /// <summary>
        /// Also the divisor in EstimateAmountOfSubTasksForMigration, keeping the estimate in step
        /// with the batch size used.
        /// </summary>
        const int BatchSize = 200;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrirenorCustomJobMigrator"/> class.
        /// </summary>
        /// <param name="schedulerExecution">The scheduler execution.</param>
        /// <param name="backgroundJobManager">The background job manager.</param>
        /// <param name="dataServiceFactory">The data service factory.</param>
        public PrirenorCustomJobMigrator(ISchedulerExecution schedulerExecution, IBackgroundJobManager backgroundJobManager, IDataServiceFactory dataServiceFactory) 
            : base(schedulerExecution, dataServiceFactory)
        {
            _backgroundJobManager = backgroundJobManager;
        }

        /// <summary>
        /// Migrates the tasks.
        /// </summary>
        public override void MigrateTasks()
        {
            _backgroundJobManager.RegisterCustomJobs();
        }

        /// <summary>
        /// Migrates the tasks.
        /// </summary>
        /// <param name="updateFunction">The update function.</param>
        public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {

            // Handed to RegisterCustomJobs; any count passed to it becomes a "Migrated N Custom
            // Jobs" progress update.
            Action<int> jobsMigrated = (i) => UpdateMigrationStatus(TaskName, string.Format("Migrated {0} Custom Jobs", i), updateFunction);

            try
            {
                var migrationUpdate = new MigrationProgressUpdate
                {
                    CurrentTask = TaskName,
                    CurrentTaskDetails = "Retrieving jobs",
                    ErrorEncountered = false
                };

                updateFunction(migrationUpdate);

                _backgroundJobManager.RegisterCustomJobs(BatchSize, jobsMigrated);
            }
            catch (Exception ex)
            {
                // Reports the failure with the exception message through the base helper, then
                // rethrows with the original stack.
                UpdateMigrationErrorStatus(TaskName, "Incomplete Custom Job Migration.\t" + ex.Message, updateFunction);
                throw;
            }
        }

        public override int EstimateAmountOfSubTasksForMigration()
        {
            // Integer division: 450 pending gives 450 / 200 = 2, plus 1, so 3; fewer than 200
            // pending gives 1.
            return (_backgroundJobManager.GetAmountOfPendingCustomJobs() / BatchSize) + 1; 
        }

        public override void LocalRollback()
        {
            // A data-side call only; no OperationalRollback is made here.
            Migrators.DA.SchedulerMigratorDA.CleanBackgroundJobId("CUSTOMJOBDATA");
        }

        public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
            UpdateMigrationStatus(TaskName, "Restoring Custom Jobs...", updateFunction);
            Migrators.DA.SchedulerMigratorDA.CleanBackgroundJobId("CUSTOMJOBDATA");
        }
        
        public override int EstimateAmountOfSubTasksForRollback()
        {
            // One sub-task for the single clean-up call.
            return 1;
        }
    }
}
