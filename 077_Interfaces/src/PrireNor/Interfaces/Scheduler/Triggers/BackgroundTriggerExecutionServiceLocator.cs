/*
 * Binds IBackgroundTriggerExecution to the GlobalLazyComponentForLegacyCode base, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Scheduler.Triggers
{
    public class BackgroundTriggerExecutionServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundTriggerExecution>
    {
    }
}
