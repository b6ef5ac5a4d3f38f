/*
 * Dispatches internal workflow jobs to the thread pool in batches until the data store returns
 * none or CJobThreadCounter shows no free slots. RunCurrentJobs converts the current time with
 * CTimeZoneManager, loads due jobs from the job data adapter into CJob objects with their
 * schedules and steps, and queues each one. A setting read in the constructor decides whether each
 * work item goes straight to IGenericJobProcessor.RunCustomJob or through
 * RunCustomJobUsingThreadCounter, which brackets it with counter changes. The batch size grows
 * with the number of free slots.
 */
using System;
using System.Data;
using System.Threading;

using PrireNor.Defs;

using PrireNor.EntityManager;
using Prirenor.UtilCommon.Scheduler.Enum;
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
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// Runs the internal workflow jobs set for service execution using the thread pool
    /// </summary>
    public class CThreadedJobRunner : BaseSchedulableJobRunner 
    {
		#region Fields 

		/// <summary>
		/// Snapshot of CJobThreadCounter.AvailableThreads taken on each loop pass;
		/// CalculateAmountOfJobsToRetrieveThisRun reads it.
		/// </summary>
		private int iAvailableThreads;

		/// <summary>
		/// Read once at construction; a failure to read the setting is swallowed and leaves the
		/// flag false.
		/// </summary>
		private bool enableThreadCounterOptimization;

		private bool timerExecutionWithMaintenanceTask;

		/// <summary>
		/// The logger is lazy per instance and the event log service is lazy and static, so each is
		/// resolved on first use.
		/// </summary>
		private readonly System.Lazy<ILoggerFacade> _loggerFacade = new System.Lazy<ILoggerFacade>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service);
		private static readonly System.Lazy<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService> _eventLogService = new System.Lazy<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service);

		#endregion
		
		#region constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public CThreadedJobRunner(ISchedulerConfigurationService configuration) : base(configuration)
		{
			int iMaxThreads = configuration.CurrentConfiguration.InternalJobConfiguration.MaxThreads;

			// Only a positive limit replaces the counter's static MaxThreads.
			if (iMaxThreads > 0)
			{
				CJobThreadCounter.MaxThreads = iMaxThreads;
			}

			try
			{
				enableThreadCounterOptimization = CSettingsFactory.GetValue<bool>("EnableThreadCounterOptimization", false);
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Process all internal jobs
		/// </summary>
		public override void RunCurrentJobs()
        {
			try
            {
				CSystemJobsTimeRangesHelper timeRangeHelper = new CSystemJobsTimeRangesHelper();
				timerExecutionWithMaintenanceTask = CSettingsFactory.GetValue<bool>("TimerExecutionWithMaintenanceTask", false);

				// Skips the tick while the asynchronous close job runs, unless the setting, reread
				// on every call, forces timer execution.
				bool runJobs = timeRangeHelper.IsNotRunningAsynchCloseJob() || timerExecutionWithMaintenanceTask;

				if (runJobs)
				{
					//Process jobs until all have been dispatched
					bool bProcessing = true;
					// The loop ends when no slot is free, leaving jobs null, or when the query
					// returns an empty array.
					while (bProcessing)
					{
						//Get configuration and load variables
						iAvailableThreads = CJobThreadCounter.AvailableThreads;

						// Processes jobs
						Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobs = null;
						if (iAvailableThreads > 0)
						{
							// Recomputed on each pass, so every query uses the current time as
							// converted by ClientDateToServerDate for the process's Olson time
							// zone.
							DateTime timeOfEven = new CTimeZoneManager(string.Empty, OlsonTimeZone.CurrentTimeZone.Name).ClientDateToServerDate(DateTime.Now);
							jobs = GetJobsForRunning(timeOfEven);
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
				// Errors are diagnosed and written to the event log; nothing is rethrown.
				registerEventLog(ex);
			}
		}

		#region TextJobs
		/// <summary>
		/// Execute a group of internal jobs in a sequence.
		/// </summary>
		/// <param name="arrJobs">Job array</param>
		private void RunCustomJobArray(Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] arrJobs)
		{

			string sText;
			sText = "Job count to process: " + arrJobs.Length;
			// The job count is always traced, but the logger sees it only when DoLogging is set.
			CHelperTrace.LogSchedulerInfo(sText);
			if (_configuration.CurrentConfiguration.DoLogging)
			{
				_loggerFacade.Value.Log(sText);
			}

			WaitCallback pointerToQueueUserWorkItem = new WaitCallback(ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service.RunCustomJob);

			// With the optimization on, each item is wrapped so the counter tracks running jobs;
			// otherwise the processor's RunCustomJob is queued directly and this runner makes no
			// counter calls.
			if (enableThreadCounterOptimization)
			{
				pointerToQueueUserWorkItem = new WaitCallback(RunCustomJobUsingThreadCounter);
			}
			else
			{
				pointerToQueueUserWorkItem = new WaitCallback(ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service.RunCustomJob);
			}

			foreach (var job in arrJobs)
			{
				try
				{
					// If the pool cannot queue the item, it throws OutOfMemoryException and that
					// job is dropped from this batch.
					ThreadPool.QueueUserWorkItem(pointerToQueueUserWorkItem, job);
				}
				catch (OutOfMemoryException)
				{
					// ignore: there are no more threads available
				}

				
			}
		}

		/// <summary>
		/// Static, so it can serve as a WaitCallback without an instance; finally restores the
		/// counter even when the processor throws.
		/// </summary>
		public static void RunCustomJobUsingThreadCounter(object objJob)
		{
			var job = (Prirenor.UtilCommon.Scheduler.Interfaces.CJob)objJob;

			try
			{
				CJobThreadCounter.IncrementCount();

				ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service.RunCustomJob(job);
			}
			finally
			{
				CJobThreadCounter.DecrementCount();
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
			// The logging settings are built for each job from the current DoLogging value, with a
			// processed count of zero.
			var logSettings = new LogSettings() { logging = _configuration.CurrentConfiguration.DoLogging, iJobProcessedCount = 0 };

			try
			{
				// The increment comes before the job-type check, so the early return for a
				// disabled type still passes through the decrement in finally.
				CJobThreadCounter.IncrementCount();

				if (!jobMgr.isJobTypeEnabled(job.Type))
				{
					return;
				}

				ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobProcessor>.Service.ProcessJob(job, logSettings);
			}
			finally
			{
				CJobThreadCounter.DecrementCount();
			}
		}
		#endregion

		/// <summary>
		/// Load the internal workflow jobs that must run
		/// </summary>
		/// <param name="dFromDate"></param>
		/// <returns></returns>
		private Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] GetJobsForRunning(DateTime dFromDate)
		{
			// Jobs are always read in the Data content form.
			CJobAdapterDA jobDA = CJobFactory.CreateJobDA(JobContentType.Data);

			Prirenor.UtilCommon.Scheduler.Interfaces.CJob[] jobArray = null;

			// The batch size scales with the number of free slots.
			int numJobsToRetrieve = CalculateAmountOfJobsToRetrieveThisRun();

			DataSet set = jobDA.GetJobsForRunning(dFromDate, numJobsToRetrieve);

			// A null DataSet means no jobs and yields an empty array, which ends the dispatch
			// loop.
			if (set == null)
			{
				return new Prirenor.UtilCommon.Scheduler.Interfaces.CJob[0];
			}

			// The DataSet must contain a JOBS table; the array length equals its row count, and
			// counter fills the array in row order.
			jobArray = new Prirenor.UtilCommon.Scheduler.Interfaces.CJob[set.Tables["JOBS"].Rows.Count];
			int counter = 0;

			foreach (DataRow rowjob in set.Tables["JOBS"].Rows)
			{

				// Nullable columns fall back: a missing description uses jobName, a missing
				// creator, case or work item becomes -1, and a missing next run time becomes
				// DateTime.MinValue. jobType is parsed from its text form.
				jobArray[counter] = CJobFactory.CreateJob(
						JobContentType.Data,
						Convert.ToInt32(rowjob["idJob"]),
						(string)rowjob["jobName"],
						rowjob["jobDescription"] != DBNull.Value ? (string)rowjob["jobDescription"] : (string)rowjob["jobName"],
						(JobType)(int.Parse(rowjob["jobType"].ToString())),
						(DateTime)rowjob["jobCreationDate"],
						Convert.ToBoolean(rowjob["jobEnabled"]),
						rowjob["idCreatorUser"] != DBNull.Value ? Convert.ToInt32(rowjob["idCreatorUser"]) : -1,
						rowjob["jobNextRunTime"] != DBNull.Value ? (DateTime)rowjob["jobNextRunTime"] : DateTime.MinValue,
						rowjob["idCase"] != DBNull.Value ? Convert.ToInt32(rowjob["idCase"]) : -1,
						rowjob["idWorkItem"] != DBNull.Value ? Convert.ToInt64(rowjob["idWorkItem"]) : -1
					   );

				// Schedules are the child rows reached through the FK_JOB_JOBSCH relation; a
				// missing occurrence count or schedule type becomes -1.
				foreach (DataRow rowSchedule in rowjob.GetChildRows("FK_JOB_JOBSCH"))
				{
					jobArray[counter].AttachSchedule(
							Convert.ToInt32(rowSchedule["idJobSchedule"]),
							(string)rowSchedule["schName"],
							Convert.ToBoolean(rowSchedule["schRecurring"]),
							(DateTime)rowSchedule["schStartDate"],
							rowSchedule["schOccurs"] != DBNull.Value ? Convert.ToInt32(rowSchedule["schOccurs"]) : -1,
							rowSchedule["idSchType"] != DBNull.Value ? Convert.ToInt32(rowSchedule["idSchType"]) : -1);

				}

				// Steps come through FK_JOB_JOBSTEP. A missing code becomes null and a missing
				// run-as user becomes 0, and jsOrder goes through Convert.ToByte, so a value
				// outside 0 to 255 throws OverflowException.
				foreach (DataRow rowSteps in rowjob.GetChildRows("FK_JOB_JOBSTEP"))
				{
					jobArray[counter].AttachStep(
							Convert.ToInt32(rowSteps["idJobStep"]),
							(string)rowSteps["jsName"],
							rowSteps["jsDescription"] != DBNull.Value ? (string)rowSteps["jsDescription"] : (string)rowSteps["jsName"],
							rowSteps["jsCode"] != DBNull.Value ? (string)rowSteps["jsCode"] : null,
							rowSteps["idRunAsUser"] != DBNull.Value ? Convert.ToInt32(rowSteps["idRunAsUser"]) : 0,
							(int)Convert.ToByte(rowSteps["jsOrder"]),
							(OnEndStep)Convert.ToInt32(rowSteps["OnStepSuccess"].ToString()),
							(OnEndStep)Convert.ToInt32(rowSteps["OnStepFailure"].ToString()));
				}
				// Advanced only after the job and all its child rows are attached.
				counter++;
			}

			return jobArray;
		}

		private int CalculateAmountOfJobsToRetrieveThisRun()
		{
			const int numJobsRetrievedByAvailableThreads = 5;
			const int minJobsToRetreive = 20;

			// Five jobs per free slot with a floor of 20: 3 free slots give max(15, 20) = 20, and
			// 10 free slots give 50.
			return Math.Max(iAvailableThreads * numJobsRetrievedByAvailableThreads, minJobsToRetreive);
		}

		/// <summary>
		/// Extracts the exception text and writes it to the event log under the scheduler service
		/// name.
		/// </summary>
		private void registerEventLog(Exception ex)
		{
			string sAuxMsg = UtilServer.ExtractException(ex);
			_eventLogService.Value.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), sAuxMsg);
		}

		#endregion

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
				// Follows the internal-job switch in configuration.
				return _configuration.CurrentConfiguration.EnableInternalJobProcessing;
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
