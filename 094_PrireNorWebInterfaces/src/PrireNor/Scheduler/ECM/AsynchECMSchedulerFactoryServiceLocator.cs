/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IAsynchECMSchedulerFactory; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.ECM
{
    public class AsynchECMSchedulerFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IAsynchECMSchedulerFactory>
    {
    }
}
