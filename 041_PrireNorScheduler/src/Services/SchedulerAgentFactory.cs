/*
 * Builds the Windows-service scheduler agent by creating a WindowsService configuration and
 * passing it, the injector's job factory, the service and the mode to CSchedulerAgent.
 */
namespace PrireNor.Scheduler.Services
{
    public static class SchedulerAgentFactory
    {
        public static ISchedulerAgent BuildAgent(SchedulerAgentVersion version, InstantiationMode mode,
            CSchedulerService service, PrirenorSchedulerApplication injector)
        {
            var configuration = SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.WindowsService);

            return new CSchedulerAgent(service, injector.AsynchExecutionJobFactory, configuration, mode);
        }
    }
}
