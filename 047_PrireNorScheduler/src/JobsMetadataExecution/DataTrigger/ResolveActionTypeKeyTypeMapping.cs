/*
 * Resolves an IActionExecution runner from a data trigger action's ActionType through the
 * injection FactoryBase, which receives the injector and looks up the Types map this class
 * supplies. Rule actions bind to DataTriggerRuleRunner and Process actions to
 * DataTriggerProcessRunner; no other ActionType is mapped here.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Scheduler;
using PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger;

namespace PrireNor.Scheduler.JobsMetadataExecution.DataTrigger
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ResolveActionTypeKeyTypeMapping : FactoryBase<ActionType, IActionExecution>, IActionExecutionFactory
    {
        public ResolveActionTypeKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        protected override Dictionary<ActionType, TypeBinding<IActionExecution>> Types
        {
            get
            {
                // A fresh dictionary is built on every read, so changes to one returned instance
                // do not reach later lookups.
                return new Dictionary<ActionType, TypeBinding<IActionExecution>>
                    {
                        { ActionType.Rule, Bind.To<DataTriggerRuleRunner>() },
                        { ActionType.Process, Bind.To<DataTriggerProcessRunner>() },
                    };
            }
        }
    }
}
