/*
 * Configures a CSchedulerAgent from its ExecutionConfiguration string. BuildRunner sets up
 * timer-driven execution, and BuildEventRunner sets up single-event execution. The string is
 * parsed into ESchedulerExecutionConfiguration, and each value selects a single-thread runner, a
 * multiple-thread runner or the actor model. A value matching no case leaves the agent unchanged.
 */
using System;
using PrireNor.Scheduler;

namespace PrireNor.Scheduler.AsynchExecution
{
    class ScheduledServicesBuilder
    {
        static public void BuildRunner(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            switch(RetrieveConfiguration(configuration.CurrentConfiguration.ExecutionConfiguration))
            {
                case ESchedulerExecutionConfiguration.SingleThreadExecution:
                    ConfigureServicesOnSingleThread(agent, configuration);
                    break;
                case ESchedulerExecutionConfiguration.MultipleThreadExecution:
                    ConfigureServicesOnMultipleThread(agent, configuration);
                    break;
                case ESchedulerExecutionConfiguration.ActorControlledExecution:
                    ConfigureServicesUsingActorModel(agent, configuration);
                    break;
                default:
                    break;
            }
        }

        static public void BuildEventRunner(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            switch(RetrieveConfiguration(configuration.CurrentConfiguration.ExecutionConfiguration))
            {
                case ESchedulerExecutionConfiguration.SingleThreadExecution:
                    ConfigureServicesOnSingleThreadAsEvent(agent, configuration);
                    break;
                case ESchedulerExecutionConfiguration.MultipleThreadExecution:
                    ConfigureServicesOnMultipleThreadAsEvent(agent, configuration);
                    break;
                case ESchedulerExecutionConfiguration.ActorControlledExecution:
                    ConfigureServicesUsingActorModelAsEvent(agent, configuration);
                    break;
                default:
                    break;
            }
        }

        static private void ConfigureServicesOnSingleThread(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableTimer(new SingleThreadSchedulerRunner());
        }

        static private void ConfigureServicesOnMultipleThread(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableTimer(new MultipleThreadSchedulerRunner());
        }

        static private void ConfigureServicesUsingActorModel(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            // For timer mode, the actor choice switches the timer off and the actor model on.
            agent.DisableTimer();
            agent.EnableActorModel();
        }

        static private void ConfigureServicesOnSingleThreadAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableSingleEvent(new SingleThreadSchedulerRunner());
        }

        static private void ConfigureServicesOnMultipleThreadAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableSingleEvent(new MultipleThreadSchedulerRunner());
        }

        static private void ConfigureServicesUsingActorModelAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            // The event path has no actor counterpart: choosing the actor model here only disables
            // single-event execution.
            agent.DisableSingleEvent();
        }

        static private ESchedulerExecutionConfiguration RetrieveConfiguration(string executionConfiguration)
        {
            ESchedulerExecutionConfiguration cfg = ESchedulerExecutionConfiguration.SingleThreadExecution;

            // This TryParse overload is case-sensitive and accepts member names or numeric
            // strings. "MultipleThreadExecution" parses, "multiplethreadexecution" fails, and an
            // undefined number such as "99" parses but then falls to the default case.
            Enum.TryParse(executionConfiguration, out cfg);

            return cfg;
        }
    }
}
