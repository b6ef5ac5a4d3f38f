/*
 * Gives code outside the injection container lazy global access to the IHangfireInitiator.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    public class HangfireInitiatorServiceLocator : GlobalLazyComponentForLegacyCode<IHangfireInitiator>
    {
        
    }
}
