/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IBackgroundJobProcessorFactory; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Scheduler
{
    public class JobProcessorFactoryServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundJobProcessorFactory>
    {
    }
}
