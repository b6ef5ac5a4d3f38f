/*
 * Runs a data trigger's actions one by one in the admin scope, logs each result and sets the
 * trigger's executed status. A failing action does not stop later ones. The status is set to false
 * when an action fails and to true only if every action succeeded.
 */
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.UtilCommon.Scheduler.VO;
using PrireNor.PAL;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

namespace PrireNor.Scheduler.Execution
{
    public class DefaultDataTriggerProcessor : BaseDataTriggerProcessor
    {
        private readonly ITriggerService _triggerService;

        public DefaultDataTriggerProcessor(IScopeManager scopeManager, IActionExecutionFactory actionExecutionFactory,
            IDataTriggerDataManager dataTriggerDataManager,
            ITriggerService triggerService) : base(scopeManager, actionExecutionFactory, dataTriggerDataManager)
        {
            _triggerService = triggerService;
        }

        protected override void RunActionsAndUpdatePostExecution(Trigger triggerInfo, IScopeable scope)
        {
            // The trigger definition is loaded by entity Guid and data trigger Guid, and the order
            // of its Actions sets the run order.
            var dataTrigger = _triggerService.GetDataTrigger(triggerInfo.EntityGuid, triggerInfo.DataTriggerGUID);
            var anyActionFailed = false;

            // Example: with three actions where the second throws, the status is set to false once
            // and the third action still runs. The true update after the loop is then skipped.
            foreach (var action in dataTrigger.Actions)
            {
                //Fetch instance for the ActionType
                var actionInstance = _actionExecutionFactory.GetInstance(action.ActionType);
                if (!RunAction(action, scope, actionInstance, triggerInfo))
                    anyActionFailed = true;
            }

            //Mark the Trigger/Job as Executed...
            if (!anyActionFailed)
                _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(triggerInfo.IdJob, true);
        }

        private bool RunAction(Prirenor.Metadata.Scheduler.DataTrigger.Action action, IScopeable scope,
            IActionExecution actionInstance, Trigger triggerInfo)
        {
            // An empty message is what the base log method reads as success.
            var executionMessage = string.Empty;
            try
            {
                actionInstance.RunAction(action.ActionId, scope, triggerInfo.Data);
                RegisterInExecutionLog(action, triggerInfo, executionMessage);
                return true;
            }
            catch (System.Exception e)
            {
                executionMessage = e.Message;
                RegisterInExecutionLog(action, triggerInfo, executionMessage);

                // This runs on every failure, so two failing actions set the status to false
                // twice.
                _dataTriggerDataManager.UpdateDataTriggerStatusToExecuted(triggerInfo.IdJob, false);
                return false;
            }
        }
    }
}
