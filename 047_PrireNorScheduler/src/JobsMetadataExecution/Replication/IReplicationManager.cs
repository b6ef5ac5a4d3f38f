using Prirenor.Metadata.Scheduler.Replication;
using PrireNor.Defs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Scheduler.JobsMetadataExecution.Replication
{
    /// <summary>
    /// Reads replications from metadata and builds the objects that execute them.
    /// </summary>
    public interface IReplicationManager
    {
        /// <summary>
        /// Gets all replications to update their next run time.
        /// </summary>
        /// <returns>List of replications without next run time or with a next run time lower than the current datetime.</returns>
        List<CReplication> GetReplicationsToUpdateNextRunTime();

        /// <summary>
        /// Gets all replications for running.
        /// </summary>
        /// <returns>List of scheduled replications from metadata.</returns>
        IEnumerable<IReplication> GetReplicationsForRunning();

        /// <summary>
        /// Initializes an IReplication object using the given replicationId.
        /// </summary>
        /// <param name="replicationId">The id of the replication.</param>
        /// <returns>The IReplication object.</returns>
        IReplication GetReplicationObject(Guid replicationId, Prirenor.Metadata.Scheduler.Replication.Job metadata = null);
    }
}
