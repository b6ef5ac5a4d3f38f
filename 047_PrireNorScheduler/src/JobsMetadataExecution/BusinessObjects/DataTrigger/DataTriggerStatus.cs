/*
 * Reports a data trigger's processing result as a status code, the retry count so far and a flag
 * for whether the trigger finished.
 */
#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger
{
    public class DataTriggerStatus
    {
        public int ProcessStatus { get; set; }

        public int RetryingCount { get; set; }

        public bool FinishDataTrigger { get; set; }
    }
}
