/*
 * Recurring schedule contract: register tasks, update from RecurringJobData, and return untyped
 * data.
 */
using Prirenor.UtilCommon.Scheduler.VOs;

namespace PrireNor.Scheduler
{
    public interface IRecurringSchedule
    {
        void RegisterTasks();

        void Update(RecurringJobData jobInfo);

        object GetData();
    }
}
