using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Scheduler.Framework
{
    public class SchedulerWrapperExecutionServiceLocator : GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>
    {

    }
}
