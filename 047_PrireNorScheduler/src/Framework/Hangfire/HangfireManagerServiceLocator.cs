using Prirenor.Scheduler.Framework.Hangfire;
using Prirenor.Interfaces.Scheduler;
using Prirenor.Interfaces.Scheduler.Management;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.Scheduler.Framework.Hangfire
{
    /// <summary>
    /// Used for referencing the service using the Service Locator class
    /// </summary>
    public class HangfireManagerServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IHangfireManager>
    {
    }
}
