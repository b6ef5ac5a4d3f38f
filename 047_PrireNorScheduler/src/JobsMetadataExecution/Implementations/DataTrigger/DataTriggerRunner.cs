/*
 * Runs pending data-trigger jobs. It loads the jobs waiting to run and marks them all as running
 * (status 1). Then it looks up each job's trigger definition by entity and trigger GUID. Each job
 * with a definition goes to the single data-trigger processor on a background task. A job whose
 * definition was not found gets status 3 and a retry count one higher, and is flagged as finished.
 * The tasks are started but not awaited, so RunCurrentJobs returns before processing completes,
 * and exceptions thrown inside them are not seen here.
 */
using System.Linq;
using System.Collections.Generic;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
using Prirenor.BusinessEntities.Triggers;
using PrireNor.Scheduler;
using PrireNor.Scheduler.Execution.Triggers;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Interfaces.Jobs;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Threading.Tasks;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    public class DataTriggerRunner : IJobExecution
    {
        #region Variables
        private readonly IDataTriggerDataManager _dataTriggerDataManager;
        private readonly ITriggerService _triggerService;
        private readonly ITriggerProcessorFactory _triggerProcessorFactory;
        /// <summary>
        /// Process status codes written to the job records: 1 when a batch is claimed, 3 when a
        /// job's trigger definition is missing.
        /// </summary>
        private const int RunningStatus = 1;
        private const int EndRunningStatus = 2;
        private const int RetriedStatus = 3;
        private const int ExecutionMaxRetries = 10;
        #endregion
        
        #region Constructors
        public DataTriggerRunner(IDataTriggerDataManager dataTriggerDataManager, ITriggerService triggerService, ITriggerProcessorFactory triggerProcessorFactory)
        {
            _dataTriggerDataManager = dataTriggerDataManager;
            _triggerService = triggerService;
            _triggerProcessorFactory = triggerProcessorFactory;
        }
        #endregion

        #region Public Methods
        public void RunCurrentJobs()
        {
            var dataTriggersPending = GetDataTriggersJobsWaitingForRun();
            var dataTriggersForRun = GetDataTriggersForRun(dataTriggersPending);
            LoopThroughEventToExecute(dataTriggersForRun);
        }

        public bool IsEnabled
        {
            get { return true;}
        }
        #endregion

        #region Private methods

        private List<DataTriggerJobRunning> GetDataTriggersJobsWaitingForRun()
        {
            var dataTriggersJobsRunning = _dataTriggerDataManager.GetDataTriggersJobsPendingToRun();
            // The status update is skipped for an empty batch. The same list is returned either
            // way, so later steps always get a non-null list.
            if (dataTriggersJobsRunning.Any())
            {
                UpdateDataTriggersJobsToRunningStatus(dataTriggersJobsRunning);
            }
            return dataTriggersJobsRunning;
        }

        private void UpdateDataTriggersJobsToRunningStatus(List<DataTriggerJobRunning> dataTriggersToExecute)
        {
            var run = RunningStatus;
            // The whole batch is marked running before any trigger is looked up or dispatched.
            _dataTriggerDataManager.UpdateDataTriggersRunningStatus(dataTriggersToExecute, run, false);
        }

        private List<DataTriggerJobRunning> GetDataTriggersForRun(List<DataTriggerJobRunning> dataTriggerJobsRunning)
        {
            if (dataTriggerJobsRunning.Any())
            {
                foreach (var dataTriggerRunning in dataTriggerJobsRunning)
                {
                    // The definition is attached to the job object itself, and it can be null.
                    // Null is how the next step tells dispatchable jobs from missing ones.
                    var dataTrigger = _triggerService.GetDataTrigger(dataTriggerRunning.EntityGuid, dataTriggerRunning.DataTriggerGUID);
                    dataTriggerRunning.DataTrigger = dataTrigger;
                }
            }
            return dataTriggerJobsRunning;
        }

        private void LoopThroughEventToExecute(List<DataTriggerJobRunning> dataTriggers)
        {
            // Returning early on an empty list avoids asking the factory for a processor when
            // there is no work.
            if (!dataTriggers.Any()) return;
            
            // A single processor instance is shared by every task started in the loop below.
            var triggerProcessor = _triggerProcessorFactory.GetInstance(TriggerType.DataTrigger);

            foreach (var dataTrigger in dataTriggers)
            {
                if (dataTrigger.DataTrigger != null)
                {
                    // The foreach variable is a fresh variable on each iteration, so each task
                    // gets its own job. Completion and status updates for these jobs are left to
                    // the processor.
                    Task.Factory.StartNew(()=> triggerProcessor.ProcessTrigger(dataTrigger));
                }
                else
                {
                    // For example, a job with RetryingCount 2 is written back with status 3 and a
                    // count of 3, and finished is set to true.
                    var triggerStatus = BuildDataTriggerStatus(
                        RetriedStatus, 
                        (Convert.ToInt32(dataTrigger.RetryingCount) + 1), 
                        true);
                    UpdateDataTriggerStatusPostExecution(dataTrigger, triggerStatus);
                    
                }
            }
        }

        private DataTriggerStatus BuildDataTriggerStatus(int status, int retryingCount, bool finishDataTrigger)
        {
            return new DataTriggerStatus
                       {
                           ProcessStatus = status,
                           RetryingCount = retryingCount,
                           FinishDataTrigger = finishDataTrigger
                       };
        }

        /// <summary>
        /// Writes the process status and retry count first, then the executed flag, as two separate
        /// data-manager calls.
        /// </summary>
        private void UpdateDataTriggerStatusPostExecution(DataTriggerJobRunning dataTriggerRunning, DataTriggerStatus dataTriggerStatus)
        {
            _dataTriggerDataManager.UpdateDataTriggerRunningStatus(dataTriggerRunning.IdJob,
                                                                   dataTriggerStatus.ProcessStatus,
                                                                   true,
                                                                   dataTriggerStatus.RetryingCount);
            _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(dataTriggerRunning.IdJob, dataTriggerStatus.FinishDataTrigger);
        }
        #endregion
    }
}
