/*
 * Gives legacy code lazy global access to the IStartTimerManager service.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.JobsMetadataExecution.StartTimer
{
    public class StartTimerManagerServiceLocator : GlobalLazyComponentForLegacyCode<IStartTimerManager>
    {
    }
}
