/*
 * Maps each workflow action type to the IActionEvent class that carries it out, so callers such as
 * the activity action manager can request an instance by ActionType and call Execute on it. The
 * lookup table reaches FactoryBase through the Types override, and the constructor passes the
 * injector to that base.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions;
using System.Collections.Generic;

namespace PrireNor.WFES.ProcessEngine.ActionEvents
{
    /// <summary>
    /// Registered as the default implementation of IActionEventsFactory with a transient lifetime
    /// scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ActionEventsFactory : FactoryBase<ActionType, IActionEvent>, IActionEventsFactory
    {
        public ActionEventsFactory(IDependencyInjector injector)
            : base(injector)
        {

        }

        /// <summary>
        /// The getter builds a new dictionary on each access. Some types share one class:
        /// InterfaceSingle and InterfaceBackground both bind to InterfaceEvent, ConnectorsLib and
        /// AdaptiveConnectors both bind to ConnectorsActionsEvent, and Finalize binds to RpaEvent.
        /// Pipeline binds to PipelineEvent, which calls back into the activity action manager, so
        /// one pipeline can run another.
        /// </summary>
        protected override Dictionary<ActionType, TypeBinding<IActionEvent>> Types => new Dictionary<ActionType, TypeBinding<IActionEvent>>
                                                                                      {
                                                                                          {ActionType.BaseRule, Bind.To<RuleEvent>()},
                                                                                          { ActionType.InterfaceSingle, Bind.To<InterfaceEvent>()},
                                                                                          {ActionType.DocumentTemplate, Bind.To<DocumentTemplateEvent>()},
                                                                                          {ActionType.Letter, Bind.To<LetterEvent>()},
                                                                                          {ActionType.ShowMessage, Bind.To<MessageEvent>()},
                                                                                          {ActionType.Policy, Bind.To<PolicyEvent>()},
                                                                                          {ActionType.InterfaceBackground, Bind.To<InterfaceEvent>()},
                                                                                          {ActionType.SAPConnector, Bind.To<SAPEvent>()},
                                                                                          {ActionType.ConnectorsLib, Bind.To<ConnectorsActionsEvent>()},
                                                                                          {ActionType.AdaptiveConnectors, Bind.To<ConnectorsActionsEvent>()},
                                                                                          {ActionType.Finalize, Bind.To<RpaEvent>()},
                                                                                          {ActionType.SapCloudConnector, Bind.To<SapCloudEvent>()},
                                                                                          {ActionType.FormsRecognizer, Bind.To<FormsRecognizerEvent>()},
                                                                                          {ActionType.Pipeline, Bind.To<PipelineEvent>()}
                                                                                      };

    }
}
