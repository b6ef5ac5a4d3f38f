/*
 * Two scheduler states: Running is zero and Stopped is one.
 */
namespace PrireNor.Scheduler
{
    public enum ESchedulerState
    {
        Running = 0,
        Stopped = 1
    }
}
