/*
 * Gives code outside the injection container lazy global access to the IWrapperSchedulerExecution
 * implementation.
 */
using Prirenor.Injection.ServiceLocator;
using Prirenor.Scheduler.Framework.Hangfire;

namespace Prirenor.Scheduler.Framework
{
    public class SchedulerWrapperExecutionServiceLocator : GlobalLazyComponentForLegacyCode<IWrapperSchedulerExecution>
    {

    }
}
