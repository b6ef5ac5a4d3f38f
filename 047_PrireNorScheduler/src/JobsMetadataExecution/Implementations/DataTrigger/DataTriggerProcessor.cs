/*
 * Runs every action of a running data trigger and then records one status for the whole trigger.
 * RunActionsAndUpdatePostExecution casts the trigger and asks the inherited factory for an
 * executor for each action type. RunAction runs and logs each action, and turns an exception into
 * a retry status. The chosen status is then written through the inherited data manager in two
 * calls: the running-status update first, then the executed update.
 */
namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    using PrireNor.Log;
    using PrireNor.PAL;
    using PrireNor.Scheduler.Execution;
    using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger;
    using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
    using LanguageExt;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Prirenor.Injection;
    using Prirenor.Injection.Attributes;
    using Prirenor.Metadata.Scheduler;
    using Prirenor.UtilCommon;
    using DataTrigger = Prirenor.Metadata.Scheduler.DataTrigger.DataTrigger;
    using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;
    using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects;

    /// <summary>
    /// This class will be removed soon
    /// </summary>
    [Obsolete("This class will be removed soon")]
    public class DataTriggerProcessor : BaseDataTriggerProcessor
    {
        private const int RunningStatus = 1;
        private const int EndRunningStatus = 2;
        private const int RetriedStatus = 3;
        /// <summary>
        /// A failing run sets the retry count to the stored count plus one, and the trigger is
        /// finished once that value is above this limit.
        /// </summary>
        private const int ExecutionMaxRetries = 10;

        public DataTriggerProcessor(
            IScopeManager scopeManager,
            IActionExecutionFactory actionExecutionFactory,
            IDataTriggerDataManager dataTriggerDataManager)
            : base(scopeManager, actionExecutionFactory, dataTriggerDataManager)
        {
        }

        /// <summary>
        /// Actions run in order and result keeps the first failing action's status, so a failure in an
        /// earlier action is not overwritten by a later success.
        /// </summary>
        protected override void RunActionsAndUpdatePostExecution(Trigger triggerInfo, IScopeable scope)
        {
            // If the trigger has no actions, result stays null and the trigger is finished as run.
            DataTriggerStatus result = null;

            // Throws InvalidCastException when the trigger is not a DataTriggerJobRunning.
            var dataTrigger = (DataTriggerJobRunning)triggerInfo;

            foreach (var action in dataTrigger.DataTrigger.Actions)
            {
                var actionType = action.ActionType;
                // An exception from GetInstance is not caught here, so it leaves the method before
                // any status is written.
                var actionInstance = _actionExecutionFactory.GetInstance(actionType);

                // Every action still runs after an earlier one has failed; only which result is
                // stored depends on earlier failures.
                var actionResult = RunAction(action, scope, actionInstance, dataTrigger);
                if (result == null || result.ProcessStatus != RetriedStatus)
                {
                    result = actionResult;
                }
            }

            UpdateDataTriggerStatusPostExecution(dataTrigger, result ?? BuildDataTriggerStatus(EndRunningStatus, Convert.ToInt32(dataTrigger.RetryingCount), true));
        }

        /// <summary>
        /// On success the retry count is kept and the trigger is finished. On failure the count
        /// goes up by one and the trigger is finished only past the limit. The log call in the try
        /// block is also covered by the catch, so an exception from it is handled as an action
        /// failure and logged a second time.
        /// </summary>
        private DataTriggerStatus RunAction(
            Prirenor.Metadata.Scheduler.DataTrigger.Action action, IScopeable scope, IActionExecution actionInstance, DataTriggerJobRunning dataTrigger)
        {
            var exceptionMessage = string.Empty;
            try
            {
                actionInstance.RunAction(action.ActionId, scope, dataTrigger.Data);
                RegisterInExecutionLog(action, dataTrigger, exceptionMessage);

                return BuildDataTriggerStatus(EndRunningStatus, Convert.ToInt32(dataTrigger.RetryingCount), true);
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.Message;
                RegisterInExecutionLog(action, dataTrigger, exceptionMessage);

                // Example: a stored count of 9 gives 10, which is not above 10, so the trigger
                // stays open for retry; a count of 10 gives 11 and finishes it.
                var finishDataTrigger = Convert.ToInt32(dataTrigger.RetryingCount) + 1 > ExecutionMaxRetries;
                return BuildDataTriggerStatus(RetriedStatus, Convert.ToInt32(dataTrigger.RetryingCount) + 1, finishDataTrigger);
            }
        }

        private DataTriggerStatus BuildDataTriggerStatus(int status, int retryingCount, bool finishDataTrigger)
        {
            return new DataTriggerStatus()
            {
                ProcessStatus = status,
                RetryingCount = retryingCount,
                FinishDataTrigger = finishDataTrigger
            };
        }

        private void UpdateDataTriggerStatusPostExecution(Trigger triggerInfo, DataTriggerStatus dataTriggerStatus)
        {
            var dataTriggerRunning = (DataTriggerJobRunning)triggerInfo;

            // The running status is written before the executed flag, and both calls use the job's
            // IdJob.
            _dataTriggerDataManager.UpdateDataTriggerRunningStatus(dataTriggerRunning.IdJob, dataTriggerStatus.ProcessStatus, true, dataTriggerStatus.RetryingCount);
            _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(dataTriggerRunning.IdJob, dataTriggerStatus.FinishDataTrigger);
        }
    }
}
