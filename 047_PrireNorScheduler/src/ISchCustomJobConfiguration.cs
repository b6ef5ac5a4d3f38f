/*
 * Configuration contract holding only a settable MaxThreads limit, like the other thread settings.
 */
namespace PrireNor.Scheduler
{
    public interface ISchCustomJobConfiguration
    {
        int MaxThreads { get; set; }
    }
}
