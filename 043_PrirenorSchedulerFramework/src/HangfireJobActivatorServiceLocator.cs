using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Job activator instances for Hangfire
    /// </summary>
    public class HangfireJobActivatorServiceLocator : GlobalLazyComponentForLegacyCode<IJobActivator>
    {
    }
}
