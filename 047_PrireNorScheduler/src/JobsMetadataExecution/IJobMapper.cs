/*
 * Converts between stored custom job records and CJob execution objects in both directions, and
 * adds date and schedule helpers. The two MapBusinessToExecutionObject overloads accept either
 * running-job records or metadata jobs and both produce a CJob array, while the reverse map turns
 * a single CJob back into a metadata job.
 */
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Custom;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.CustomJob;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System;
using System.Collections.Generic;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    /// <summary>
    /// Interface for Metadata/execution and execution/metadata transformations 
    /// </summary>
    public interface IJobMapper
    {
        CJob[] MapBusinessToExecutionObject(List<CustomJobRunning> jobsForExecution);

        Prirenor.Metadata.Scheduler.Custom.Job MapExecutionToBusinessObject(CJob arrjob);

        CJob[] MapBusinessToExecutionObject(List<Prirenor.Metadata.Scheduler.Custom.Job>  jobsForExecution);

        int GetIntegerDateFormat(DateTime date);

        OldScheduleParameters GetOldScheduleParameters(Prirenor.Metadata.Scheduler.JobSchedule jobSchedule);
    }
}
