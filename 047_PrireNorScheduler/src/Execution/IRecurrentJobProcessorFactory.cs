using Prirenor.Injection.Factories;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Gives the recurring job that runs a maintenance task (see RecurringJobProcessorFactory).
    /// </summary>
    public interface IRecurrentJobProcessorFactory : IFactory<MaintenanceTaskType, IRecurringJob>
    {
    }
}
