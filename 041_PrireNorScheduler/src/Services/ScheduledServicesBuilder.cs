/*
 * Wires a CSchedulerAgent to one of three execution modes parsed from the ExecutionConfiguration
 * string. BuildRunner drives the agent by a timer with a single-thread or multi-thread runner, or
 * switches the timer off and enables the actor model. BuildEventRunner sets up the same runners
 * for single-event execution instead. In actor mode, BuildEventRunner only disables the single
 * event. Both builders share RetrieveConfiguration, so they always agree on the mode.
 */
namespace PrireNor.Scheduler.Services
{
    internal class ScheduledServicesBuilder
    {
        public static void BuildRunner(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            var executionConfiguration =
                RetrieveConfiguration(configuration.CurrentConfiguration.ExecutionConfiguration);

            // A parsed value outside the three named members matches no case and leaves the agent
            // unchanged.
            switch (executionConfiguration)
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
            }
        }

        public static void BuildEventRunner(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            var executionConfiguration =
                RetrieveConfiguration(configuration.CurrentConfiguration.ExecutionConfiguration);

            switch (executionConfiguration)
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
            }
        }

        static void ConfigureServicesOnSingleThread(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableTimer(new SingleThreadSchedulerRunner());
        }

        static void ConfigureServicesOnMultipleThread(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableTimer(new MultipleThreadSchedulerRunner());
        }

        static void ConfigureServicesUsingActorModel(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            // The timer is turned off before the actor model is enabled.
            agent.DisableTimer();
            agent.EnableActorModel();
        }

        /// <summary>
        /// Create a single threaded scheduler based on a defined event
        /// </summary>
        /// <param name="agent"></param>
        /// <param name="configuration"></param>
        static void ConfigureServicesOnSingleThreadAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableSingleEvent(new SingleThreadSchedulerRunner());
        }

        static void ConfigureServicesOnMultipleThreadAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            agent.EnableSingleEvent(new MultipleThreadSchedulerRunner());
        }

        static void ConfigureServicesUsingActorModelAsEvent(CSchedulerAgent agent, ISchedulerConfigurationService configuration)
        {
            // Only the single event is disabled here; unlike ConfigureServicesUsingActorModel, no
            // actor model is started.
            agent.DisableSingleEvent();
        }

        static ESchedulerExecutionConfiguration RetrieveConfiguration(string executionConfiguration)
        {
            // TryParse always overwrites this initial value. A string that fails to parse yields
            // the enum's zero value, and the match is case-sensitive. A numeric string parses to
            // that number even when it names no member.
            var result = ESchedulerExecutionConfiguration.SingleThreadExecution;

            System.Enum.TryParse(executionConfiguration, out result);

            return result;
        }
    }
}
