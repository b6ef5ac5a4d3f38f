/*
 * Runs scheduler jobs one after another on the calling thread, skipping any job whose lock is held
 * elsewhere. A failing job does not stop the rest: exceptions are gathered, thrown together as an
 * AggregateException after the loop and caught right away to be logged. RunTasks therefore does
 * not pass job errors on to its caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Prirenor.Injection;
using Prirenor.Diagnostics.Collector;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{
    class SingleThreadSchedulerRunner : ISchedulerRunner
    {
        void ISchedulerRunner.RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks)
        {
            try
            {
                PrirenorDiagnostics.Start();

                List<Exception> exceptionAbortive = new List<Exception>();

                foreach (ISchedulableJobRunner oJob in schedulerTasks)
                {
                    // TryEnter returns false at once when another run holds the job's lock, so the
                    // job is skipped this round rather than waited for.
                    if (Monitor.TryEnter(oJob))
                    {
                        try
                        {
                            if (oJob.IsEnabled)
                                oJob.RunCurrentJobs();

                            CHelperTrace.LogSchedulerInfo( oJob.ShowLogInfo() );
                        }
                        catch (Exception e)
                        {
                            exceptionAbortive.Add(e);
                        }
                        finally
                        {
                            Monitor.Exit(oJob);
                        }
                    }
                }

                // setEnd runs before the aggregate is thrown, so it is reached even when jobs
                // failed.
                CHelperTrace.setEnd();

                if (exceptionAbortive.Count > 0)
                    throw new AggregateException(exceptionAbortive);
            }
            catch (Exception e)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service.RegisterEventLogAndTrace(e);

                DiagnosticEvent.DiagnoseException(e);
            }
            finally
            {
                PrirenorDiagnostics.Finish();
            }
        }
    }
}
