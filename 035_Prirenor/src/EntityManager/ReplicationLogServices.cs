/*
 * Writes replication execution entries through the shared log manager. Each call fetches the
 * replication logger, stamps it with the job id and either no exception or the given one, then
 * writes it.
 */
using System;
using PrireNor.Defs;
using PrireNor.Log;

namespace PrireNor.EntityManager
{
    public class ReplicationLogServices : IReplicationLogServices
    {
        public void AddToExecutionLog(Guid replicationId)
        {
            var mgr = CLogManager.getInstance();
            var logger = (CReplicationLog)mgr.getLogger(LogType.REPLICATION_LOG);
            logger.guidReplication = replicationId;
            logger.logException = null;

            mgr.write(logger);
        }

        public void AddToExecutionLog(Guid replicationId, Exception ex)
        {
            var mgr = CLogManager.getInstance();
            var logger = (CReplicationLog)mgr.getLogger(LogType.REPLICATION_LOG);
            logger.guidReplication = replicationId;
            logger.logException = ex;

            mgr.write(logger);
        }
    }
}
