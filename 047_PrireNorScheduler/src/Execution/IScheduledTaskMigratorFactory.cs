using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler.Execution
{
    /// <summary>
    /// Gives the migrator of a maintenance task from scheduler 1.0 to 2.0 (see ScheduledTaskMigratorFactory).
    /// </summary>
    public interface IScheduledTaskMigratorFactory : IFactory<MaintenanceTaskType, ISchedulerMigrator>
    {
    }
}
