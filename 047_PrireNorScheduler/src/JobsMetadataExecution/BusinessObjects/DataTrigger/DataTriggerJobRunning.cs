/*
 * Extends the shared scheduler Trigger with a data trigger's run state, namely a nullable start
 * time, state code and retry count, plus the DataTrigger metadata it runs.
 */
using System;
using Prirenor.Metadata.Scheduler.DataTrigger;
using Prirenor.UtilCommon.Scheduler.VO;
using Trigger = Prirenor.Interfaces.Scheduler.Triggers.Trigger;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1600 // Elements must be documented
#pragma warning disable SA1649 // File name must match first type name

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger
{
    public class DataTriggerJobRunning : Trigger
    {
        public DateTime? StartRunTime { get; set; }

        public int? RunningState { get; set; }

        public int? RetryingCount { get; set; }

        /// <summary>
        /// The global:: path is needed because inside this namespace the bare name DataTrigger
        /// resolves to the enclosing namespace, not the metadata type.
        /// </summary>
        public global::Prirenor.Metadata.Scheduler.DataTrigger.DataTrigger DataTrigger { get; set; }
    }
}
