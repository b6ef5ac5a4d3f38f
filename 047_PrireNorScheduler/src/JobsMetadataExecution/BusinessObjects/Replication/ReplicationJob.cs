/*
 * Ties a replication job's Jobs-table id to its next run time and its Job metadata, where Job is
 * the alias to the replication Job type, not the custom one.
 */
using System;
using Prirenor.Metadata.Scheduler.Replication;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication
{
    using Job = Prirenor.Metadata.Scheduler.Replication.Job;
    public class ReplicationJob
    {
        /// <summary>
        /// Id job of the replication registered in Jobs table.
        /// </summary>
        public Guid IdJob { get; set; }

        public DateTime NextRunTime { get; set; }

        public Job Job { get; set; }
    }
}
