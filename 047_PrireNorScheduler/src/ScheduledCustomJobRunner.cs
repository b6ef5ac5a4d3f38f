/*
 * Loads every metadata job from the database once and hands them to a JobScheduler, each wrapped
 * in CustomJobScheduled. Later calls do nothing. The first load is guarded by double-checked
 * locking on an instance lock. The loaded flag is set only after scheduling succeeds, so a failed
 * load is logged and retried on the next call. Each wrapper reports the job's NextRunTime as its
 * interval and runs the job through the generic job processor. It asks to be rescheduled unless
 * that time is DateTime.MinValue or DateTime.MaxValue.
 */
using Prirenor.Injection;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using PrireNor.Scheduler.Job.JobAdapter;
using System;
using System.Linq;
using System.Threading;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// This class implements <see cref="ISchedulableJobRunner"/> and loads all the custom jobs once,
    /// scheduling each one to run at its next run time.
    /// </summary>
    public class ScheduledCustomJobRunner : ISchedulableJobRunner
    {
        #region Attributes
        /// <summary>
        /// Becomes true only after Schedule returns, so an exception leaves it false and the next
        /// call reloads.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Lazy, so the logger is resolved only when an exception is first logged.
        /// </summary>
        private Lazy<ILoggerFacade> _loggerFacade = new Lazy<ILoggerFacade>(() => ServiceLocator.GlobalLazyComponentForLegacyCode<ILoggerFacade>.Service);
        /// <summary>
        /// Holds the scheduled wrappers for the life of this runner.
        /// </summary>
        private readonly JobScheduler<CustomJobScheduled> _scheduler = new JobScheduler<CustomJobScheduled>();

        #endregion



        /// <summary>
        /// Mirrors the data-job loader in QueuedJobRunner but uses the Metadata content type and
        /// the all-jobs query. The enabled flag is read from jobEnabled rather than fixed at false.
        /// </summary>
        private CJob[] GetAllJobsForRunning()
        {
            CJobAdapterDA jobAdapterDa = CJobFactory.CreateJobDAImproved(Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Metadata);

            CJob[] arrJobs = null;
            System.Data.DataSet ds = jobAdapterDa.GetAllJobsForRunning();
            if (ds == null)
                return new CJob[0];

            arrJobs = new CJob[ds.Tables["JOBS"].Rows.Count];

            int i = 0;
            foreach (System.Data.DataRow row in ds.Tables["JOBS"].Rows)
            {
                // Null columns get the same fallbacks as elsewhere. A null jobNextRunTime becomes
                // DateTime.MinValue, which later makes DoReschedule return false.
                arrJobs[i] =
                    CJobFactory.CreateJob(Prirenor.UtilCommon.Scheduler.Enum.JobContentType.Metadata,
                    Convert.ToInt32(row["idJob"]),
                                          (string)row["jobName"],
                                          row["jobDescription"] != DBNull.Value ? (string)row["jobDescription"] : (string)row["jobName"],
                                          (Prirenor.UtilCommon.Scheduler.Enum.JobType)int.Parse(row["jobType"].ToString()),
                                          (DateTime)row["jobCreationDate"],
                                          Convert.ToBoolean(row["jobEnabled"]),
                                          row["idCreatorUser"] != DBNull.Value ? Convert.ToInt32(row["idCreatorUser"]) : -1,
                                          row["jobNextRunTime"] != DBNull.Value ? (DateTime)row["jobNextRunTime"] : DateTime.MinValue,
                                          row["idCase"] != DBNull.Value ? Convert.ToInt32(row["idCase"]) : -1,
                                          row["idWorkItem"] != DBNull.Value ? Convert.ToInt64(row["idWorkItem"]) : -1);

                foreach (System.Data.DataRow scheduleRow in row.GetChildRows("FK_JOB_JOBSCH"))
                {
                    arrJobs[i].AttachSchedule(
                        Convert.ToInt32(scheduleRow["idJobSchedule"]),
                        (string)scheduleRow["schName"],
                        Convert.ToBoolean(scheduleRow["schRecurring"]),
                        (DateTime)scheduleRow["schStartDate"],
                        scheduleRow["schOccurs"] != DBNull.Value ? Convert.ToInt32(scheduleRow["schOccurs"]) : -1,
                        scheduleRow["idSchType"] != DBNull.Value ? Convert.ToInt32(scheduleRow["idSchType"]) : -1);
                }

                // Step rows get the same null fallbacks: the name for the description, null for
                // the code and 0 for the run-as user.
                foreach (System.Data.DataRow stepRow in row.GetChildRows("FK_JOB_JOBSTEP"))
                {
                    arrJobs[i].AttachStep(
                        Convert.ToInt32(stepRow["idJobStep"]),
                        (string)stepRow["jsName"],
                        stepRow["jsDescription"] != DBNull.Value ? (string)stepRow["jsDescription"] : (string)stepRow["jsName"],
                        stepRow["jsCode"] != DBNull.Value ? (string)stepRow["jsCode"] : null,
                        stepRow["idRunAsUser"] != DBNull.Value ? Convert.ToInt32(stepRow["idRunAsUser"]) : 0,
                        Convert.ToByte(stepRow["jsOrder"]),
                        (Prirenor.UtilCommon.Scheduler.Enum.OnEndStep)Convert.ToInt32((stepRow["OnStepSuccess"]).ToString()),
                        (Prirenor.UtilCommon.Scheduler.Enum.OnEndStep)Convert.ToInt32((stepRow["OnStepFailure"]).ToString()));
                }
                i++;
            }

            return arrJobs;
        }



        #region Jobs Methods

        /// <summary>
        /// Runs all the current jobs for current datetime
        /// </summary>
        void ISchedulableJobRunner.RunCurrentJobs()
        {
            try
            {
                // The unlocked check lets every call after a successful load return without taking
                // the lock.
                if (_loaded == false)
                {
                    lock (_lockObject)
                    {
                        // Rechecked inside the lock so two concurrent first calls cannot both load
                        // and schedule the jobs.
                        if (_loaded == false)
                        {
                            var data = GetAllJobsForRunning();
                            // Select is deferred, so the wrappers are created only as Schedule
                            // enumerates the sequence.
                            _scheduler.Schedule(data.Select(job => new CustomJobScheduled(job)));
                            _loaded = true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs and swallows the exception. _loaded stays false, so the load is retried.
                _loggerFacade.Value.RegisterEventLog(ex);
            }
        }

        /// <summary>
        /// Shows the log information.
        /// </summary>
        /// <returns>System.String.</returns>
        string ISchedulableJobRunner.ShowLogInfo()
        {
            // The log text is the runtime type name.
            return GetType().ToString();
        }

        /// <summary>
        /// Gets a value indicating whether [do monitor].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [do monitor]; otherwise, <c>false</c>.
        /// </value>
        bool ISchedulableJobRunner.DoMonitor
        {
            get
            {
                // Always monitored.
                return true;
            }
        }

        #endregion Jobs Methods

        #region Properties
        #region ISchedulableJobRunner Members

        /// <summary>
        /// Gets a value indicating whether [must have exclusive access].
        /// </summary>
        /// <value>
        /// <c>true</c> if [must have exclusive access]; otherwise, <c>false</c>.
        /// </value>
        bool ISchedulableJobRunner.MustHaveExclusiveAccess => false;

        /// <summary>
        /// Determines whether enabled
        /// </summary>
        bool ISchedulableJobRunner.IsEnabled => true;

        #endregion

        #endregion
        /// <summary>
        /// An instance field, so separate runner instances each perform their own load.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Adapts a CJob to IJobScheduled for the JobScheduler.
        /// </summary>
        private class CustomJobScheduled : IJobScheduled
        {
            private CJob _job;

            public CustomJobScheduled(CJob job)
            {
                _job = job;
            }
            public DateTime NextInterval
            {
                get
                {
                    // The job's stored next run time is used directly as the scheduling interval.
                    return _job.NextRunTime;
                }
            }

            public void DoAction()
            {
                // The processor is resolved on every run rather than cached.
                var genericJobProcessor = ServiceLocator.GlobalLazyComponentForLegacyCode<IGenericJobProcessor>.Service;
                // Each run gets a new, unsignaled ManualResetEvent, and nothing in this class
                // waits on it.
                genericJobProcessor.RunSingleJob(_job, new ManualResetEvent(false));
            }

            public bool DoReschedule()
            {
                // A job whose next run time is DateTime.MinValue, as set when jobNextRunTime was
                // null, or DateTime.MaxValue is not rescheduled. Any other value keeps it
                // scheduled.
                return _job.NextRunTime != DateTime.MaxValue && _job.NextRunTime != DateTime.MinValue;
            }
        }
    }
}
