/*
 * Runs one scheduled job by executing its steps in ascending Order, with each step either a bot
 * run or a rule or code run through the rule engine. Each step's outcome picks an OnEndStep
 * action, which can go on to the next step, run the job's success or failure rule and stop, or
 * rethrow a captured step exception. Every run registers the operation cache first and unregisters
 * it in a finally block. A successful run commits the external and log transactions, and any
 * exception rolls the external ones back. RunCustomJob starts RunSingleJob on its own thread and
 * waits on a ManualResetEvent, bounded by a configured timeout, while RetrySingleJobRPA runs every
 * step as a bot retry and returns a result dictionary.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using PrireNor.Rules;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Globalization.TimeZone;
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.Settings;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.Scheduler.Bots;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.Scheduler.Job
{
    /// <summary>
    /// GenericJobProcessor cs, class that execute handle intance of the Job
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class GenericJobProcessor : IGenericJobProcessor
    {
        /// <summary>
        /// Run the single Job creating internal script inside the execution  an Entity
        /// </summary>
        /// <param name="oJob">Job instance</param>
        /// <param name="manualResetEvent">Signal when job if finish</param>
        public void RunSingleJob(CJob oJob, ManualResetEvent manualResetEvent)
        {
            int iJobProcessedCount = 0;
            string sDate = string.Empty;
            var jobManager = new CJobManager();
            try
            {
                // The finally block still runs on this early return, so the waiting RunCustomJob
                // is signalled and UnregisterOperationCache is called even though registration has
                // not happened yet.
                if (!jobManager.isJobTypeEnabled(oJob.Type))
                {
                    return;
                }
                // Paired with UnregisterOperationCache in the finally block below, so the cache is
                // released on success, failure and timeout alike.
                PrireNor.Cache.CCacheManager.RegisterOperationCache();
                // Steps run only when the job is due; a job that is not yet due skips to the
                // commits below without running any step or moving its next run time.
                if (IsPastDate(oJob.NextRunTime))
                {
                    sDate = "Job Id: " + oJob.Id + " - iJobProcessedCount = " + iJobProcessedCount;
                    if (CSettingsFactory.Settings["Logging"] != null &&
                        CSettingsFactory.Settings["Logging"] == "1")
                    {
                        CJobRunner.Log(sDate);
                    }
                    CHelperTrace.LogSchedulerInfo(sDate);
                    bool bExecuted;

                    // Steps are copied out of the Steps collection and sorted by Order so they run
                    // in that sequence; for example, Orders 3, 1, 2 run as 1, 2, 3. List.Sort is
                    // not stable, so steps with equal Order have no fixed relative order.
                    var jobSteps = new List<CJobStep>(oJob.Steps.Count);
                    jobSteps.AddRange(oJob.Steps.Values.Cast<CJobStep>());
                    jobSteps.Sort((step1, step2) => step1.Order.CompareTo(step2.Order));


                    // Counts the steps started so far; GoToNextStep compares it with Steps.Count
                    // to tell when the last step has run.
                    var stepCounter = 0;
                    foreach (CJobStep oJobStep in jobSteps)
                    {
                        // must be in the loop
                        stepCounter++;
                        bExecuted = false;

                        var finishJob = false;
                        var messageStart = $"Starting job Step [Code:{oJobStep.Code}, Id: {oJobStep.Id}]";
                        if (CSettingsFactory.Settings.GetBoolean("Logging", false) == true)
                        {
                            CJobRunner.Log(messageStart);
                        }
                        CHelperTrace.LogSchedulerInfo(messageStart);

                        Exception exStepFailure = null;
                        // Any job whose name contains "Bot" sends every step to the bot runner
                        // with the retry flag false; other jobs go through ExecuteWorkItem.
                        if (oJob.Name.Contains("Bot"))
                        {
                            bExecuted = CBotJob.ExecuteJobBot(oJob, oJobStep, false);
                        }
                        else
                        {
                            // ExecuteWorkItem returns false and fills exStepFailure only when the
                            // rule or code threw; the bot branch leaves exStepFailure null.
                            bExecuted = ExecuteWorkItem(oJobStep.idRule, oJobStep.Code, oJob, ref exStepFailure);
                        }
                        var targetStep = bExecuted ? oJobStep.OnStepSuccess : oJobStep.OnStepFailure;
                        switch (targetStep)
                        {
                            case OnEndStep.GoToNextStep:
                                // On the last step, GoToNextStep ends the job without running the
                                // success or failure rule; for example, with 3 steps the third one
                                // gives stepCounter 3 == Count 3.
                                if (stepCounter == oJob.Steps.Count)
                                {
                                    finishJob = true;
                                }
                                break;
                            case OnEndStep.QuitWithSuccess:
                                // Only the rule id is passed, so an idSuccessRule of zero or less
                                // does nothing because the code argument is empty.
                                RunRule(oJob.idSuccessRule, "");
                                finishJob = true;
                                break;
                            case OnEndStep.QuitWithFailure:
                                RunRule(oJob.idFailureRule, "");
                                finishJob = true;
                                // The rethrow skips addToExecutionLog(), the next run time update
                                // and the commits, and the outer catch rolls back the external
                                // transactions.
                                if (exStepFailure != null)
                                {
                                    oJob.addToExecutionLog(Scheduler.Commons.JobExceptionUtil.GetExceptionForLog(exStepFailure));
                                    throw exStepFailure;
                                }
                                break;
                            // Any other OnEndStep value is handled like a failure: the failure
                            // rule runs and the job stops.
                            default:
                                RunRule(oJob.idFailureRule, "");
                                finishJob = true;
                                break;
                        }
                        // With an empty Steps collection the loop body never runs, so no execution
                        // log entry is added.
                        if (finishJob)
                        {
                            oJob.addToExecutionLog();
                            break;
                        }

                    } // end for
                    try
                    {
                        // The next run time is advanced only for jobs whose name and description
                        // both lack "Bot".
                        if (!oJob.Name.Contains("Bot") && !oJob.Description.Contains("Bot"))
                        {
                            oJob.UpdateNextRunTime();
                        }
                    }
                    catch (Exception)
                    {
                        // If the next run time cannot be computed, the job is disabled and saved
                        // so it is not picked up again. The exception is then rethrown to the
                        // outer catch.
                        oJob.SetEnabled(false);
                        oJob.Update();
                        throw;
                    }

                } // end if

                // External transactions are committed only after every step and the next run time
                // update have finished without an exception.
                iJobProcessedCount++;
                CEntityManager.CommitExternalTransactions();

                if (CLogManager.getInstance().inTransaction)
                    CLogManager.getInstance().commitLogTransaction();
            }
            catch (Exception)
            {
                // The exception is swallowed here, so RunCustomJob and its callers cannot see that
                // the run failed.
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction(true);
                }
                CEntityManager.RollbackExternalTransactions();
            }
            finally
            {
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
                // Setting the event lets RunCustomJob's WaitOne return true before the timeout.
                manualResetEvent.Set();
            }
        }
        /// <summary>
        /// Run the single Job creating internal script inside the execution  an Entity
        /// </summary>
        /// <param name="oJob">Job instance</param>
        public Dictionary<string, object> RetrySingleJobRPA(CJob oJob)
        {
            int iJobProcessedCount = 0;
            string sDate = string.Empty;
            bool bExecuted;
            // The dictionary is prefilled with result false and an empty rpaMessage, so the early
            // return for a disabled job type reports failure.
            Dictionary<string, object> retryResult = new Dictionary<string, object>();
            retryResult.Add("result", false);
            retryResult.Add("rpaMessage", string.Empty);
            var jobManager = new CJobManager();
            bool result = false;

            try
            {
                if (!jobManager.isJobTypeEnabled(oJob.Type))
                {
                    return retryResult;
                }
                PrireNor.Cache.CCacheManager.RegisterOperationCache();
                // Unlike RunSingleJob, there is no due-date check here, so the steps run
                // immediately.
                sDate = "Job Id: " + oJob.Id + " - iJobProcessedCount = " + iJobProcessedCount;
                if (CSettingsFactory.Settings["Logging"] != null &&
                    CSettingsFactory.Settings["Logging"] == "1")
                {
                    CJobRunner.Log(sDate);
                }
                CHelperTrace.LogSchedulerInfo(sDate);

                var jobSteps = new List<CJobStep>(oJob.Steps.Count);
                jobSteps.AddRange(oJob.Steps.Values.Cast<CJobStep>());
                jobSteps.Sort((step1, step2) => step1.Order.CompareTo(step2.Order));


                var stepCounter = 0;
                foreach (CJobStep oJobStep in jobSteps)
                {
                    // must be in the loop
                    stepCounter++;
                    bExecuted = false;

                    var finishJob = false;
                    var messageStart = $"Starting job Step [Code:{oJobStep.Code}, Id: {oJobStep.Id}]";
                    if (CSettingsFactory.Settings.GetBoolean("Logging", false) == true)
                    {
                        CJobRunner.Log(messageStart);
                    }
                    CHelperTrace.LogSchedulerInfo(messageStart);

                    Exception exStepFailure = null;

                    // Every step runs as a bot with the retry flag true, whatever the job's name.
                    bExecuted = CBotJob.ExecuteJobBot(oJob, oJobStep, true);
                    var targetStep = bExecuted ? oJobStep.OnStepSuccess : oJobStep.OnStepFailure;
                    switch (targetStep)
                    {
                        case OnEndStep.GoToNextStep:
                            if (stepCounter == oJob.Steps.Count)
                            {
                                finishJob = true;
                            }
                            break;
                        case OnEndStep.QuitWithSuccess:
                            RunRule(oJob.idSuccessRule, "");
                            finishJob = true;
                            break;
                        case OnEndStep.QuitWithFailure:
                            RunRule(oJob.idFailureRule, "");
                            finishJob = true;
                            if (exStepFailure != null)
                            {
                                oJob.addToExecutionLog(exStepFailure);
                                throw exStepFailure;
                            }
                            break;
                        default:
                            RunRule(oJob.idFailureRule, "");
                            finishJob = true;
                            break;
                    }
                    if (finishJob)
                    {
                        // The reported result is the outcome of the step that ended the job. For
                        // example, a step that succeeds with QuitWithSuccess gives true, while a
                        // failing last step whose failure action is GoToNextStep gives false. If
                        // no step ends the job, it stays false.
                        result = bExecuted;
                        oJob.addToExecutionLog();
                        break;
                    }
                } // end for


                iJobProcessedCount++;
                CEntityManager.CommitExternalTransactions();

                if (CLogManager.getInstance().inTransaction)
                    CLogManager.getInstance().commitLogTransaction(true);
                retryResult["result"] = result;
                // The RPA message is read from the job after its steps ran, so it reflects this
                // retry.
                retryResult["rpaMessage"] = oJob.GetRpaMessage();
                return retryResult;
            }
            catch (Exception)
            {
                // Any exception is swallowed, and the caller gets result false together with the
                // job's current RPA message.
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction(true);
                }
                CEntityManager.RollbackExternalTransactions();
                retryResult["result"] = false;
                retryResult["rpaMessage"] = oJob.GetRpaMessage();
                return retryResult;
            }
            finally
            {
                // There is no event to signal here because this method runs on the caller's
                // thread.
                PrireNor.Cache.CCacheManager.UnregisterOperationCache();
            }
        }
        /// <summary>
        /// Execute job, Add Timeout handler for number of minutes
        /// </summary>
        /// <param name="objJob">Job to be processed</param>
        public void RunCustomJob(object objJob)
        {
            // Throws InvalidCastException when the argument is not a CJob.
            var job = (CJob)objJob;
            // The event starts unsignalled, and RunSingleJob sets it in its finally block.
            var processFinished = new ManualResetEvent(false);

            var thread = new Thread(() => { RunSingleJob(job, processFinished); });

            thread.Start();

            // The timeout is in milliseconds, and the default of 300000 is five minutes.
            var TimeOutLimit = CSettingsFactory.Settings.GetValue<int>("MaxTimeoutForJobs", 300000);

            // WaitOne returns false when the timeout passes before RunSingleJob signals.
            var jobExecuted = processFinished.WaitOne(TimeOutLimit, false);

            if (!jobExecuted)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                    String.Format("Thread ID: {0} in state: {1}", thread.ManagedThreadId, thread.ThreadState) +
                    String.Format(" will be aborted because timeout of {0} milliseconds in job ID {1}.",
                        TimeOutLimit, job.Id));

                // Aborting the worker unwinds RunSingleJob, so its catch and finally blocks roll
                // back the external transactions and unregister the operation cache.
                thread.Abort();

                // The calling thread stays blocked for another 60000 ms after the abort, so the
                // job's slot in the caller stays busy for that minute.
                Thread.Sleep(60000);
            }
        }

        /// <summary>
        /// Execute work item batch of work item web serice 2.1
        /// </summary>
        /// <param name="IdRule">Rule identifier</param>
        /// <param name="Code">Code</param>
        /// <param name="oJob">Job instance</param>
        /// <param name="exStepFailure">exStepFailure</param>
        private bool ExecuteWorkItem(int IdRule, string Code, CJob oJob, ref Exception exStepFailure)
        {
            try
            {
                // RunRule either returns true or throws, so this method returns false only from
                // the catch block.
                return RunRule(IdRule, Code);
            }
            catch (Exception ex)
            {
                // This flag is read from ConfigurationManager.AppSettings rather than
                // CSettingsFactory, and the event log entry is written only when it is "1".
                if (ConfigurationManager.AppSettings["Logging"] != null &&
                    ConfigurationManager.AppSettings["Logging"] == "1")
                {
                    string sDate = "Job Step fails: " + Code;
                    string sMessage = "Exception: " + ex.Message.ToString();

                    CJobRunner.Log(sDate);
                    CJobRunner.Log(sMessage);

                    CHelperTrace.LogSchedulerError(sDate);
                    CHelperTrace.LogSchedulerError(sMessage);

                    if (ex.InnerException != null)
                    {
                        string sInnerExceptionMessage = "InnerException: " + ex.InnerException.ToString();
                        CJobRunner.Log(sInnerExceptionMessage);
                        CHelperTrace.LogSchedulerError(sInnerExceptionMessage);
                    }

                    RegisterEventLog(ex);
                }
                // Any failing step disables and saves the job, whatever the step's OnStepFailure
                // action is.
                oJob.SetEnabled(false);
                oJob.Update();
                // The exception is handed back so that a QuitWithFailure action can log it and
                // rethrow it.
                exStepFailure = ex;
                return false;
            }
        }

        /// <summary>
        /// Return true if the Date this past,same this now
        /// </summary>
        /// <param name="dCheck">Date instance</param>
        /// <returns>true if the Date this past,same this now</returns>
        private bool IsPastDate(DateTime dCheck)
        {
            // Built for the current Olson time zone, so that DateTime.Now can be converted to
            // server time before the comparison.
            var timeZoneMemoryManager = new CTimeZoneManager(String.Empty, OlsonTimeZone.CurrentTimeZone.Name);
            // DateTime.MinValue means never due. Otherwise the job is due when dCheck is not later
            // than the converted now; for example, 10:00 against a converted now of 10:00 compares
            // as 0 and gives true, while 10:01 gives false.
            return (dCheck != DateTime.MinValue && !(DateTime.Compare(dCheck, timeZoneMemoryManager.ClientDateToServerDate(DateTime.Now)) > 0));
        }

        /// <summary>
        /// Run rule With setIdRule and sCode
        /// </summary>
        /// <param name="idRule">Rule identifier</param>
        /// <param name="sCode">sCode</param>
        private bool RunRule(int idRule, string sCode)
        {
            try
            {
                // A positive rule id takes precedence over code, and non-empty code runs only when
                // the id is zero or less. With neither, nothing runs and the method still returns
                // true. sCode must not be null when idRule is not positive.
                if (idRule > 0)
                {
                    CRuleEngine.processRule(CRuleManager.getRule(idRule));

                }
                else if (sCode.Length > 0)
                {
                    CRuleEngine.processCode(sCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Failures reach the caller only as exceptions; this method never returns false.
                throw ex;
            }
        }

        /// <summary>
        /// Register in Event Log para Exceptions
        /// </summary>
        /// <param name="ex"><see cref="Exception"/></param>
        private void RegisterEventLog(Exception ex)
        {
            // The extracted exception text is written to the event log under the scheduler service
            // name.
            var strException = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(
                UtilServer.GetSchedulerServiceName(), strException);

        }

    }
}
