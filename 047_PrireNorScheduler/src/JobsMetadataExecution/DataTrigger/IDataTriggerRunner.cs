/*
 * Single entry point that runs the current data trigger jobs.
 */
namespace PrireNor.Scheduler.JobsMetadataExecution.DataTrigger
{
    public interface IDataTriggerRunner
    {
        void RunCurrentJobs();
    }
}
