using System;
using PrireNor.Defs;
using PrireNor.Rules;
using Prirenor.Injection;
using Prirenor.EntityManager.Services.Triggers;
using Prirenor.Metadata.ProcessTriggers;
using Prirenor.BusinessEntities.Triggers;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.Task
{
    /// <summary>
    /// The work item waits in stand-by until the trigger rule holds. The trigger stays registered
    /// so that later data changes can re-evaluate it.
    /// </summary>
    public class CConditionalTask : CProcessTriggerTask
    {
        /// <summary>
        ///     Gets or sets a value indicating whether [scope enabled].
        /// </summary>
        /// <value><c>true</c> if [scope enabled]; otherwise, <c>false</c>.</value>
        public virtual bool ScopeEnabled { get; set; }
        private ITriggerService _triggerService;

        public CConditionalTask()
        {
            _triggerService = ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerService>.Service;
        }

        /// <summary>
        ///     This event is raised when a work item enters to a new status (TASK ASSIGNED) in the conditional task execution
        /// </summary>
        /// <param name="tskEvtType">Type of the TSK evt.</param>
        /// <param name="workItem">The work item.</param>
        public override void onEnter(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Assignees are set before the event is processed, so the task is assigned even when
            // it then goes to stand-by.
            workItem.setAssignees(false);
            processEvent(tskEvtType, workItem);
            var processTrigger = GetProcessTrigger(workItem.Task.Guid);
            if (processTrigger != null)
            {
                // The rule result is converted to bool and evaluated against the case scope. A
                // false result parks the work item, but the trigger is registered either way.
                var evaluateCondition = Convert.ToBoolean(CRuleEngine.ProcessRuleForXPathableContext(processTrigger.Rule, workItem.Process.caseScope));
                if (!evaluateCondition)
                {
                    SetWorkitemAsStandBy(workItem);
                }
                RegisterProcessTrigger(processTrigger, workItem);
            }
        }

        public override void onExit(ETaskEventType tskEvtType, CWorkItem workItem)
        {
            // Registers are disabled before the cancellation checks, so a data change arriving
            // during exit cannot re-evaluate this task's trigger.
            DisableAllProcessTriggerRegister(workItem);
            checkForCancellations(workItem);
        }

        /// <summary>
        /// Sets the workitem as stand by.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        private void SetWorkitemAsStandBy(CWorkItem workItem)
        {
            workItem.WorkItemState = EWorkItemState.StandBy;
            workItem.persistWorkItem();
        }

        /// <summary>
        /// Disable all process trigger register by id process and guid task.
        /// It restrics triggers from re-evaluating.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        private void DisableAllProcessTriggerRegister(CWorkItem workItem)
        {
            var processTriggerRegister = _triggerService.GetProcessTriggerRegister(workItem.Process.Id, workItem.Task.Guid);
            if (processTriggerRegister != null)
            {
                // Enabled is an integer flag: 1 means active and 0 means disabled. The row is kept
                // and updated, not deleted.
                processTriggerRegister.Enabled = 0;
                _triggerService.UpdateProcessTriggersEvent(processTriggerRegister);
            }
        }
    }
}
