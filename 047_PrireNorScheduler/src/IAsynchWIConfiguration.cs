/*
 * Configuration contract holding only a settable MaxThreads thread limit.
 */
namespace PrireNor.Scheduler
{
    public interface IAsynchWIConfiguration
    {
        int MaxThreads { get; set; }
    }
}
