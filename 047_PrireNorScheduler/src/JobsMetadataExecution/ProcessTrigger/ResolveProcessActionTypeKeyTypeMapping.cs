/*
 * Picks an IProcessActionExecution runner for a process trigger step by its ETaskType, using the
 * same FactoryBase pattern: the base receives the injector and resolves through the Types map.
 * ConditionalEvent tasks bind to ProcessTriggerConditionalEventProcessRunner and ConditionalTask
 * tasks to ProcessTriggerConditionalTaskProcessRunner; no other ETaskType is mapped.
 */
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using PrireNor.Defs;
using PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger;

namespace PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ResolveProcessActionTypeKeyTypeMapping : FactoryBase<ETaskType, IProcessActionExecution>, IProcessActionExecutionFactory
    {
        public ResolveProcessActionTypeKeyTypeMapping(IDependencyInjector injector)
           : base(injector)
        {
        }

        protected override Dictionary<ETaskType, TypeBinding<IProcessActionExecution>> Types
        {
            get
            {
                // Rebuilt on every read; supporting another task type means adding its entry here.
                return new Dictionary<ETaskType, TypeBinding<IProcessActionExecution>>
                    {
                        { ETaskType.ConditionalEvent, Bind.To<ProcessTriggerConditionalEventProcessRunner>() },
                        { ETaskType.ConditionalTask, Bind.To<ProcessTriggerConditionalTaskProcessRunner>() },
                    };
            }
        }
    }
}
