/*
 * Dispatches custom jobs to the thread pool in repeated batches until none are left or no worker
 * slots are free. RunCurrentJobs reads the free slot count from CCustomJobThreadCounter, asks
 * IJobFacade for a block sized by the configured thread limit, and queues each job. RunCustomJob
 * runs on a pool thread and raises the shared counter while it works, then lowers it in finally;
 * this is how later passes learn how many slots are free. Unexpected errors are sent to
 * diagnostics and the event log rather than thrown.
 */
using System;
using System.Data;
using System.Threading;

using PrireNor.Defs;

using PrireNor.EntityManager;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Scheduler.JobsMetadataExecution;

using Prirenor.UtilCommon.Logger;

using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.Interfaces.Jobs;
using Prirenor.Diagnostics.Collector;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using PrireNor.Globalization.TimeZone;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Runs custom jobs set for service execution. Custom jobs
    /// are jobs that are custom developed and are to be executed by custom schedulers
    /// </summary>
    public class CThreadedCustomJobRunner : BaseSchedulableJobRunner 
    {
		#region Field 
		/// <summary>
		/// Read once in the constructor; it also sizes each fetch from IJobFacade.
		/// </summary>
		private readonly int iMaxThreadsForCustomJobs;
		private int iAvailableThreads;
		private readonly ILoggerFacade _loggerFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service;

		private bool timerExecutionWithMaintenanceTask;
		#endregion
		
		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CThreadedCustomJobRunner(ISchedulerConfigurationService configuration) : base (configuration)
		{
			iMaxThreadsForCustomJobs = configuration.CurrentConfiguration.CustomJobConfiguration.MaxThreads;

			// A zero or negative limit leaves the counter's static MaxThreads unchanged; the value
			// is static, so every user of CCustomJobThreadCounter shares it.
			if (iMaxThreadsForCustomJobs > 0)
			{
				CCustomJobThreadCounter.MaxThreads = iMaxThreadsForCustomJobs;
			}
		}

		#endregion

		/// <summary>
		/// Process all external jobs
		/// </summary>
		public override void RunCurrentJobs()
        {
			try
            {
				CSystemJobsTimeRangesHelper timeRangeHelper = new CSystemJobsTimeRangesHelper();
				timerExecutionWithMaintenanceTask = CSettingsFactory.GetValue<bool>("TimerExecutionWithMaintenanceTask", false);

				if (timeRangeHelper.IsNotRunningAsynchCloseJob() || timerExecutionWithMaintenanceTask)
				{

					//Process jobs until all have been dispatched
					bool bProcessing = true;
					// Each pass rereads AvailableThreads, and the loop stops when no slot is free,
					// leaving jobs null, or when the facade returns nothing.
					while (bProcessing)
					{
						//Get configuration and load variables
						iAvailableThreads = CCustomJobThreadCounter.AvailableThreads;

						// Processes jobs
						Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobs = null;

						DateTime timeOfEven = DateTime.Now;

						if (iAvailableThreads > 0)
						{
							// The block size is the configured maximum rather than the free slot
							// count; with MaxThreads 8 and 3 free slots, for example, 8 jobs are
							// requested.
							jobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IJobFacade>.Service.GetCustomJobsForRunning(iMaxThreadsForCustomJobs);
						}

						if (jobs != null && jobs.Length > 0)
						{
							RunCustomJobArray(jobs);
						}
						else
						{
							bProcessing = false;
						}
					}
				}
            }
			catch (Exception ex)
            {
				//Register unexpected error
				DiagnosticEvent.DiagnoseException(ex);
				// Errors that escape the loop are logged through registerEventLog and not
				// rethrown.
				registerEventLog(ex);
			}
		}

		#region TextJobs
		/// <summary>
		/// Execute a group of external jobs in a sequence.
		/// </summary>
		/// <param name="arrJobs">Job array</param>
		private void RunCustomJobArray(Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] arrJobs)
		{
			string sText;
			sText = "Job count to process: " + arrJobs.Length;
			CHelperTrace.LogSchedulerInfo(sText);
			if (_configuration.CurrentConfiguration.DoLogging)
			{
				_loggerFacade.Log(sText);
			}

			// Every job in the batch shares one callback bound to this instance's RunCustomJob.
			var pointer = new WaitCallback(this.RunCustomJob);

			foreach (var job in arrJobs)
			{
			 try
			 {
			  // QueueUserWorkItem throws OutOfMemoryException when it cannot queue the item, and
			  // that job is then dropped from this batch.
			  ThreadPool.QueueUserWorkItem(pointer, job);
			 }
			 catch (OutOfMemoryException)
			 {
			 }
			}
		}

		/// <summary>
		/// Execute a single job
		/// </summary>
		/// <param name="objJob"></param>
		private void RunCustomJob(object objJob)
		{
			var job = (Prirenor.UtilCommon.Scheduler.Interfaces.CJob)objJob;

			var jobMgr = new CJobManager();
			try
			{
				PrirenorDiagnostics.Start();

				// The counter goes up before the job-type check, and finally always brings it back
				// down, so the early return below keeps it balanced.
				CCustomJobThreadCounter.IncrementCount();

				if (!jobMgr.isJobTypeEnabled(job.Type))
				{
					return;
				}

				// BATime times the run and tags it with the job's GuidJob and Name.
				using (((BATime)"RunCustomJob")
					["GuidJob", job.GuidJob]
					["JobName", job.Name])
				{
					ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobProcessor>.Service.ProcessJob(job, new LogSettings {logging = _configuration.CurrentConfiguration.DoLogging, iJobProcessedCount = 0});
				}
			}
			catch (Exception ex)
			{
				// A job failure is logged here and does not leave the pool thread.
				DiagnosticEvent.DiagnoseException(ex);
				_loggerFacade.RegisterEventLog(ex);
			}
			finally
			{
				CCustomJobThreadCounter.DecrementCount();
				PrirenorDiagnostics.Finish();
			}
		}
		#endregion

		/// <summary>
		/// Writes the extracted exception text to the event log under the scheduler service name.
		/// </summary>
		private void registerEventLog(Exception ex)
		{
			string sAuxMsg = UtilServer.ExtractException(ex);
			ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), sAuxMsg);
		}

		/// <summary>
		/// Get the text for specifing the log info in each trace
		/// </summary>
		public override string ShowLogInfo()
		{

			return this.GetType().ToString();
		}

		#region Overrides of BaseSchedulableJobRunner

		public override bool MustHaveExclusiveAccess
		{
			get
			{
				return false;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				// Controlled by the custom-job switch in configuration.
				return _configuration.CurrentConfiguration.EnableCustomJobProcessing;
			}
		}

		public override bool DoMonitor
		{
			get
			{
				return true;
			}
		}

		#endregion
	}

}
