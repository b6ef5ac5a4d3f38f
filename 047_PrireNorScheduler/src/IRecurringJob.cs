/*
 * Executes a recurring job by optional id, and can recalculate its next runtime.
 */
using System;

namespace PrireNor.Scheduler
{
    public interface IRecurringJob
    {
        void ExecuteJob(Guid? jobId, bool calculateNextRuntime = false);
    }
}
