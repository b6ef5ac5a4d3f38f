using Prirenor.Injection.ServiceLocator;
using Prirenor.Scheduler.Framework.Hangfire;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Job activator instances for Hangfire
    /// </summary>
    public class HangfireJobActivatorServiceLocator : GlobalLazyComponentForLegacyCode<IJobActivator>
    {
    }
}
