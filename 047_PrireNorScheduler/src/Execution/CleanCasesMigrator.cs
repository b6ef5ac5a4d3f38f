/*
 * Runs the case-data cleaning job as a maintenance migrator. The constructor asks the job factory
 * once for the WFEAsyncClose job, and both MigrateTasks overloads execute it over an
 * AllValidRange. The callback overload first reports a "Case data maintenance" update and then
 * passes the callback on to the job, so the job reports its own progress. Neither rollback method
 * does anything, and zero rollback sub-tasks are estimated.
 */
#region Imports

using System;
using PrireNor.Defs;
using PrireNor.Log;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.Scheduler.Migrators;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Interfaces.Jobs;
using Prirenor.Metadata;
using PrireNor.Authentication;
using Prirenor.DA;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;
#endregion Imports
namespace PrireNor.Scheduler.Execution
{
		[DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class CleanCasesMigrator : SchedulerMigratorBase
    {
        #region Fields
        private readonly IAsynchExecutionJobs _wfeJob;
        #endregion Fields
        #region Constructors
        public CleanCasesMigrator(ISchedulerExecution schedulerExecution, IAsynchExecutionJobFactory scheduler10Factory, IDataServiceFactory dataServiceFactory): base(schedulerExecution, dataServiceFactory)
        {
           // The job instance is fetched once and reused by every method of this migrator.
           _wfeJob = scheduler10Factory.GetInstance(EAsynchJobType.WFEAsyncClose);
        }
        #endregion Constructors
        #region Methods
        public override void MigrateTasks()
        {
            var allValidRange = new AllValidRange();
            // Passing null as the callback runs the job with no progress reporting.
            _wfeJob.Execute(allValidRange, null);
        }

        public override void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {
					MigrationProgressUpdate update = new MigrationProgressUpdate { CurrentTask = "Case data maintenance", CurrentTaskDetails = "Cleaning case data tables..."};
					updateFunction(update);

					var allValidRange = new AllValidRange();
					// The same callback is handed to the job, so any further updates come from the
					// job, not from this class.
					_wfeJob.Execute(allValidRange, updateFunction);
        }

        public override int EstimateAmountOfSubTasksForMigration()
        {
            // The job's own amount of work plus 23; a job reporting 100 units gives an estimate of
            // 123.
            return _wfeJob.GetAmountOfWorkToDo() + 23;
        }

        public override void LocalRollback()
        {
        }

        public override void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
        }

        public override int EstimateAmountOfSubTasksForRollback()
        {
            // Zero matches the two rollback methods, which perform no work.
            return 0;
        }

        #endregion Methods
    }
}
