/*
 * Handles a "Conditional Task" process trigger. It evaluates the enabled trigger's rule against
 * the optional scope only, with no credential or work item. The result decides the task's target
 * state: Active when the rule is true, Suspended when it is false. The update is skipped when the
 * work item is not open in the listed states, or when its current state already equals the target.
 * Unlike the event runner, this class never modifies or saves the trigger register.
 */
using System;
using System.Collections.Generic;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using Prirenor.BusinessEntities.Triggers;
using PrireNor.Defs;
using Prirenor.Metadata.ProcessTriggers;
using PrireNor.PAL;
using Prirenor.Injection;
using Prirenor.EntityManager.Services.Triggers;
using PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger;
using PrireNor.WFES.ProcessEngine;
using PrireNor.Web.Interfaces.BusinessRules;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    class ProcessTriggerConditionalTaskProcessRunner: IProcessActionExecution
    {
        private readonly IRuleManager _ruleManager;
        private readonly IProcessEngineManager _processEngineManager;
        private readonly IScopeManager _scopeManager;
        private readonly ITriggerService _triggerService;
        private readonly IAuthenticationService _authenticationService;
        private const string CacheKey = "CURRENT_CREDENTIAL";
        private const string taskTypeName = "Conditional Task";

        public ProcessTriggerConditionalTaskProcessRunner(IRuleManager ruleManager, IProcessEngineManager processEngineManager, IScopeManager scopeManager, ITriggerService triggerService, IAuthenticationService authenticationService)
        {
            _ruleManager = ruleManager;
            _processEngineManager = processEngineManager;
            _scopeManager = scopeManager;
            _triggerService = triggerService;
            _authenticationService = authenticationService;
        }
        
        /// <summary>
        /// State map passed to IsOpenWorkitem. It adds Suspended so that a suspended task can still
        /// be switched back to Active.
        /// </summary>
        private readonly Dictionary<int, EWorkItemState> workItemsStates = new Dictionary<int, EWorkItemState>
                                                                    {
                                                                        {1, EWorkItemState.Completed },
                                                                        {2, EWorkItemState.Active },
                                                                        {3, EWorkItemState.Suspended }
                                                                    };

        public void RunAction(ProcessTriggerRegisterEnt processTrigger)
        {
            RunnerProcessTrigger(processTrigger);
        }

        public string GetTaskTypeName()
        {
            return taskTypeName;
        }

        private void RunnerProcessTrigger(ProcessTriggerRegisterEnt processTriggersEvent)
        {
            var guidProcessTrigger = processTriggersEvent.ProcessTriggerRegister.GuidProcessTrigger;

            var processTrigger = _triggerService.GetEnabledProcessTrigger(guidProcessTrigger);
            var scope = FindScope(processTriggersEvent.ProcessTriggerRegister.IdScope);
            // Both the rule result and the state checks come from fresh reads on each run. Nothing
            // from an earlier run is kept.
            var isEnabled = EvaluateTriggerCondition(processTrigger.Rule, scope);

            ProcessConditionalTask(processTriggersEvent, isEnabled);
        }

        private CCredential GetCredentials()
        {
            return _authenticationService.LoadAdmonCredential() as CCredential;
        }

        private void ProcessConditionalTask(ProcessTriggerRegisterEnt procesTriggerRegisterEntities, bool isEnabled)
        {
            // A work item that is not open stops processing before its state is even read.
            if (!_processEngineManager.IsOpenWorkitem(procesTriggerRegisterEntities.ProcessTriggerRegister.IdCase,
                procesTriggerRegisterEntities.ProcessTriggerRegister.IdWorkitem, workItemsStates))
            {
                return;
            }

            var workItemState =
                    _processEngineManager.GetWorkitemState(procesTriggerRegisterEntities.ProcessTriggerRegister.IdCase,
                        procesTriggerRegisterEntities.ProcessTriggerRegister.IdWorkitem);

            // && binds tighter than ||, so this skips only when the state already matches the
            // outcome. For example, rule true with state Suspended goes on to set Active, and rule
            // true with state Completed also goes on to set Active.
            if (isEnabled && workItemState.Equals(EWorkItemState.Active) ||
                !isEnabled && workItemState.Equals(EWorkItemState.Suspended))
            {
                return;
            }

            var targetState = isEnabled ? EWorkItemState.Active : EWorkItemState.Suspended;

            // The open-state and current-state checks use IdWorkitem, while the update targets
            // IdTask, with the admin credential from GetCredentials.
            _processEngineManager.UpdateConditionalTask(GetCredentials(),
                procesTriggerRegisterEntities.ProcessTriggerRegister.IdCase,
                procesTriggerRegisterEntities.ProcessTriggerRegister.IdTask, targetState);
        }

        internal bool EvaluateTriggerCondition(Guid guidRule, IScopeable scope)
        {
            // The rule result is unboxed to bool, which throws if the rule returns null or a value
            // that is not a bool.
            return (bool) _ruleManager.ProcessRuleForXPathableContext(guidRule, scope);
        }

        internal IScopeable FindScope(long idScope)
        {
            IScopeable scope = null;
            
            // An id of zero or below means no scope, and null is passed to the rule.
            if (idScope > 0)
            {
                scope = _scopeManager.getScope(idScope);
            }
            return scope;
        }
    }
}
