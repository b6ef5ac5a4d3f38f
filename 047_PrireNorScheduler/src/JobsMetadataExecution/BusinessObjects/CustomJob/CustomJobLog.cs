/*
 * Carries one custom job log entry: the job's Guid and the DateTime of that execution, with no
 * logic of its own.
 */
using System;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob
{
    public class CustomJobLog
    {
        public Guid GuidJob { get; set; }

        public DateTime JobExecutionDate { get; set; }
    }
}
