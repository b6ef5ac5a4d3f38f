using Prirenor.Metadata.Scheduler.Replication;
using PrireNor.Defs;
using PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.Replication;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler.JobsMetadataExecution.Replication
{
    /// <summary>
    /// Converts stored replication jobs into executable replications.
    /// </summary>
    public interface IReplicationMapper
    {
        /// <summary>
        /// Maps <see cref="IEnumerable<ReplicationJob>"/> to <see cref="List<CReplication>"/>
        /// </summary>
        /// <param name="replicationJobs"></param>
        /// <returns></returns>
        List<CReplication> MapBusinessToExecutionObject(IEnumerable<ReplicationJob> replicationJobs);

        /// <summary>
        /// Gets all replications with no calculated next run time from metadata.
        /// </summary>
        /// <returns></returns>
        List<ReplicationJob> GetDeltaToUpdateNextRunTime(List<Prirenor.Metadata.Scheduler.Replication.Job> replications, List<ReplicationJob> replicationsWithoutNextRunTime);
    }
}
