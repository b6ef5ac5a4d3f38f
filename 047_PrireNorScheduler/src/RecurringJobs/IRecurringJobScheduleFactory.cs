using Prirenor.Injection.Factories;
using Prirenor.UtilCommon.Scheduler.Enum;

namespace PrireNor.Scheduler.RecurringJobs
{
    /// <summary>
    /// Gives the recurring service that schedules a maintenance task (see RecurringJobScheduleFactory).
    /// </summary>
    public interface IRecurringJobScheduleFactory : IFactory<MaintenanceTaskType, PrireNor.Scheduler.IRecurringSchedule>
    {
    }
}
