/*
 * Handles a "Conditional Event" process trigger. It loads the work item through the workflow
 * facade using the admin credential, then loads the enabled trigger and resolves the optional
 * scope. It evaluates the trigger's rule against the scope, credential and work item. When the
 * rule is true, the register is disabled, the work item is moved on with DoNext if it is open in
 * one of the listed states, and the register is saved. When the rule is false, nothing is changed
 * or saved.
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
using PrireNor.Web.Interfaces.WorkflowEngine; 
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger
{
    class ProcessTriggerConditionalEventProcessRunner: IProcessActionExecution
    {
        private readonly IRuleManager _ruleManager;
        private readonly IProcessEngineManager _processEngineManager;
        /// <summary>
        /// Unlike the other dependencies, the workflow facade is resolved from the service locator
        /// when the field is initialized, not passed to the constructor.
        /// </summary>
        private readonly IWorkflowEngineSchedulerFacade _wfeFacade = ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service;
        private IScopeManager _scopeManager;
        private ITriggerService _triggerService;
        private readonly IAuthenticationService _authenticationService;
        private const string CacheKey = "CURRENT_CREDENTIAL";
        private const string taskTypeName = "Conditional Event";

        public ProcessTriggerConditionalEventProcessRunner(IProcessEngineManager processEngineManager, IRuleManager ruleManager, IScopeManager scopeManager, ITriggerService triggerService, IAuthenticationService authenticationService)
        {
            _ruleManager = ruleManager;
            _processEngineManager = processEngineManager;
            _scopeManager = scopeManager;
            _triggerService = triggerService;
            _authenticationService = authenticationService;
        }
        
        /// <summary>
        /// State map passed to IsOpenWorkitem. It lists Completed and Active only, unlike the task
        /// runner's map, which also lists Suspended.
        /// </summary>
        private readonly Dictionary<int, EWorkItemState> workItemsStates = new Dictionary<int, EWorkItemState>
                                                                    {
                                                                        {1, EWorkItemState.Completed },
                                                                        {2, EWorkItemState.Active }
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
            // The work item is fetched before the trigger is loaded, so a failure here stops the
            // run before any rule is evaluated.
            var apiWorkItem = _wfeFacade.GetAPIWorkItem(processTriggersEvent.ProcessTriggerRegister.IdCase,
                               processTriggersEvent.ProcessTriggerRegister.IdWorkitem, GetCredentials());
            
            // The code reads Rule from the result directly, so it expects GetEnabledProcessTrigger
            // to return a trigger for this GUID.
            var processTrigger = _triggerService.GetEnabledProcessTrigger(guidProcessTrigger);
            var scope = FindScope(processTriggersEvent.ProcessTriggerRegister.IdScope);
            // The rule result is unboxed to bool, which throws if the rule returns null or a value
            // that is not a bool.
            var isEnabled = EvaluateTriggerCondition(processTrigger.Rule, scope, GetCredentials(), apiWorkItem);

            ResolverProcessTrigger(processTriggersEvent, isEnabled);
        }
        private CCredential GetCredentials()
        {
            // The as-cast yields null when the loaded credential is not a CCredential. That null
            // is then passed on to the facade, DoNext and the rule.
            return _authenticationService.LoadAdmonCredential() as CCredential;
        }
        private void ProcessConditionalEvent(ProcessTriggerRegisterEnt procesTriggerRegisterEntities)
        {
            // Enabled is set to 0 in memory before DoNext but only saved afterwards. If DoNext
            // throws, the change is not persisted.
            procesTriggerRegisterEntities.ProcessTriggerRegister.Enabled = 0;

            var idCase = procesTriggerRegisterEntities.ProcessTriggerRegister.IdCase;
            var idWorkItem = procesTriggerRegisterEntities.ProcessTriggerRegister.IdWorkitem;

            // DoNext runs only for an open work item, but the disabled register is saved even when
            // the work item is not open.
            if (_processEngineManager.IsOpenWorkitem(idCase, idWorkItem, workItemsStates))
            {
                _processEngineManager.DoNext(GetCredentials(), idCase, idWorkItem);
            }
            _triggerService.UpdateProcessTriggersEvent(procesTriggerRegisterEntities.ProcessTriggerRegister);
        }

        internal bool EvaluateTriggerCondition(Guid guidRule, IScopeable scope, Object oCredential, Object apiWorkItem)
        {
            return (bool) _ruleManager.ProcessRuleForXPathableContext(guidRule, scope, oCredential, apiWorkItem);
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

        internal void ResolverProcessTrigger(
            ProcessTriggerRegisterEnt procesTriggerRegisterEntities, bool isEnabled)
        {
            // A false condition leaves the register untouched.
            if (isEnabled)
            {
                ProcessConditionalEvent(procesTriggerRegisterEntities);
            }
        }
    }
}
