/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IBackgroundJobProcessor; all its members
 * are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Scheduler
{
    public class BackgroundJobProcessorServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundJobProcessor>
    {
    }
}
