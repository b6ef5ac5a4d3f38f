/*
 * Pairs a running custom job's Guid with its next run time and its Job definition, where Job is
 * the alias to the Prirenor.Metadata.Scheduler.Custom type declared inside the namespace.
 */
using System;
using Prirenor.Metadata.Scheduler.Custom;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1649 // File name must match first type name
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob
{
    using Job = Prirenor.Metadata.Scheduler.Custom.Job;
    public class CustomJobRunning
    {
        public Guid Id { get; set; }

        public DateTime NextRunTime { get; set; }

        public Job Job { get; set; }
    }
}
