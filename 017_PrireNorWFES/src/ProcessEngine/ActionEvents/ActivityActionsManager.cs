/*
 * Runs the actions configured for a task's lifecycle events and for pipelines, handing each action
 * to the instance the action events factory returns for its type. ProcessEvents first checks a
 * cached flow element catalog to see whether the task is a bot task. Bot tasks take a separate
 * path that splits the OnExit action list at its Finalize action. Other tasks run every action of
 * the matching event in order. ProcessPipeline gates each pipeline action on an optional rule and
 * times each execution.
 */
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using Prirenor.Injection.Attributes;
using Prirenor.Diagnostics.Collector;
using PrireNor.Defs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.Web.Interfaces.WorkflowEngine;
using PrireNor.WFES.Util;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.ActionEvents
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ActivityActionsManager : IActivityActionManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly IMetadataManager _metadataManager;
        private readonly IActionEventsFactory _actionEventsFactory;
        /// <summary>
        /// Static, so every instance shares one lock when it loads a catalog into the shared cache.
        /// </summary>
        private static readonly object catalogTaskLock = new object();

        public ActivityActionsManager(ICacheManager cacheManager, IActionEventsFactory actionEventsFactory, IMetadataManager metadataManager)
        {
            _cacheManager = cacheManager;
            _actionEventsFactory = actionEventsFactory;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Event types other than OnEnter, OnTerminate and OnExit convert to null and do nothing.
        /// The bot check runs before the task events are looked up, so bot tasks never reach the
        /// general path. For other tasks the actions run in list order, and an exception from one
        /// action stops the rest.
        /// </summary>
        public void ProcessEvents(ETaskEventType tskEvtType, ICAPIWorkItem apiWorkItem, Guid guidTask)
        {
            EventType? activityEventType = ConvertToEventType(tskEvtType);

            if (activityEventType != null)
            {
                TaskEvent taskEvents = null;

                if (IsBotTask(guidTask))
                {
                    ExecuteActivityActionsBot(tskEvtType, apiWorkItem, guidTask);
                    return;
                }

                taskEvents = ActivityActionsExtension.FindTaskEventByTask(_metadataManager, _cacheManager, guidTask, activityEventType.Value, true);

                if (taskEvents != null && taskEvents.Actions != null)
                {
                    foreach (var action in taskEvents.Actions)
                    {
                        _actionEventsFactory.GetInstance(action.Type).Execute(action, apiWorkItem);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the pipeline with a full load, and returns at once when the pipeline is missing or
        /// has no actions. Any exception ends open SAP sessions before it is thrown again.
        /// </summary>
        public void ProcessPipeline(Guid pipelineId, ICAPIWorkItem apiWorkItem)
        {
            try
            {
                var pipeline = _metadataManager.GetById<Prirenor.Metadata.ProcessEngine.Pipeline.Pipeline>(pipelineId, Prirenor.Metadata.LoadType.FullLoad);

                if (pipeline?.Actions is null)
                {
                    return;
                }

                foreach (var action in pipeline.Actions)
                {
                    var ruleGuid = action.Expression;
                    var shouldExecute = true;

                    // An action with no Expression always runs. Otherwise the rule with that guid
                    // is evaluated against the work item and its rule properties, and a false
                    // result skips the action.
                    if (ruleGuid is not null)
                    {
                        shouldExecute = PrireNor.Rules.CRuleManager.getRule(ruleGuid.Value).evalRule(new object[] { apiWorkItem, apiWorkItem.RuleProperties });
                    }

                    if (shouldExecute)
                    {
                        var actionEvent = _actionEventsFactory.GetInstance(action.Type);

                        // Times the Execute call under the ActionEvent label, tagged with the
                        // action type's name and the action's reference guid.
                        using (((BATime)"ActionEvent")
                        ["Type", Enum.GetName(action.Type.GetType(), action.Type)]
                        ["Guid", action.Reference])
                        {
                            actionEvent.Execute(action, apiWorkItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<ISapConnectorManager>.Service.EndSAPSessionsIfExist();
                throw ex;
            }
        }

        /// <summary>
        /// Works only with exactly two task events; any other count makes the call a no-op.
        /// Example: for the list [OnExit, OnEnter], onEnterIndex is 1 and onExitIndex is 0.
        /// </summary>
        private void ExecuteActivityActionsBot(ETaskEventType tskEvtType, ICAPIWorkItem apiWorkItem, Guid guidTask)
        {
            var taskEvents = ActivityActionsExtension.FindTaskEventByBotTask(_metadataManager, _cacheManager, guidTask, true);

            if (taskEvents is not null && taskEvents.Count == 2)
            {
                var onEnterIndex = taskEvents[0].EventType == EventType.OnEnter ? 0 : 1;
                var onExitIndex = taskEvents[0].EventType == EventType.OnExit ? 0 : 1;

                switch (tskEvtType)
                {
                    case ETaskEventType.OnEnter:
                        ExecuteOnEnterBotTask(apiWorkItem, taskEvents, onEnterIndex, onExitIndex);
                        break;
                    case ETaskEventType.OnExit:
                        ExecuteOnExitBotTask(apiWorkItem, taskEvents, onExitIndex);
                        break;
                    default:
                        // ConvertToEventType maps OnTerminate to OnFinish, so that event reaches
                        // this switch for bot tasks and throws here.
                        throw new Exception("Event type not supported by Bot Task");
                }
            }
        }

        /// <summary>
        /// Runs only the OnExit actions that come after the first Finalize action, because the ones
        /// before it already ran on enter. The Finalize action itself is skipped. Example: [A,
        /// Finalize, B] runs only B, and a list with no Finalize runs nothing.
        /// </summary>
        private void ExecuteOnExitBotTask(ICAPIWorkItem apiWorkItem, List<TaskEvent> taskEvents, int onExitIndex)
        {
            var finalizeConfigured = false;
            foreach (var action in taskEvents[onExitIndex].Actions)
            {
                if (action.Type != ActionType.Finalize && !finalizeConfigured)
                {
                    continue;
                }

                if (action.Type == ActionType.Finalize && !finalizeConfigured)
                {
                    finalizeConfigured = true;
                    continue;
                }

                _actionEventsFactory.GetInstance(action.Type).Execute(action, apiWorkItem);
            }
        }

        /// <summary>
        /// Runs all OnEnter actions, then the OnExit actions up to but not including the first
        /// Finalize. Example: for OnExit [A, Finalize, B], A runs here and B is left for the exit
        /// event.
        /// </summary>
        private void ExecuteOnEnterBotTask(ICAPIWorkItem apiWorkItem, List<TaskEvent> taskEvents, int onEnterIndex, int onExitIndex)
        {
            try
            {
                foreach (var action in taskEvents[onEnterIndex].Actions)
                {
                    _actionEventsFactory.GetInstance(action.Type).Execute(action, apiWorkItem);
                }

                foreach (var action in taskEvents[onExitIndex].Actions)
                {
                    if (action.Type == ActionType.Finalize)
                    {
                        break;
                    }

                    _actionEventsFactory.GetInstance(action.Type).Execute(action, apiWorkItem);
                }
            }
            catch (CInterfaceException exc)
            {
                WFESTracer.getCurrentTracer().Add("Begin:CBotTask.CInterfaceException");

                // With no transition ids the exception is rethrown to the caller.
                if (exc.TransitionIds.Count > 0)
                {
                    // Moves the work item along the first transition id carried by the exception,
                    // then tells the caller that the transition has already been made.
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.DoWorkItemByIdWithErrorTransition(apiWorkItem.WorkingCredential, apiWorkItem.IdCase, apiWorkItem.Id.ToString(), exc.TransitionIds[0].ToString());
                    throw new TransitionAlreadyMadeException();
                }

                throw;
            }
            catch (DoTransitionException exc)
            {
                // Handles transitions the same way as the block above. With no transition ids,
                // this exception is not rethrown and the method returns normally.
                WFESTracer.getCurrentTracer().Add("Begin:CBotTask.DoTransition");
                if (exc.TransitionIds.Count > 0)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IWorkflowEngineSchedulerFacade>.Service.DoWorkItemByIdWithErrorTransition(apiWorkItem.WorkingCredential, apiWorkItem.IdCase, apiWorkItem.Id.ToString(), exc.TransitionIds[0].ToString());
                    throw new TransitionAlreadyMadeException();
                }
            }
        }

        /// <summary>
        /// Returns true only when the catalog content holds a runtime object whose isBot value is
        /// true. A missing catalog, a null deserialization result, or a missing runtime or isBot
        /// entry gives false.
        /// </summary>
        bool IsBotTask(Guid guidTask)
        {
            FlowElementCatalog flowElementCatalog = GetCatalogTask(guidTask);

            JObject runTime = new JObject();
            if (flowElementCatalog != null)
            {
                JObject catalog = (JObject)JsonConvert.DeserializeObject(flowElementCatalog.Content);
                if (catalog != null)
                {
                    runTime = catalog.Value<JObject>("runtime");
                }
            }

            return runTime != null && runTime["isBot"] != null && runTime["isBot"].Value<bool>();
        }

        /// <summary>
        /// A double-checked cache read. The first lookup skips the lock, and the second, inside the
        /// lock, stops concurrent callers from loading the same catalog twice. Keys are TSK_CAT
        /// plus the lowercase task guid, in the TSK region. Only catalogs that are found get
        /// cached, so a missing one is queried from metadata on every call.
        /// </summary>
        private FlowElementCatalog GetCatalogTask(Guid taskId)
        {
            var item = _cacheManager.GetData<FlowElementCatalog>("TSK", "TSK_CAT" + taskId.ToString().ToLower());

            if (item != null)
            {
                return item;
            }
            lock (catalogTaskLock)
            {
                item = _cacheManager.GetData<FlowElementCatalog>("TSK", "TSK_CAT" + taskId.ToString().ToLower());

                if (item == null)
                {
                    item = _metadataManager.GetById<FlowElementCatalog>(taskId, Prirenor.Metadata.LoadType.FullLoad);
                    if (item != null)
                    {
                        _cacheManager.Add("TSK", "TSK_CAT" + taskId.ToString().ToLower(), item);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// OnTerminate maps to OnFinish, and any value not listed maps to null.
        /// </summary>
        private EventType? ConvertToEventType(ETaskEventType tskEvtType)
        {
            EventType? result = null;

            switch (tskEvtType)
            {
                case ETaskEventType.OnEnter:
                    result = EventType.OnEnter;
                    break;
                case ETaskEventType.OnTerminate:
                    result = EventType.OnFinish;
                    break;
                case ETaskEventType.OnExit:
                    result = EventType.OnExit;
                    break;
            }

            return result;
        }
    }
}
