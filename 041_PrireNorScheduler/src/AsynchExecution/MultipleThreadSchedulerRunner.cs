/*
 * Runs a batch of scheduler jobs in the background and returns to the caller at once. Jobs flagged
 * for exclusive access run one after another on a single task, and only after them is each
 * remaining job started on its own task. ProcessJobs guards each job with its monitor lock, runs
 * it if enabled, logs failures and brackets the run with diagnostics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrireNor.Scheduler;
using Prirenor.Injection;
using Prirenor.Diagnostics.Collector;
using System.Threading;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{
    public class MultipleThreadSchedulerRunner : ISchedulerRunner
    {
        void ISchedulerRunner.RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks)
        {
            // The caller's cultures are captured here because pool threads do not inherit them.
            // They are reapplied on each per-job task.
            var initialThreadCulture = Thread.CurrentThread.CurrentCulture;
            var initialThreadCultureUI = Thread.CurrentThread.CurrentUICulture;

            Task.Factory.StartNew(() =>
            {
                // Where is lazy, so schedulerTasks is enumerated once per filter.
                var exclusiveTasks = schedulerTasks.Where(s => s.MustHaveExclusiveAccess);
                var notExclusiveTasks = schedulerTasks.Where(s => !s.MustHaveExclusiveAccess);

                foreach (ISchedulableJobRunner job in exclusiveTasks)
                {
                    ProcessJobs(job);
                }

                foreach (ISchedulableJobRunner task in notExclusiveTasks)
                {
                    // Each non-exclusive job gets its own task, so a slow job does not delay the
                    // others.
                    Task.Factory.StartNew(() =>
                    {
                        Thread.CurrentThread.CurrentCulture = initialThreadCulture;
                        Thread.CurrentThread.CurrentUICulture = initialThreadCultureUI;
                        ProcessJobs(task);
                    });
                }
            });
        }

        private void ProcessJobs(ISchedulableJobRunner oJob)
        {
            // Skips a non-exclusive job whose earlier run still holds its lock, so the same job
            // never runs twice at once; an exclusive job waits for it.
            if (oJob.MustHaveExclusiveAccess)
                Monitor.Enter(oJob);
            else if (!Monitor.TryEnter(oJob))
                return;

            try
            {
                PrirenorDiagnostics.Start();

                if (oJob.IsEnabled)
                    oJob.RunCurrentJobs();

                CHelperTrace.LogSchedulerInfo(oJob.ShowLogInfo());
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service.RegisterEventLogAndTrace(e);

                DiagnosticEvent.DiagnoseException(e);
            }
            finally
            {
                // Exit is reached only after the lock was acquired, because the skip path returns
                // before the try. Exceptions are logged and not rethrown, so one failing job
                // leaves the others unaffected.
                Monitor.Exit(oJob);
                PrirenorDiagnostics.Finish();
            }
        }
    }
}
