/*
 * Runs every process trigger registered for a trigger's entity, each on its own task, then lets a
 * subclass decide the outcome. ProcessTrigger loads the registrations from the trigger service,
 * starts one task per registration, blocks until all of them finish and hands the task array to
 * ResolverSubEvents. Each task picks an action implementation by the registration's task type,
 * runs it and writes an action log row. It then returns a success flag with any caught exception,
 * so the error does not escape the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prirenor.BusinessEntities.Triggers;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.UtilCommon.Scheduler.VO;
using PrireNor.PAL;
using PrireNor.Scheduler.JobsMetadataExecution.DataTrigger;
using PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

namespace PrireNor.Scheduler.Execution
{
    public abstract class BaseProcessTriggerProcessor : ITriggerProcessor
    {
        /// <summary>
        /// These status words are embedded in log messages, and RegisterInExecutionLog later
        /// derives the success flag by searching the message for Successful.
        /// </summary>
        private const string Successful = "Successful";
        private const string Failed = "Failed";
        protected readonly IDataTriggerDataManager _dataTriggerDataManager;
        private readonly IProcessActionExecutionFactory _actionExecutionFactory;
        private readonly IScopeManager _scopeManager;
        private readonly ITriggerService _triggerService;

        public BaseProcessTriggerProcessor(IDataTriggerDataManager dataTriggerDataManager,
            IProcessActionExecutionFactory actionExecutionFactory, IScopeManager scopeManager,
            ITriggerService triggerService)
        {
            _dataTriggerDataManager = dataTriggerDataManager;
            _actionExecutionFactory = actionExecutionFactory;
            _scopeManager = scopeManager;
            _triggerService = triggerService;
        }

        public void ProcessTrigger(object triggerInfo)
        {
            var trigger = (Trigger) triggerInfo;

            var resultTask = LoopThroughSubEventsToExcecute(trigger);
            // WaitAll blocks the calling thread. RunAction catches action errors, so tasks
            // normally complete with a (false, exception) result instead of faulting. WaitAll
            // throws only if GetInstance or GetTaskTypeName fails, because those calls sit outside
            // the try.
            Task.WaitAll(resultTask);

            ResolverSubEvents(trigger, resultTask);
        }

        /// <summary>
        /// Receives the finished tasks in registration order, so reading each Result does not
        /// block.
        /// </summary>
        protected abstract void ResolverSubEvents(Trigger triggerInfo, Task<Tuple<bool, Exception>>[] resultTask);

        private Task<Tuple<bool, Exception>>[] LoopThroughSubEventsToExcecute(Trigger triggerInfo)
        {
            var processTriggerRegisterEnts = GetProcessTriggerEvent(triggerInfo.EntityGuid, triggerInfo.EntitySurrogateKey);
            // The array is sized from the registration count. With no registrations it is empty
            // and WaitAll returns at once.
            var resultTask = new Task<Tuple<bool, Exception>>[processTriggerRegisterEnts.Count()];
            var i = 0;
            foreach (var processTrigger in processTriggerRegisterEnts)
            {
                // Each lambda captures its own processTrigger, because foreach declares a fresh
                // variable on each iteration. The index i is advanced outside the lambda, so the
                // tasks do not share it.
                resultTask[i] = Task.Factory.StartNew(() =>
                {
                    var executionResult =
                        RunProcessTriggerAndUpdatePostExecution(triggerInfo, processTrigger);
                    return executionResult;
                });
                i++;
            }

            return resultTask;
        }

        private List<ProcessTriggerRegisterEnt> GetProcessTriggerEvent(Guid guidEntity, long surrogateKeyValue)
        {
            return _triggerService.GetProcessTriggersRegisterEnt(guidEntity, surrogateKeyValue);
        }

        private Tuple<bool, Exception> RunProcessTriggerAndUpdatePostExecution(
            Trigger triggerInfo,
            ProcessTriggerRegisterEnt processTrigger)
        {
            //Fetch instance for the ActionType
            var actionType = (Defs.ETaskType) processTrigger.ProcessTriggerRegister.TaskType;
            // The registration's numeric TaskType is cast to Defs.ETaskType to select which
            // IProcessActionExecution runs it.
            var actionInstance = _actionExecutionFactory.GetInstance(actionType);

            return RunAction(actionInstance, triggerInfo, processTrigger);
        }

        private Tuple<bool, Exception> RunAction(IProcessActionExecution actionInstance,
            Trigger triggerInfo, ProcessTriggerRegisterEnt processTrigger)
        {
            var taskType = actionInstance.GetTaskTypeName();

            // Starts as success and is replaced with (false, e) only when the action or its
            // success log write throws.
            var executionResult = Tuple.Create(true, default(Exception));
            try
            {
                actionInstance.RunAction(processTrigger);

                RegisterInExecutionLog(triggerInfo, $"{taskType} - {Successful}", processTrigger);
            }
            catch (Exception e)
            {
                RegisterInExecutionLog(triggerInfo, $"{taskType} - {Failed} {e.Message} ", processTrigger);
                executionResult = Tuple.Create(false, e);
            }

            return executionResult;
        }

        private void RegisterInExecutionLog(Trigger triggerInfo, string executionMessage,
            ProcessTriggerRegisterEnt processTrigger)
        {
            // For example, "Copy - Successful" gives true and "Copy - Failed timeout " gives
            // false.
            var executionResult = executionMessage.Contains(Successful);

            var dataTriggerActionLog
                = new Prirenor.Interfaces.Jobs.DataTriggerActionLog
                {
                    EntitySurrogateKey = triggerInfo.EntitySurrogateKey,
                    EventType = triggerInfo.EventType,
                    IdAction = processTrigger.ProcessTriggerRegister.GuidTask,
                    ExecutionMessage = executionMessage,
                    IdDataTrigger = processTrigger.ProcessTriggerRegister.GuidProcessTrigger,
                    IdEntity = triggerInfo.EntityGuid,
                    ExecutionResult = executionResult
                };
            _dataTriggerDataManager.InsertDataTriggerActionLog(dataTriggerActionLog);
        }
    }
}
