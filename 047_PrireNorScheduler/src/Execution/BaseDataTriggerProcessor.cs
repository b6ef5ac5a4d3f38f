/*
 * Base class for processors that run a data trigger's actions. ProcessTrigger unpacks the trigger,
 * opens an admin scope for the trigger's entity, and passes both to the subclass's
 * RunActionsAndUpdatePostExecution. Subclasses record each action outcome through
 * RegisterInExecutionLog, which writes one action log row through the data trigger data manager.
 */
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Metadata.Scheduler.DataTrigger;
using Prirenor.UtilCommon.Scheduler.VO;
using PrireNor.PAL;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

namespace PrireNor.Scheduler.Execution
{
    public abstract class BaseDataTriggerProcessor : ITriggerProcessor
    {
        protected readonly IActionExecutionFactory _actionExecutionFactory;
        protected readonly IDataTriggerDataManager _dataTriggerDataManager;
        private readonly IScopeManager _scopeManager;

        public BaseDataTriggerProcessor(IScopeManager scopeManager, IActionExecutionFactory actionExecutionFactory,
            IDataTriggerDataManager dataTriggerDataManager)
        {
            _scopeManager = scopeManager;
            _actionExecutionFactory = actionExecutionFactory;
            _dataTriggerDataManager = dataTriggerDataManager;
        }

        public void ProcessTrigger(object triggerInfo)
        {
            // The argument must be a Trigger. Any other type throws InvalidCastException here, and
            // null fails later when the scope is built from its fields.
            var trigger = (Trigger) triggerInfo;

            var scope = GetScope(trigger);
            RunActionsAndUpdatePostExecution(trigger, scope);
        }

        private IScopeable GetScope(Trigger triggerInfo)
        {
            return _scopeManager.createAdminScope(triggerInfo.EntityGuid, triggerInfo.EntitySurrogateKey);
        }

        protected void RegisterInExecutionLog(Action action, Trigger dataTriggerJob,
            string executionMessage)
        {
            // Success is signalled by an empty message. Null or empty gives true, while a message
            // such as an exception text gives false.
            var executionResult = string.IsNullOrEmpty(executionMessage);

            var dataTriggerActionLog
                = new Prirenor.Interfaces.Jobs.DataTriggerActionLog
                {
                    EntitySurrogateKey = dataTriggerJob.EntitySurrogateKey,
                    EventType = dataTriggerJob.EventType,
                    IdAction = action.ActionId,
                    ExecutionMessage = executionMessage,
                    IdDataTrigger = dataTriggerJob.DataTriggerGUID,
                    IdEntity = dataTriggerJob.EntityGuid,
                    ExecutionResult = executionResult
                };
            _dataTriggerDataManager.InsertDataTriggerActionLog(dataTriggerActionLog);
        }

        /// <summary>
        /// Runs the trigger's actions inside the admin scope and updates the trigger status
        /// afterwards.
        /// </summary>
        protected abstract void RunActionsAndUpdatePostExecution(Trigger triggerInfo, IScopeable scope);
    }
}
