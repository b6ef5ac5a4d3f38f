using Prirenor.Injection.Registration;
using PrireNor.Scheduler.AsynchExecution;

namespace PrireNor.Scheduler.AsynchExecution
{
    /// <summary>
    /// Scheduler configuration module supports the registration to Prirenor framework container
    /// </summary>
    public class SchedulerConfigurationModule : IModule
    {
        void IModule.Configure(IBinder binder)
        {
            // The configuration is built once, at registration, and the same instance is
            // registered for the service.
            binder.RegisterInstance<ISchedulerConfigurationService>(SchedulerConfigurationBuilder.Build(ESchedulerConfigurationType.FromConfigFile));
        }
    }
}
