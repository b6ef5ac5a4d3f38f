/*
 * Satisfies the run-time calculator interface by doing nothing, so the schedule's next run time
 * stays unchanged.
 */
using Prirenor.Metadata.Scheduler;

namespace PrireNor.Scheduler.RecurringJobs
{
    internal class NullRunTimeCalculator : ITimerStartEventRunTimeCalculator
    {
        public void UpdateNextRunTime(Schedule sched)
        {
            return;
        }
    }
}
