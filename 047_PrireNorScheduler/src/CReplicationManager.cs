/*
 * Builds replication objects and fetches replication logs by identifier. GetReplication wraps only
 * the identifier in a CReplicationAdapter, while GetReplicationComplete also loads the replication
 * Job definition from the metadata manager and attaches it. GetReplicationLog forwards to
 * GetExecutionLog, which reads the log table through the replication data adapter.
 */
using System;
using System.Data;
using PrireNor.Defs;

using PrireNor.EntityManager;
using PrireNor.Scheduler.Replication;
using PrireNor.Scheduler.Replication.DA;

using Prirenor.Metadata.Scheduler.Replication;
using Prirenor.Metadata;

using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Scheduler
{
    /// <summary>
    /// Replication manager
    /// </summary>
    internal class CReplicationManager
    {
        public CReplicationManager()
		{
		}

        public CReplication GetReplication(Guid idReplication)
        {
            // No definition is loaded here; GetReplicationComplete is the path that attaches the
            // Job.
            return new CReplicationAdapter(idReplication);
        }

        /// <summary>
        /// Returns the log for a replication
        /// </summary>
        /// <param name="idReplication">Replication identifier</param>
        /// <returns></returns>
        internal DataTable GetReplicationLog(Guid idReplication)
        {
            return GetExecutionLog(idReplication);
        }

        internal CReplication GetReplicationComplete(Guid idReplication)
        {
            CReplicationAdapter objRep = new CReplicationAdapter(idReplication);

            // Get replication definition
            objRep.SetJob(ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Scheduler.Replication.Job>(idReplication));

            // The metadata lookup uses the same identifier as the adapter, so the replication and
            // its attached Job share one id.
            return objRep;
        }
        
        /// <summary>
        /// Get replication log
        /// </summary>
        /// <param name="replicationId"></param>
        /// <returns></returns>
        private DataTable GetExecutionLog(Guid replicationId)
        {
            DataTable dt;
            CReplicationAdapterDA replicaAdapter = new CReplicationAdapterDA();

            // A new data adapter is created for each call, and the table it returns is passed back
            // unchanged.
            dt = replicaAdapter.getExecutionLog(replicationId);

            return dt;
        }
    }
}
