/*
 * Declares how one asynchronous ECM job is run; throwException defaults to false.
 */
using PrireNor.Defs;
using Prirenor.BusinessEntities.ECM;
using Prirenor.BusinessEntities;

namespace PrireNor.Scheduler.ECM
{
    public interface IAsynchECMProcessor
    {
        void RunJob(AsyncECMJob job, bool throwException = false);
    }
}
