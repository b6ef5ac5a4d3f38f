/*
 * Moves pending ECM jobs into the background scheduler. Each job that the data facade's
 * GetPendingJobs returns is enqueued as a call to the processor's RunJob, with true as the second
 * argument. The overload that reports progress sends one update before the loop and another after
 * every 20 enqueued jobs. On a failure it sends an error update and then rethrows. The migration
 * estimate counts those 20-job batches, and rollback only sends one progress message.
 */
using Prirenor.BusinessEntities.ECM;
using Prirenor.DataServices.Jobs;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Scheduler;
using PrireNor.Scheduler.Execution;
using PrireNor.Scheduler.Migrators;
using System;
using System.Linq.Expressions;
using HangFireJobId = System.String;
using ISchedulerExecution = Prirenor.Scheduler.Framework.Hangfire.IWrapperSchedulerExecution;

namespace PrireNor.Scheduler.ECM
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.InstancePerDependency)]
    internal class AsynchECMMigrator : ISchedulerMigrator
    {
        private readonly ISchedulerExecution _schedulerExecution;
        private readonly Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor _processor;
        /// <summary>
        /// The facade comes from a custom data context when the instance is constructed, not on
        /// each call.
        /// </summary>
        private readonly AsyncECMJobDataFacade asyncJobsFacade = Prirenor.DataServices.DataContext.GetCustomDataContext().AsyncECMJobDataFacade;
        private const int BatchSize = 200;

        public AsynchECMMigrator(ISchedulerExecution schedulerExecution, Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor processor)
        {
            _schedulerExecution = schedulerExecution;
            _processor = processor;
        }

        void ISchedulerMigrator.MigrateTasks()
        {
            foreach (var job in asyncJobsFacade.GetPendingJobs())
            {
                _schedulerExecution.EnqueueJob(() => _processor.RunJob(job, true));
            }
        }

        public void MigrateTasks(Action<MigrationProgressUpdate> updateFunction)
        {
            var currentUpdate = new MigrationProgressUpdate()
            {
                CurrentTask = "ECM Synchronization",
                CurrentTaskDetails = "Retrieving jobs",
                ErrorEncountered = false
            };

            updateFunction.Invoke(currentUpdate);

            var count = 0;

            foreach (var job in asyncJobsFacade.GetPendingJobs())
            {
                try
                {
                    _schedulerExecution.EnqueueJob(() => _processor.RunJob(job, true));
                    count++;

                    // Reports after jobs 20, 40, 60 and so on. No update follows the loop, so a
                    // final partial batch such as jobs 61 to 65 gets no report of its own.
                    if (count%20 == 0)
                    {
                        currentUpdate = new MigrationProgressUpdate()
                        {
                            CurrentTask = "ECM Synchronization",
                            CurrentTaskDetails = $"Migrated {count} ECM jobs",
                            ErrorEncountered = false
                        };

                        updateFunction.Invoke(currentUpdate);
                    }
                }
                catch (Exception e)
                {
                    // The error update carries only the message, with no CurrentTask or details.
                    // The rethrow stops the loop, so jobs enqueued before the failure stay
                    // enqueued and later jobs are not attempted.
                    currentUpdate = new MigrationProgressUpdate
                    {
                        ErrorEncountered = true,
                        ErrorMessage = e.Message
                    };

                    updateFunction.Invoke(currentUpdate);
                    throw;
                }
            }
        }

        public int EstimateAmountOfSubTasksForMigration()
        {
            //It's OK to get all jobs so we don't have a weird estimate. This task is check-in-only & rollback-proof
            var jobs = asyncJobsFacade.GetPendingJobs();
            // Uses integer division. For example, 45 pending jobs gives 45/20 + 1 = 3, matching
            // the initial update plus the two batch updates; zero jobs gives 1.
            return (jobs.Count/20)+1;
        }

        public void LocalRollback()
        {
            //Not applicable as jobs should be running already at this point
        }

        /// <summary>
        /// Sends one update with the same text as the first migration update; nothing is undone.
        /// </summary>
        public void LocalRollback(Action<MigrationProgressUpdate> updateFunction)
        {
            //Not applicable as jobs should be running already at this point
            var currentUpdate = new MigrationProgressUpdate()
            {
                CurrentTask = "ECM Synchronization",
                CurrentTaskDetails = "Retrieving jobs",
                ErrorEncountered = false
            };

            updateFunction.Invoke(currentUpdate);
        }

        public int EstimateAmountOfSubTasksForRollback()
        {
            //Not applicable as job should be running already at this point
            //Jobs are complete only once the ECM cases are uploaded, so it's a 1 step task
            return 1;
        }
    }
}
