using Prirenor.Injection;
using Prirenor.Scheduler.Framework.Hangfire;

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
                case SchedulerAgentVersion.V1:
                default:
                    var configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.BulkRouteAssign_Default);

                    return new CSchedulerAgent(configuration, mode);    

                case SchedulerAgentVersion.V2:
                    return (ISchedulerAgent)ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireManager>.Service;
            }
        }
    }
}
