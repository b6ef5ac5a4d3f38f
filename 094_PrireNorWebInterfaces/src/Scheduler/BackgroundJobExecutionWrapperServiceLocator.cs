/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IBackgroundJobExecutionWrapper; all its
 * members are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Scheduler 
{
    public class BackgroundJobExecutionWrapperServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundJobExecutionWrapper>
    {
    }
}
