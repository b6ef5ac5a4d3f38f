/*
 * Drains all currently due jobs in blocks, handing every job in a block to the .NET thread pool
 * and fetching the next block straight away without waiting for the queued jobs to finish. Each
 * queued job checks whether its job type is enabled and then goes through the shared
 * IJobProcessor. The loop ends when the selector returns no jobs or something throws.
 */
using System;
using System.Threading;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using LanguageExt;

namespace PrireNor.Scheduler
{
  internal class MultiThreadJobOrquestator<T> : ISchedulableJobRunner where T : class
  {
    private readonly IJobProcessor<T> _jobProcessor;
    private readonly IJobSelector<T> _jobSelector;
    private readonly ILoggerFacade _loggerFacade;
    private readonly ISchedulerConfigurationService _configuration;
    private readonly MultithreadJobState _state;

    public MultiThreadJobOrquestator(
        IJobProcessor<T> jobProcessor, 
        IJobSelector<T> jobSelector, 
        ILoggerFacade loggerFacade, 
        MultithreadJobState state, 
        ISchedulerConfigurationService configuration)
    {
      _jobProcessor = jobProcessor;
      _jobSelector = jobSelector;
      _loggerFacade = loggerFacade;
      _state = state;
      _configuration = configuration;
    }

    public void RunCurrentJobs()
    {
      // A thread count of zero or less falls back to the pool's maximum worker threads, and a
      // block size of zero or less falls back to that thread count.
      int workerThreads = _state.NumThreads;
      if (workerThreads <= 0)
      {
        ThreadPool.GetMaxThreads(out workerThreads, out _);  
      }

      var blockSize = _state.BlockSize > 0 ? _state.BlockSize : workerThreads;
      try
      {
        bool bRun = true;
        while (bRun)
        {
          Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] oJobs = null;
          DateTime oActualDateTime = DateTime.Now;

          oJobs = _jobSelector.GetJobsForRunning(blockSize, oActualDateTime);
          if (oJobs == null || oJobs.Length == 0)
          {
            bRun = false;
            continue;
          }

          RunCustomJobArray(oJobs);
        }
      }
      catch (Exception ex)
      {
        // Any exception while fetching or queuing stops the loop and is reported to diagnostics
        // and the event log.
        DiagnosticEvent.DiagnoseException(ex);
        _loggerFacade.RegisterEventLog(ex);
      }
    }

    private void RunCustomJobArray(Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] arrJobs)
    {
      string update = "Job count to process: " + arrJobs.Length;
      CHelperTrace.LogSchedulerInfo(update);
      if (_configuration.CurrentConfiguration.DoLogging)
      {
        _loggerFacade.Log(update);
      }

      // One LogSettings instance is shared by every job queued from this block, so its counter is
      // updated from several pool threads.
      var settings = new LogSettings()
      {
        iJobProcessedCount = 0,
        logging = _configuration.CurrentConfiguration.DoLogging
      };

      var del = new WaitCallback(RunCustomJob);
      foreach (var job in arrJobs)
      {
        try
        {
          var state = new JobState()
          {
            Job = job,
            LogSettings = settings
          };

          ThreadPool.QueueUserWorkItem(del, state);
        }
        catch (OutOfMemoryException)
        {
        }
      }
    }

    private void RunCustomJob(object state)
    {
      var jobState = (JobState)state;

      var job = jobState.Job;
      var settings = jobState.LogSettings;
      try
      {
        // The parameterless constructor makes this a data job manager, so the type check goes
        // through the data job adapter.
        var  customJobManager = new CJobManager();
        if (!customJobManager.isJobTypeEnabled(job.Type))
        {
          return;
        }

        _jobProcessor.ProcessJob(job, settings);
      }
      catch (Exception ex)
      {
        // Caught here because an exception escaping a thread pool callback would end the process.
        DiagnosticEvent.DiagnoseException(ex);
        _loggerFacade.RegisterEventLog(ex);
      }
    }

    string ISchedulableJobRunner.ShowLogInfo()
    {
      return GetType().ToString();
    }

    void ISchedulableJobRunner.RunCurrentJobs()
    {
      RunCurrentJobs();
    }

    bool ISchedulableJobRunner.MustHaveExclusiveAccess => false;

    bool ISchedulableJobRunner.IsEnabled => true;

    bool ISchedulableJobRunner.DoMonitor => true;

    private class JobState
    {
      public Prirenor.UtilCommon.Scheduler.Interfaces.CJob Job;
      public LogSettings LogSettings;
    }
  }
}
