/*
 * Runs one due job end to end: sorts its steps by Order, executes each step's rule or code through
 * IJobFacade, and lets the step's success or failure action decide whether to continue, run the
 * job's success or failure rule, or rethrow. The next run time is then advanced and the external
 * entity and log transactions are committed; any exception instead rolls the entity transactions
 * back, commits the log transaction with the failure flag and is swallowed. An operation cache is
 * registered for the whole call and unregistered in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Cache;
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using PrireNor.EntityManager;
using PrireNor.Log;
using PrireNor.Scheduler.JobsMetadataExecution;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using LanguageExt;

namespace PrireNor.Scheduler
{
  internal class JobProcessor<T> : IJobProcessor<T> where T : class
  {
    private readonly IJobFacade _jobFacade;
    private readonly IJobsDataManager _customJobDataManager;
    private readonly ILoggerFacade _loggerFacade;

    public JobProcessor(
        IJobFacade jobFacade,
        IJobsDataManager customJobDataManager,
        ILoggerFacade loggerFacade)
    {
      _jobFacade = jobFacade;
      _customJobDataManager = customJobDataManager;
      _loggerFacade = loggerFacade;
    }

    public void ProcessJob(CJob oJob, LogSettings settings)
    {
      try
      {
        CCacheManager.RegisterOperationCache();
        // A NextRunTime of DateTime.MinValue counts as not due, so such jobs also only have their
        // running record deleted.
        if (!IsPastDate(oJob.NextRunTime))
        {
          _customJobDataManager.DeleteCustomJobRunning(oJob.GuidJob);
        }
        else
        {
          var jobId = SetJobId(oJob);

          var jobProcessedCountInfo = $"Job Id: {jobId} - iJobProcessedCount = {settings.iJobProcessedCount}";
          if (settings.logging)
          {
            _loggerFacade.Log(jobProcessedCountInfo);
          }
          CHelperTrace.LogSchedulerInfo(jobProcessedCountInfo);

          var steps = GetStepsFromJob(oJob);
          // stepNumber counts down so it reaches 0 on the final step: with three steps it is 2, 1,
          // then 0, marking the third as last.
          var stepNumber = steps.Count;
          foreach (var oStep in steps)
          {
            stepNumber--;
            string stepStart = $"Starting job Step [Order: {oStep.Order}, Name: {oStep.Name}]";
            if (settings.logging)
            {
              _loggerFacade.Log(stepStart);
            }
            CHelperTrace.LogSchedulerInfo(stepStart);

            Either<bool, Exception> result = ExecuteStepRule(oJob, oStep);
            bool isLastStep = stepNumber == 0;

            // A thrown step goes to its failure action with the exception; otherwise true picks
            // the success action and false the failure action, with no exception. A true return
            // means the job is finished, so the run is logged and the remaining steps are skipped.
            if (Prelude.match(
                result,
                ex => ExecutePostStepRule(oJob, isLastStep, ex, oStep.OnStepFailure),
                resp => ExecutePostStepRule(
                    oJob,
                    isLastStep,
                    null,
                    resp ? oStep.OnStepSuccess : oStep.OnStepFailure)))
            {
              oJob.addToExecutionLog();
              break;
            }
          }

          try
          {
            // If the next run time cannot be computed, the job is disabled and saved before the
            // exception reaches the outer catch.
            oJob.UpdateNextRunTime();
          }
          catch
          {
            oJob.SetEnabled(false);
            oJob.Update();
            throw;
          }
        }
        // Reached only without an exception, and also for jobs that were not due.
        settings.iJobProcessedCount++;
        CEntityManager.CommitExternalTransactions();
        if (CLogManager.getInstance().inTransaction)
        {
          CLogManager.getInstance().commitLogTransaction();
        }
      }
      catch (Exception)
      {
        // On this path the external transactions are rolled back and the exception is not
        // rethrown, so callers see a normal return.
        if (CLogManager.getInstance().inTransaction)
        {
          CLogManager.getInstance().commitLogTransaction(true);
        }
        CEntityManager.RollbackExternalTransactions();
        return;
      }
      finally
      {
        CCacheManager.UnregisterOperationCache();
      }
      return;
    }

    private static IReadOnlyList<CJobStep> GetStepsFromJob(CJob oJob)
    {
      var steps = new List<CJobStep>(oJob.Steps.Count);
      steps.AddRange(oJob.Steps.Values.Cast<CJobStep>());
      steps.Sort(new StepComparer());
      return steps;
    }

    private Either<bool,Exception> ExecuteStepRule(CJob oJob, CJobStep oStep)
    {
      try
      {
        // An empty GuidRule means the step carries inline code to process; otherwise the
        // referenced rule is run.
        return oStep.GuidRule == Guid.Empty
            ? (Either<bool, Exception>)_jobFacade.ProcessCode(oStep.Code)
            : (Either<bool, Exception>)_jobFacade.RunRule(oStep.GuidRule);
      }
      catch (Exception ex)
      {
        RegisterExceptionInLogFiles(oStep, ex);
        if (oJob.Type == JobType.User)
        {
          WriteExceptionInEventLog(ex);
        }
        // The job is disabled either way; when this is true its next run time is also recomputed,
        // otherwise it is only saved. True for Wait jobs while DisableTimersOnError is off, and
        // for User jobs whose failure action is not QuitWithFailure.
        bool disableScheduling = (!CSettingsFactory.GetBoolean("DisableTimersOnError", false) && oJob.Type == JobType.Wait) || (oJob.Type == JobType.User && oStep.OnStepFailure != OnEndStep.QuitWithFailure);

        oJob.SetEnabled(false);
        if (disableScheduling)
        {
          oJob.UpdateNextRunTime();
        }
        else
        {
          oJob.Update();
        }

        // Returned rather than thrown, so ProcessJob can still run the step's failure action.
        return ex;        
      }
    }

    private void WriteExceptionInEventLog(Exception ex)
    {
      // Only exceptions whose runtime type is named RuleException go to the event log; every
      // exception is reported to diagnostics.
      if (ex.GetType().Name == "RuleException")
      {
        string sMessage = "Error processing the rule: \r\n\r\n" + UtilServer.ExtractException(ex);
        DiagnosticEvent.DiagnoseException(ex);
        Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(sMessage);
      }
      PrirenorDiagnostics.ReportException(ex);
    }

    private void RegisterExceptionInLogFiles(CJobStep oStep, Exception ex)
    {
      // All of this logging, including the event log entry, happens only when the Logging setting
      // is true.
      bool logging = CSettingsFactory.GetBoolean("Logging", false);
      if (logging)
      {
        string message = "Job Step fails: " + oStep.Code;
        string message2 = "Exception: " + ex.Message;

        _loggerFacade.Log(message);
        _loggerFacade.Log(message2);

        CHelperTrace.LogSchedulerError(message);
        CHelperTrace.LogSchedulerError(message2);

        if (ex.InnerException != null)
        {
          message2 = "InnerException: " + ex.InnerException;
          _loggerFacade.Log(message2);

          CHelperTrace.LogSchedulerError(message2);
        }
        _loggerFacade.RegisterEventLog(ex);
      }
    }

    private bool ExecutePostStepRule(CJob oJob, bool isLastStep, Exception exStepFailure, OnEndStep onEndStep)
    {
      bool executed = false; 
      switch (onEndStep)
      {
        case OnEndStep.GoToNextStep:
          // Continue unless this was the last step, where running out of steps ends the job.
          if (isLastStep)
          {
            executed = true;
          }

          break;
        case OnEndStep.QuitWithSuccess:
          if ((oJob.GuidSuccessRule ?? Guid.Empty) != Guid.Empty)
          {
            _jobFacade.RunRule(oJob.GuidSuccessRule ?? Guid.Empty);
          }

          executed = true;

          break;
        case OnEndStep.QuitWithFailure:
          if ((oJob.GuidFailureRule ?? Guid.Empty) != Guid.Empty)
          {
            _jobFacade.RunRule(oJob.GuidFailureRule ?? Guid.Empty);
          }

          executed = true;

          if (exStepFailure != null)
          {
            oJob.addToExecutionLog(exStepFailure);
            // Rethrowing skips the remaining steps and the next-run update and lands in
            // ProcessJob's catch, which rolls back the external transactions.
            throw exStepFailure;
          }

          break;
        default:
          if ((oJob.GuidFailureRule ?? Guid.Empty) != Guid.Empty)
          {
            _jobFacade.RunRule(oJob.GuidFailureRule ?? Guid.Empty);
          }

          executed = true;
          break;
      }

      return executed;
    }

    private static bool IsPastDate(DateTime dCheck)
    {
      // DateTime.MinValue means no scheduled time and is never past; otherwise any time at or
      // before the local now is past.
      return dCheck != DateTime.MinValue && DateTime.Compare(dCheck, DateTime.Now) <= 0;
    }
    private static string SetJobId(CJob job)
    {
      // Data jobs are identified by numeric id in invariant culture, other content types by their
      // GUID.
      return job.ContentType != JobContentType.Data ? job.GuidJob.ToString() : job.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    private class StepComparer : IComparer<CJobStep>
    {
      /// <summary>
      /// Orders steps ascending by Order.
      /// </summary>
      public int Compare(CJobStep step1, CJobStep step2)
      {
        return step1.Order.CompareTo(step2.Order);
      }
    }
  }
}
