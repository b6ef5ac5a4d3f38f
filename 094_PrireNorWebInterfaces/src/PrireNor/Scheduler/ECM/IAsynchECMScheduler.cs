/*
 * Declares how an asynchronous ECM job is handed over for scheduling.
 */
using Prirenor.BusinessEntities.ECM;

namespace PrireNor.Scheduler.ECM
{
    public interface IAsynchECMScheduler
    {
        void Schedule(AsyncECMJob job);
    }
}
