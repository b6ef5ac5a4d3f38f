/*
 * Two operations on a Schedule: processing it and updating its next runtime.
 */
namespace PrireNor.Scheduler
{
    internal interface ITimerStartEventProcessor
    {
        void Process(Schedule sched);
        void UpdateNextRuntime(Schedule sched);
    }
}
