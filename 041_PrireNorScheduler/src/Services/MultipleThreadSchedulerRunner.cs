/*
 * Receives each tick's task list and returns at once, doing the work on background tasks. Runners
 * that need exclusive access run one after another on a single task. Each of the other runners
 * then gets a task of its own, carrying the caller's culture. Every runner object doubles as its
 * own monitor lock, which keeps the same runner from running twice at once.
 */
using Prirenor.Injection;
using Prirenor.Metadata.Diagnostics;
using Prirenor.Metadata.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prirenor.Diagnostics.Collector;
using Prirenor.Metadata.Diagnostics.Query;

namespace PrireNor.Scheduler.Services
{
    public class MultipleThreadSchedulerRunner : ISchedulerRunner
    {
        void ISchedulerRunner.RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks)
        {
            // Captured on the caller's thread, where RunEvent has pinned the culture, so each
            // worker task can copy it.
            var currentCulture = Thread.CurrentThread.CurrentCulture;
            var currentUICulture = Thread.CurrentThread.CurrentUICulture;

            Task.Factory.StartNew(() =>
            {
                // Both queries are lazy and filter the same sequence, so together they cover every
                // task exactly once.
                IEnumerable<ISchedulableJobRunner> exclusiveAccessTasks = schedulerTasks.Where(s => s.MustHaveExclusiveAccess);
                IEnumerable<ISchedulableJobRunner> asyncAccessTasks = schedulerTasks.Where(s => !s.MustHaveExclusiveAccess);
                // Tasks running in sync mode
                foreach (var task in exclusiveAccessTasks)
                {
                    ProcessJobs(task);
                }

                // These start only after every exclusive task has finished, and they are not
                // awaited.
                foreach (var task in asyncAccessTasks)
                {
                    Task.Factory.StartNew(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = currentCulture;
                        Thread.CurrentThread.CurrentUICulture = currentUICulture;
                        ProcessJobs(task);
                    });
                }
            });
        }

        private void ProcessJobs(ISchedulableJobRunner oJob)
        {
            // The job object is its own lock, so a non-exclusive job still running from an earlier
            // tick is skipped, not queued; an exclusive job waits for it.
            if (oJob.MustHaveExclusiveAccess)
            {
                Monitor.Enter(oJob);
            }
            else if (!Monitor.TryEnter(oJob))
            {
                return;
            }

            try
            {
                // Diagnostics are started per job and finished in the finally block, even when the
                // job throws.
                PrirenorDiagnostics.Start(() => ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>()
                    .Service
                    .GetByQuery<CollectorThresholds>(DiagnosticQueries.AllCollectorThresholds)
                    .Single()
                    .Content
                );

                // A disabled job still gets its log line below.
                if (oJob.IsEnabled)
                {
                    //Process the job passed by argument
                    oJob.RunCurrentJobs();
                }

                //Print CurrentJob Queued info
                CHelperTrace.LogSchedulerInfo(oJob.ShowLogInfo());
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>().Service.RegisterEventLogAndTrace(ex);
                DiagnosticEvent.DiagnoseException(ex);
            }
            finally
            {
                // Reached only after a lock was taken, because a failed TryEnter returns before
                // the try block.
                Monitor.Exit(oJob);
                PrirenorDiagnostics.Finish();
            }
        }
    }
}
