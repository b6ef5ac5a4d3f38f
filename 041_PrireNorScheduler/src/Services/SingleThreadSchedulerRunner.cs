/*
 * Runs every scheduled runner in turn on the calling thread. Diagnostics start with the collector
 * thresholds read from metadata. Each runner is entered through Monitor.TryEnter, so a runner busy
 * elsewhere is skipped for this pass. A failing runner does not stop the rest; its exception is
 * collected. All collected failures are raised together, then logged and diagnosed by the outer
 * handler, and diagnostics are finished in every case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Metadata.Diagnostics;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.Scheduler.Services
{
    class SingleThreadSchedulerRunner : ISchedulerRunner
    {
        void ISchedulerRunner.RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks)
        {
            try
            {
                // The query must return exactly one CollectorThresholds entry, or Single throws.
                PrirenorDiagnostics.Start(() => { return ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByQuery<CollectorThresholds>("{\"select\":[{\"type\":\"CollectorThresholds\",\"data\":\"*\"}]}").Single().Content; });

                var exceptions = new List<Exception>();

                foreach (var runner in schedulerTasks)
                {
                    // Locks on the runner object itself; if another thread holds that lock, the
                    // runner is skipped without waiting.
                    if (System.Threading.Monitor.TryEnter(runner))
                    {
                        try
                        {               
                            {
                                if (runner.IsEnabled)
                                {
                                    runner.RunCurrentJobs();
                                }

                                // Logged for each entered runner that did not throw, including
                                // disabled ones.
                                CHelperTrace.LogSchedulerInfo(runner.ShowLogInfo());
                            }
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(runner);
                        }
                    }
                }

                CHelperTrace.setEnd();

                if (exceptions.Count > 0)
                {
                    // Thrown only after every runner has had its turn; the catch below logs it, so
                    // the caller never sees it.
                    throw new AggregateException(exceptions);
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service.RegisterEventLogAndTrace(ex);                
                DiagnosticEvent.DiagnoseException(ex);
            }
            finally
            {
                PrirenorDiagnostics.Finish();
            }
        }
    }
}
