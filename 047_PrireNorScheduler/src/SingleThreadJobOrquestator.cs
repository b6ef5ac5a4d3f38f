/*
 * Runs one block of due jobs per call, one after another on the calling thread: the selector
 * returns up to BlockSize jobs due now, jobs whose type is disabled are skipped, and the rest go
 * through the shared IJobProcessor with a single LogSettings, so its counter counts jobs completed
 * in this block. Any exception outside ProcessJob ends the block and is reported.
 */
using System;
using System.Runtime.CompilerServices;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler
{
  internal class SingleThreadJobOrquestator<T> : ISchedulableJobRunner where T : class
  {
    private readonly IJobProcessor<T> _jobProcessor;
    private readonly IJobSelector<T> _jobSelector;
    private readonly ILoggerFacade _loggerFacade;
    private readonly SingleThreadJobState _state;
    private readonly ISchedulerConfigurationService _configuration;

    public SingleThreadJobOrquestator(
        IJobProcessor<T> jobProcessor, 
        IJobSelector<T> jobSelector, 
        ILoggerFacade loggerFacade, 
        SingleThreadJobState state, 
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
      // A block size of zero or less falls back to 30, the same default SingleThreadJobState uses.
      var blockSize = _state.BlockSize > 0 ? _state.BlockSize : 30;
      try
      {
        Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] oJobs;
        var oActualDateTime = DateTime.Now;

        oJobs = _jobSelector.GetJobsForRunning(blockSize, oActualDateTime);
        if (oJobs != null && oJobs.Length != 0)
        {
          RunJobArray(oJobs);
        }
      }
      catch (Exception ex)
      {
        // An exception from the selector or a job type check stops the rest of the block and is
        // reported to diagnostics and the event log.
        DiagnosticEvent.DiagnoseException(ex);
        _loggerFacade.RegisterEventLog(ex);
      }
    }

    public void RunJobArray(Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] arrJobs)
    {
      var settings = new LogSettings()
      {
        logging = _configuration.CurrentConfiguration.DoLogging,
        iJobProcessedCount = 0
      };

      var update = "Job count to process: " + arrJobs.Length;
      CHelperTrace.LogSchedulerInfo(update);
      if (settings.logging)
      {
        _loggerFacade.Log(update);
      }

      // One data job manager serves all type checks in the block.
      var customJobManager = new CJobManager();

      foreach (var oJob in arrJobs)
      {
        if (!customJobManager.isJobTypeEnabled(oJob.Type))
        {
          continue;
        }

        _jobProcessor.ProcessJob(oJob, settings);
      }
    }

    bool ISchedulableJobRunner.MustHaveExclusiveAccess => false;

    bool ISchedulableJobRunner.IsEnabled => true;

    void ISchedulableJobRunner.RunCurrentJobs()
    {
      RunCurrentJobs();
    }

    string ISchedulableJobRunner.ShowLogInfo()
    {
      return GetType().FullName;
    }

    bool ISchedulableJobRunner.DoMonitor => true;
  }
}
