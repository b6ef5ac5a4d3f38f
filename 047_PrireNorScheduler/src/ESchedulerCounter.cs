/*
 * Names of the scheduler counters for async and job threads and queue sizes.
 */
namespace PrireNor.Scheduler
{
    public enum ESchedulerCounter
    {
        ASYNC_THREADS,
        ASYNC_QUEUE_SIZE,
        JOB_THREADS,
        JOB_QUEUE_SIZE
    }
}
