/*
 * ECM synchronization configuration contract holding only a settable MaxThreads limit.
 */
namespace PrireNor.Scheduler
{
    public interface IEcmSynchronizationConfiguration
    {
        int MaxThreads { get; set; }
    }
}
