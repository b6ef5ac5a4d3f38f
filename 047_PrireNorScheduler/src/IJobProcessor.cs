/*
 * Processes a single CJob under LogSettings; T must be a reference type.
 */
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler
{
    public interface IJobProcessor<T> where T : class
    {
        void ProcessJob(CJob oJob, LogSettings settings);
    }
}
