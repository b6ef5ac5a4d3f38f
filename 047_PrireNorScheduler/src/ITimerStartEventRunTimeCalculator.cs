/*
 * Single void operation updating a given Schedule's next run time.
 */
namespace PrireNor.Scheduler
{
    internal interface ITimerStartEventRunTimeCalculator
    {
        void UpdateNextRunTime(Schedule sched);
    }
}
