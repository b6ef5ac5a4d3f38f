using PrireNor.PAL;

namespace PrireNor.EntityManager.Replication
{
    /// <summary>
    /// Interface that exposes methods for 
    /// replication methods
    /// </summary>
    public interface IReplicationServices
    {
        /// <summary>
        /// Executes a replication of the entity based on the the query specified in the query policy
        /// </summary>
        /// <param name="oEntRep">The entity that contains the query policy to select rows of the entity</param>
        /// <param name="replicationParameters">Parameters to be used in replication</param>
        void ReplicateEntity(CEntity oEntRep, ReplicationEntityParameters replicationParameters);
    }
}
