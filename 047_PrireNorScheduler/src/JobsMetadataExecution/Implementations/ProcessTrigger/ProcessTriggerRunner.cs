/*
 * Runs pending process triggers. RunCurrentJobs asks the data manager for the triggers pending to
 * run, and when there is at least one it marks the whole batch with RunningStatus. It then hands
 * each trigger in turn to the processor that the factory returns for the ProcessTrigger type. The
 * pending and status state sits behind the data manager, and the runner keeps none between calls.
 */
using PrireNor.PAL;
using PrireNor.Scheduler.Execution.Triggers;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger;
using Prirenor.EntityManager.Services.Triggers;

using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.ProcessTrigger
{
    public class ProcessTriggerRunner : Prirenor.UtilCommon.Scheduler.Interfaces.IJobExecution
    {
        private readonly IDataTriggerDataManager _dataTriggerDataManager;
        private readonly IProcessActionExecutionFactory _actionExecutionFactory;
        private readonly IScopeManager _scopeManager;
        private readonly ITriggerService _triggerService;
        private readonly ITriggerProcessorFactory _triggerProcessorFactory;

        /// <summary>
        /// Status of a running trigger
        /// </summary>
        private const int RunningStatus = 1;

        /// <summary>
        /// Inicia una nueva instancia de <see cref="ProcessTriggerRunner"/> class.
        /// </summary>
        public ProcessTriggerRunner(
            IDataTriggerDataManager dataTriggerDataManager,
            IProcessActionExecutionFactory actionExecutionFactory,
            IScopeManager scopeManager,
            ITriggerService triggerService,
            ITriggerProcessorFactory triggerProcessorFactory)
        {
            _dataTriggerDataManager = dataTriggerDataManager;
            _actionExecutionFactory = actionExecutionFactory;
            _scopeManager = scopeManager;
            _triggerService = triggerService;
            _triggerProcessorFactory = triggerProcessorFactory;
        }

        /// <summary>
        /// Runs the current jobs.
        /// </summary>
        public void RunCurrentJobs()
        {
            // The batch is marked running inside the fetch, before any trigger is processed; an
            // empty fetch skips the status update and the loop does nothing.
            var jobsPending = GetDataTriggersJobsWaitingForRun();
            LoopThroughEventToExecute(jobsPending);
        }

        /// <summary>
        /// Always true, so the runner never reports itself disabled.
        /// </summary>
        public bool IsEnabled => true;

        /// <summary>
        /// Gets the Processes triggers jobs pending to run.
        /// </summary>
        /// <returns>A list of DataTriggerJobRunning</returns>
        private List<DataTriggerJobRunning> GetDataTriggersJobsWaitingForRun()
        {
            // Every trigger in the returned list is updated in a single call below, with
            // RunningStatus and the flag false.
            List<DataTriggerJobRunning> dataTriggersToExecute = _dataTriggerDataManager.GetProcessTriggersJobsPendingToRun();

            if (dataTriggersToExecute.Any())
            {
                UpdateDataTriggersJobsToRunningStatus(dataTriggersToExecute);
            }

            return dataTriggersToExecute;
        }

        /// <summary>
        /// Updates the data triggers jobs to running status.
        /// </summary>
        /// <param name="dataTriggersToExecute">The data triggers to execute.</param>
        private void UpdateDataTriggersJobsToRunningStatus(List<DataTriggerJobRunning> dataTriggersToExecute)
        {
            _dataTriggerDataManager.UpdateDataTriggersRunningStatus(dataTriggersToExecute, RunningStatus, false);
        }

        private void LoopThroughEventToExecute(List<DataTriggerJobRunning> dataTriggers)
        {
            // Called actions
            if (dataTriggers.Any())
            {
                foreach (var dataTrigger in dataTriggers)
                {
                    // A processor is requested from the factory for each trigger, and triggers run
                    // one after another in list order; an exception from one ends the loop for the
                    // rest.
                    _triggerProcessorFactory.GetInstance(Prirenor.Interfaces.Jobs.TriggerType.ProcessTrigger).ProcessTrigger(dataTrigger);
                }
            }
        }
    }
}
