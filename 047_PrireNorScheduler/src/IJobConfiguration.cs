/*
 * Job configuration contract holding only a settable MaxThreads thread count.
 */
namespace PrireNor.Scheduler
{
    public interface IJobConfiguration
    {
        int MaxThreads { get; set; }
    }
}
