/*
 * Selects a batch of due jobs and runs them one after another on the calling thread.
 * RunCurrentJobs checks the close-job time range and a setting, then asks either the internal or
 * the custom job selector, resolved through the service locator, for jobs. A non-empty batch goes
 * to RunJobArray, which hands each job to the generic job processor in array order. The logger
 * sits in a static lazy field that every instance and the static Log method share.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using Prirenor.Diagnostics.Collector;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using PrireNor.EntityManager;

using Prirenor.UtilCommon.Logger;

using PrireNor.Globalization.TimeZone;

using Prirenor.Injection;
using Prirenor.Settings;
using Prirenor.Interfaces.Jobs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
	/// <summary>
	/// Schedulable class to run jobs
	/// </summary>
	public class CJobRunner : BaseSchedulableJobRunner
	{
		/// <summary>
		/// Fixed at construction: true makes RunCurrentJobs ask the internal job selector, false
		/// the custom job selector.
		/// </summary>
		private readonly bool ProcessInternalJobsOnly;

		private bool timerExecutionWithMaintenanceTask;

		/// <summary>
		/// Resolved on first use and shared by all instances, so the service locator is not touched
		/// until something logs.
		/// </summary>
		private static Lazy<ILoggerFacade> _loggerFacade = new Lazy<ILoggerFacade>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service);

		/// <summary>
		/// Scheduler constructor, initializes
		/// all required internal objects
		/// </summary>
		public CJobRunner(ISchedulerConfigurationService configuration, bool ProcessInternalJobsOnly) : base(configuration)
		{
			this.ProcessInternalJobsOnly = ProcessInternalJobsOnly;
		}

		public override void RunCurrentJobs()
		{
			int iCustomJobMaxThreads;

			CSystemJobsTimeRangesHelper timeRangeHelper;

			try
			{
				timeRangeHelper = new CSystemJobsTimeRangesHelper();
				timerExecutionWithMaintenanceTask = CSettingsFactory.GetValue<bool>("TimerExecutionWithMaintenanceTask", false);

				// Jobs are fetched only when the close-job check passes or the
				// TimerExecutionWithMaintenanceTask setting, reread on every call, is true;
				// otherwise the call does nothing.
				if (timeRangeHelper.IsNotRunningAsynchCloseJob() || timerExecutionWithMaintenanceTask)
				{
					//Get configuration and load variables
					iCustomJobMaxThreads = _configuration.CurrentConfiguration.CustomJobConfiguration.MaxThreads;
					_ = _configuration.CurrentConfiguration.InternalJobConfiguration.MaxThreads;

					Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobs;
					DateTime timeOfEven = DateTime.Now;
					// The internal selector always gets a block size of 10, while the custom
					// selector gets the configured custom-job thread limit; for example,
					// MaxThreads 4 requests a block of 4.
					if (ProcessInternalJobsOnly)
					{
						jobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobSelector>.Service.GetJobsForRunning(10, timeOfEven);
					}
					else
					{
						jobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobSelector>.Service.GetJobsForRunning(iCustomJobMaxThreads, timeOfEven);
					}
					
					
					// A null or empty result skips RunJobArray, so an idle tick logs nothing.
					if (jobs != null && jobs.Length > 0)
					{
						RunJobArray(jobs);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure in selection or execution is reported to diagnostics and the event
				// log and then swallowed, so the caller's scheduling loop keeps going.
				DiagnosticEvent.DiagnoseException(ex);
				_loggerFacade.Value.RegisterEventLog(ex);
			}
		}

		/// <summary>
		/// Execute a group of jobs in a sequence.
		/// Used to test externally the execution
		/// of jobs.
		/// </summary>
		/// <param name="arrJobs">Job array</param>
		public void RunJobArray(Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] arrJobs)
		{
			LogSettings logSettings = new LogSettings();
			logSettings.logging = _configuration.CurrentConfiguration.DoLogging;
			logSettings.iJobProcessedCount = 0;

			string sText;
			sText = "Job count to process: " + arrJobs.Length;
			// The job count always goes to the scheduler trace, but it reaches the logger only
			// when DoLogging is on.
			CHelperTrace.LogSchedulerInfo(sText);
			if (logSettings.logging)
			{
				_loggerFacade.Value.Log(sText);
			}

			// Jobs run strictly in sequence on this thread, and each gets its own unsignaled
			// ManualResetEvent; an exception from one job ends the loop and propagates to the
			// caller.
			foreach (Prirenor.UtilCommon.Scheduler.Interfaces.CJob job in arrJobs)
			{
				ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service.RunSingleJob(job, new System.Threading.ManualResetEvent(false));
			}
		}

		/// <summary>
		/// Load all the jobs  that must run:
		/// 1) First, load external jobs
		/// 2) Second, fill the array with internal jobs
		/// </summary>
		/// <param name="dFromDate"></param>
		/// <param name="numJobsToRetrieve"></param>
		/// <returns></returns>
		private Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] GetJobsForRunning(DateTime dFromDate, int numJobsToRetrieve)
		{
			// The BATime scope times both selector calls under the name GetJobs.
			using (new BATime("GetJobs"))
			{
				Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobsExternal = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobSelector>.Service.GetJobsForRunning(numJobsToRetrieve, dFromDate);
				System.Collections.Generic.List<Prirenor.UtilCommon.Scheduler.Interfaces.CJob> listJobs = new System.Collections.Generic.List<Prirenor.UtilCommon.Scheduler.Interfaces.CJob>();
				if (jobsExternal != null && jobsExternal.Length > 0)
				{
					listJobs.AddRange(jobsExternal);
				}

				// Custom jobs are added first and internal jobs, with a fixed block of 10, after
				// them, so the returned array keeps that order.
				Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobs = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobSelector>.Service.GetJobsForRunning(10, dFromDate);
			
				ArrayList jobArraylist = new ArrayList(listJobs.Count + jobs.Length);
				jobArraylist.AddRange(listJobs);
				jobArraylist.AddRange(jobs);
				return (Prirenor.UtilCommon.Scheduler.Interfaces.CJob[])jobArraylist.ToArray(typeof(Prirenor.UtilCommon.Scheduler.Interfaces.CJob));
			}
		}

		/// <inheridoc/>
		public override string ShowLogInfo()
		{

			return this.GetType().ToString();
		}

		/// <inheridoc/>
		public override bool MustHaveExclusiveAccess
		{
			get
			{
				return false;
			}
		}

		/// <inheridoc/>
		public override bool IsEnabled
		{
			get
			{
				// Follows the internal-job switch in configuration, whatever the value of
				// ProcessInternalJobsOnly.
				return _configuration.CurrentConfiguration.EnableInternalJobProcessing;
			}
		}

		/// <inheridoc/>
		public override bool DoMonitor
		{
			get
			{
				return true;
			}
		}

    /// <summary>
    /// Writes straight to the shared lazy logger, without the DoLogging check that RunJobArray
    /// applies.
    /// </summary>
    public static void Log(string sEntry)
		{
			_loggerFacade.Value.Log(sEntry);
		}
	}
}
