/*
 * Maps each trigger type to its processor and chooses between two sets of processor classes from
 * configuration. The value stored under PrirenorInfoKeys.MachineName is read through the global
 * service locator on each access of Types.
 */
using System.Collections.Generic;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler.Triggers;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Configuration;
using Prirenor.Injection;
using PrireNor.Scheduler.JobsMetadataExecution.Implementations.DataTrigger;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Execution.Triggers
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class TriggerProcessorFactory : FactoryBase<TriggerType, ITriggerProcessor>, ITriggerProcessorFactory
    {
        public TriggerProcessorFactory(IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<TriggerType, TypeBinding<ITriggerProcessor>> Types
        {
            get
            {
                var configInfo = ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorInfoManager>.Service.GetValue(
                    PrirenorInfoKeys.MachineName);
                // Only the exact string 2 selects DefaultDataTriggerProcessor and
                // DefaultProcessTriggerProcessor. Null, whitespace or any other value falls
                // through to DataTriggerProcessor and ProcessTriggerProcessor.
                if (!string.IsNullOrWhiteSpace(configInfo) && configInfo == "2")
                {
                    return new Dictionary<TriggerType, TypeBinding<ITriggerProcessor>>
                    {
                        {TriggerType.DataTrigger, Bind.To<DefaultDataTriggerProcessor>()},
                        {TriggerType.ProcessTrigger, Bind.To<DefaultProcessTriggerProcessor>()}
                    };
                }

                // Both branches bind the same two trigger types, so the configuration value only
                // swaps which implementations are used.
                return new Dictionary<TriggerType, TypeBinding<ITriggerProcessor>>
                {
                    {TriggerType.DataTrigger, Bind.To<DataTriggerProcessor>()},
                    {TriggerType.ProcessTrigger, Bind.To<ProcessTriggerProcessor>()}
                };
            }
        }
    }
}
