using PrireNor.EntityManager;
using PrireNor.EntityManager.Replication;
using PrireNor.PAL;

namespace PrireNor.EntityManager.Replication.Services
{
    /// <summary>
    /// Replicate entity service contract
    /// </summary>
    internal interface IReplicateEntityService
    {
        /// <summary>
        /// Executes the replicate entity process
        /// </summary>
        /// <param name="replicatedEntity">Entity to be replicated</param>
        /// <param name="replicationParameters">Replication Parameters</param>
        void DoReplicateEntity(CEntity replicatedEntity, ReplicationEntityParameters replicationParameters);
    }
}
