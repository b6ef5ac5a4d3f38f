/*
 * A mutable pair of public fields: a logging flag and a processed-job counter.
 */
using Prirenor.Metadata.Scheduler;

namespace PrireNor.Scheduler
{
    public class LogSettings
    {
        public bool logging;
        public int iJobProcessedCount;
    }
}
