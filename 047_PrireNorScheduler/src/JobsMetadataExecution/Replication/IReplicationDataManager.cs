/*
 * Reads replication job records, either all of them or those selected for execution relative to a
 * given fromDate.
 */
using System;
using System.Collections.Generic;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;

namespace PrireNor.Scheduler.JobsMetadataExecution.Replication
{
    public interface IReplicationDataManager
    {
        List<ReplicationJob> GetReplicationJobData();
        List<ReplicationJob> GetReplicationJobsForExecution(DateTime fromDate);
    }
}
