/*
 * Maintenance task contract with a single Run method that takes MaintenanceTaskData.
 */
namespace PrireNor.Scheduler
{
    public interface IMaintenanceTask
    {
        void Run(MaintenanceTaskData data);
    }
}
