/*
 * Exposes a scheduler agent as a service. The first Run or GetStatus call performs startup without
 * the injector, builds the configuration from the config file and wires single-event runners.
 */
using Prirenor.Injection.Attributes;
using System;
using PrireNor.Scheduler;

namespace PrireNor.Scheduler.AsynchExecution
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class SchedulerAgentService : ISchedulerAgentService
    {
        readonly Lazy<CSchedulerAgent>_agent;

        public SchedulerAgentService()
        {
            // The true argument makes the Lazy thread-safe, so concurrent first calls start up
            // only once. If startup throws, that exception is cached and rethrown on every later
            // access.
            _agent = new Lazy<CSchedulerAgent>(() => {

                CSchedulerStarterHelper helper = new CSchedulerStarterHelper();

                helper.RunWOInjector();

                var configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.FromConfigFile);

                CSchedulerAgent agent = new CSchedulerAgent(configuration, InstantiationMode.RestService);

                ScheduledServicesBuilder.BuildEventRunner(agent, configuration);
                
                return agent;
            }, true);
        }

        public void Run()
        {
            _agent.Value.RunSingleEvent();
        }

        public SchedulerAgentStatus GetStatus()
        {
            return _agent.Value.GetStatus(DateTime.Now, DateTime.Now);
        }
    }
}
