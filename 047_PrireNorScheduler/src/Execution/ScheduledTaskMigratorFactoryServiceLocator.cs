using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Interface used by Ioc to construct the scheduled tasks factory.
    /// </summary>
    public class ScheduledTaskMigratorFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IScheduledTaskMigratorFactory>
    {
    }
}
