/*
 * Exposes the scheduler to request-scoped callers. The agent is built lazily on the first Run or
 * GetStatus, after the platform starts without the injector, and is wired for single-event
 * execution. Run fires one event on the agent, and GetStatus queries it with the current time as
 * both bounds.
 */
using PrireNor.Scheduler.AsynchExecutionJobs;
using Prirenor.Injection.Attributes;
using System;

namespace PrireNor.Scheduler.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.PerHttpRequest)]
    public class SchedulerAgentService : ISchedulerAgentService
    {
        private readonly Lazy<CSchedulerAgent> _agent;

        public SchedulerAgentService(IAsynchExecutionJobFactory asynchExecutionJobFactory)
        {
            // With isThreadSafe set to true, concurrent first calls build the agent once. If the
            // factory throws, Lazy caches that exception and rethrows it on every later access of
            // this instance.
            _agent = new Lazy<CSchedulerAgent>(() =>
            {
#pragma warning disable CS0618 // El tipo o el miembro están obsoletos
                var starterHelper = new CSchedulerStarterHelper();
                starterHelper.RunWOInjector();

                var configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.WindowsService);
                var agent = new CSchedulerAgent(asynchExecutionJobFactory, configuration, InstantiationMode.RestService);

                ScheduledServicesBuilder.BuildEventRunner(agent, configuration);
#pragma warning restore CS0618 // El tipo o el miembro están obsoletos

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
