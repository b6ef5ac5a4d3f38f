/*
 * Internal contract for running a job value object of a given content type inside a Hangfire
 * PerformContext.
 */
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler;
using Hangfire.Server;

namespace PrireNor.Scheduler.Execution
{
    internal interface IBackgroundJobExecution
    {
        void ExecuteJob(PerformContext context, JobVO jobInfo, JobContentType jobContentType);
    }
}
