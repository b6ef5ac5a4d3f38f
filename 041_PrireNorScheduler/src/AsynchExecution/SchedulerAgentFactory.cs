/*
 * Builds the scheduler agent for a requested version. The timed-service path reads its
 * configuration from the configuration file and constructs a CSchedulerAgent with the given mode.
 * The Hangfire path returns the globally registered IHangfireManager.
 */
using Prirenor.Injection;
using Prirenor.Scheduler.Framework.Hangfire;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.AsynchExecution
{
    static public class SchedulerAgentFactory
    {
        /// <summary>
        /// Unknown versions fall through to V1. V2 uses the registered Hangfire manager and ignores
        /// mode.
        /// </summary>
        static public ISchedulerAgent BuildAgent(SchedulerAgentVersion version, InstantiationMode mode)
        {
            switch (version)
            {
                case SchedulerAgentVersion.SchedulerAgentAsTimedService:
                default:
                    var configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.FromConfigFile);

                    return new CSchedulerAgent(configuration, mode);    

                case SchedulerAgentVersion.HangfireImplementation:
                    // The cast throws InvalidCastException at run time if the registered manager
                    // does not implement ISchedulerAgent.
                    return (ISchedulerAgent)ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireManager>.Service;
            }
        }
    }
}
