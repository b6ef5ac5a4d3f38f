/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IAsynchECMProcessor; all its members are
 * inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.ECM
{
    public class AsynchECMProcessorServiceLocator : GlobalLazyComponentForLegacyCode<IAsynchECMProcessor>
    {
    }
}
