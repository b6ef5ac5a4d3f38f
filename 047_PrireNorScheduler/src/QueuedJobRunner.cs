/*
 * Polls the database for data jobs that are due and feeds them to a consumer thread through a
 * shared queue. RunCurrentJobs starts a background consumer over the queue, then loops under a
 * static lock. Each pass enqueues jobs found at the current time, with a sleep that resets to 10
 * ms after a productive poll and doubles after an empty one, up to a configured cap. A full queue
 * counts as an empty poll. ForceStop raises the static stop flag and stops the consumer.
 * IsAlreadyStopped reports true once the queue is empty and the consumer has nothing left. Rows
 * from the JOBS table and its schedule and step child relations are turned into CJob objects, with
 * defaults substituted for database nulls.
 */
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Jobs;
using Prirenor.Settings;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using PrireNor.Defs;
using PrireNor.Scheduler.Job;
using PrireNor.Scheduler.Job.DA;
using PrireNor.Scheduler.JobsMetadataExecution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JobContentType = Prirenor.UtilCommon.Scheduler.Enum.JobContentType;
using JobType = Prirenor.UtilCommon.Scheduler.Enum.JobType;
using OnEndStep = Prirenor.UtilCommon.Scheduler.Enum.OnEndStep;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// This class implements <see cref="ISchedulableJobRunner"/> and enqueues the process scheduling jobs that must be run at the current date time,
    /// a consumer thread takes the jobs from the queue and runs them.
    /// </summary>
    public class QueuedJobRunner : ISchedulableJobRunner
    {
        #region Attributes

        /// <summary>
        /// Milliseconds. The setting is in seconds, so the default of 60 gives a 60000 ms cap on
        /// the backoff sleep.
        /// </summary>
        private static int jobWaitInterval;
        /// <summary>
        /// Only tested against zero. A value of zero or less makes RunCurrentJobs skip polling
        /// altogether.
        /// </summary>
        private static int _maxThreadsForJobs;
        /// <summary>
        /// Five times JobWorkingSetSize. The default 10 gives 50, and enqueueing pauses while the
        /// queue holds more than that.
        /// </summary>
        private static int iMaxQueueSize;
        /// <summary>
        /// The same instance is handed to the consumer in the constructor, so producer and consumer
        /// share it.
        /// </summary>
        private readonly ProcessJobQueue<CJob> _jobQueue;
        /// <summary>
        /// Runs on the thread started in RunCurrentJobs and is stopped by ForceStop or by a failed
        /// poll.
        /// </summary>
        private readonly ProcessJobConsumer _jobConsumer;

        /// <summary>
        ///General setting, stop all the jobs of the scheduler
        /// </summary>
        internal static bool StopProcessing = false;

        /// <summary>
        /// Gateway of the job runners 
        /// </summary>
        private static object gateway;

        /// <summary>
        /// Indicates whether the runner is enqueuing jobs
        /// </summary>
        private bool running;
        #endregion

        #region Settings

        //Method to init the Job runner
        static QueuedJobRunner()
        {
            // The lock is static, so the polling loops of all instances are serialized on this one
            // object.
            gateway = new object();
            jobWaitInterval = CSettingsFactory.Settings.GetValue<int>("SchedulerMaxJobWaitInterval",60) * 1000;
            _maxThreadsForJobs = CSettingsFactory.Settings.GetValue<int>("MaxThreadsForJobs",2);
            iMaxQueueSize = CSettingsFactory.Settings.GetValue<int>("JobWorkingSetSize",10) * 5;
        }

        /// <summary>
        /// Each instance gets its own queue and a consumer bound to that queue.
        /// </summary>
        public QueuedJobRunner()
        {
            _jobQueue = new ProcessJobQueue<CJob>();
            _jobConsumer = new ProcessJobConsumer(_jobQueue);
        }

        #endregion Settings

        #region Jobs Methods

        /// <summary>
        /// Adds the jobs to queue.
        /// </summary>
        /// <param name="jobList">The job list.</param>
        private void AddJobsToQueue(IEnumerable<CJob> jobList)
        {
            // A null list is ignored.
            if (jobList == null)
                return;

            // Jobs are enqueued in the order the query returned them.
            foreach (var job in jobList)
            {
                _jobQueue.Enqueue(job);
            }
        }

        /// <summary>
        /// Runs all the current jobs for current datetime
        /// </summary>
        public void RunCurrentJobs()
        {
            // Any call that passes this check starts a consumer thread before it tries to take the
            // lock.
            if (running)
                return;
            var jobConsumerThread = new Thread(_jobConsumer.Run);
            // As a background thread, the consumer does not keep the process alive on its own.
            jobConsumerThread.IsBackground = true;
            jobConsumerThread.Start();
            // The starting sleep, in milliseconds, between polls.
            var initTime = 10;

            lock (gateway)
            {
                // Checked again under the lock, because a waiting caller may arrive while another
                // is inside.
                if (running)
                    return;

                running = true;

                // dummy does not need to do anything
                // if MaxThreadsForJobs is setted to zero

                if (_maxThreadsForJobs > 0)
                {
                    // Loops until StopProcessing is set. This class only ever sets that flag to
                    // true.
                    while (!StopProcessing)
                    {
                        try
                        {

                            if (EnqueueJobs())
                            {
                                // A poll that found jobs resets the delay, so the next poll comes
                                // 10 ms later.
                                initTime = 10;
                            }
                            else
                            {
                                if (jobWaitInterval > 0)
                                {
                                    // With the default 60000 ms cap, empty polls sleep 20, 40 and
                                    // so on up to 40960 ms, and the 13th consecutive empty poll
                                    // reaches 60000. With a cap of zero or less the delay stays
                                    // where it is.
                                    initTime = Math.Min(initTime * 2, jobWaitInterval);
                                }
                            }

                            Thread.Sleep(initTime);
                        }
                        catch (Exception)
                        {
                            // Any exception, including the one EnqueueJobs rethrows after logging,
                            // stops the consumer and ends polling.
                            _jobConsumer.stop();
                            break;
                        }
                    }
                }

                // Cleared after the loop so that a later call can start polling again.
                running = false;
            }
        }

        /// <summary>
        /// Forces the stop.
        /// </summary>
        public void ForceStop()
        {
            // Static, so every instance's polling loop exits at its next check.
            StopProcessing = true;

            if (_jobConsumer != null)
            {
                _jobConsumer.stop();
            }
        }

        /// <summary>
        /// Determines whether [is already stopped].
        /// </summary>
        /// <returns>
        /// true if [is already stopped]; otherwise, false.
        /// </returns>
        public bool IsAlreadyStopped()
        {
            // Asks the consumer first. The runner counts as stopped only when the queue is also
            // empty.
            var consumerNotworking = !_jobConsumer.AreThereMoreJobsToProcess();
            return (_jobQueue == null || _jobQueue.Count == 0) && consumerNotworking;
        }

        /// <summary>
        /// Enqueues the jobs.
        /// </summary>
        /// <returns></returns>
        private bool EnqueueJobs()
        {
            try
            {
                // Returning false here counts as an empty poll, so the backoff grows while the
                // queue is full.
                if (_jobQueue.Count > iMaxQueueSize)
                {
                    return false;
                }

                var jobsForRunning = GetJobsForRunning((DateTime.Now));
                AddJobsToQueue(jobsForRunning);
                // True when at least one job was found, which resets the backoff delay.
                return jobsForRunning.Any();
            }
            catch (Exception ex)
            {
                // Logs before rethrowing, so the failure is recorded even though RunCurrentJobs
                // only catches the exception to stop.
                registerEventLog(ex);
                throw ex;
            }
        }

        private IEnumerable<CJob> GetJobsForRunning(DateTime dFromDate)
        {
            // The using block disposes the BATime instance once the query has returned.
            using (_ = new BATime("GetJobs"))
            {
                return GetJobsForRunning(JobContentType.Data, dFromDate);
            }
        }

        /// <summary>
        /// A null DataSet gives an empty array. Database nulls become the job name for a missing
        /// description, -1 for the creator, case and work item, and DateTime.MinValue for the next
        /// run time. The enabled flag is passed as false.
        /// </summary>
        private CJob[] GetJobsForRunning(JobContentType eContentType, DateTime dFromDate)
        {
            CJobAdapterDA jobAdapterDa = CJobFactory.CreateJobDAImproved(eContentType);
            CJob[] arrJobs = null;
            System.Data.DataSet ds = jobAdapterDa.GetJobsForRunningImproved(dFromDate);
            if (ds == null)
                return new CJob[0];

            // The array is sized to the row count, and i follows row order, so each slot holds the
            // job for the matching row.
            arrJobs = new CJob[ds.Tables["JOBS"].Rows.Count];

            int i = 0;
            foreach (System.Data.DataRow row in ds.Tables["JOBS"].Rows)
            {
                arrJobs[i] =
                    CJobFactory.CreateJob(eContentType,
                    Convert.ToInt32(row["idJob"]),
                                          (string)row["jobName"],
                                          row["jobDescription"] != DBNull.Value ? (string)row["jobDescription"] : (string)row["jobName"],
                                          (JobType)int.Parse(row["jobType"].ToString()),
                                          (DateTime)row["jobCreationDate"],
                                          false,
                                          row["idCreatorUser"] != DBNull.Value ? Convert.ToInt32(row["idCreatorUser"]) : -1,
                                          row["jobNextRunTime"] != DBNull.Value ? (DateTime)row["jobNextRunTime"] : DateTime.MinValue,
                                          row["idCase"] != DBNull.Value ? Convert.ToInt32(row["idCase"]) : -1,
                                          row["idWorkItem"] != DBNull.Value ? Convert.ToInt64(row["idWorkItem"]) : -1);

                //*Solo se trabaja las ejecucion de tipo Process_Scheduling
                foreach (System.Data.DataRow scheduleRow in row.GetChildRows("FK_JOB_JOBSCH"))
                {
                    // Null schedule columns schOccurs and idSchType become -1.
                    arrJobs[i].AttachSchedule(
                        Convert.ToInt32(scheduleRow["idJobSchedule"]),
                        (string)scheduleRow["schName"],
                        Convert.ToBoolean(scheduleRow["schRecurring"]),
                        (DateTime)scheduleRow["schStartDate"],
                        scheduleRow["schOccurs"] != DBNull.Value ? Convert.ToInt32(scheduleRow["schOccurs"]) : -1,
                        scheduleRow["idSchType"] != DBNull.Value ? Convert.ToInt32(scheduleRow["idSchType"]) : -1);
                }

                foreach (System.Data.DataRow stepRow in row.GetChildRows("FK_JOB_JOBSTEP"))
                {
                    // A missing step description falls back to the step name, missing code becomes
                    // null, and a missing run-as user becomes 0. OnStepSuccess and OnStepFailure
                    // are parsed from text into OnEndStep.
                    arrJobs[i].AttachStep(
                        Convert.ToInt32(stepRow["idJobStep"]),
                        (string)stepRow["jsName"],
                        stepRow["jsDescription"] != DBNull.Value ? (string)stepRow["jsDescription"] : (string)stepRow["jsName"],
                        stepRow["jsCode"] != DBNull.Value ? (string)stepRow["jsCode"] : null,
                        stepRow["idRunAsUser"] != DBNull.Value ? Convert.ToInt32(stepRow["idRunAsUser"]) : 0,
                        Convert.ToByte(stepRow["jsOrder"]),
                        (OnEndStep)Convert.ToInt32((stepRow["OnStepSuccess"]).ToString()),
                        (OnEndStep)Convert.ToInt32((stepRow["OnStepFailure"]).ToString()));
                }
                i++;
            }

            return arrJobs;
        }

        /// <summary>
        /// A setting value of exactly "1" gives a timestamp with milliseconds. Any other value uses
        /// DateTime's default culture format.
        /// </summary>
        private static string FormattedDateNow()
        {
            var format = CSettingsFactory.Settings["EnabledMillisecondsTrace"] == "1" ? "yyyy-MM-dd HH:mm:ss.fff" : string.Empty;

            return !string.IsNullOrEmpty(format) ? DateTime.Now.ToString(format) : DateTime.Now.ToString();
        }

        /// <summary>
        /// Registers the event log.
        /// </summary>
        /// <param name="ex">The exception.</param>
        private void registerEventLog(Exception ex)
        {
            // The exception text comes from UtilServer and is written under the scheduler service
            // name.
            string strMessage = UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), strMessage);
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
        bool ISchedulableJobRunner.MustHaveExclusiveAccess
        {
            // Returns false, the same value as the other runners here.
            get { return false; }
        }

        /// <summary>
        /// Determines whether enabled
        /// </summary>
        bool ISchedulableJobRunner.IsEnabled
        {
            // Always enabled; the static stop flag and the thread setting control it instead.
            get { return true; }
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
        #endregion

        #endregion
    }
}
