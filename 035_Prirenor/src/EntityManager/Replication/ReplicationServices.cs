/*
 * Entry point for replicating an entity. Its constructor asks BusinessKeyLogicSelector for a
 * business key strategy and gets the matching IReplicateEntityService from the factory. Because
 * the component is lifetime scoped, that choice holds for the whole scope, and every
 * ReplicateEntity call goes to the same service.
 */
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager.Replication.Services;

namespace PrireNor.EntityManager.Replication
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class ReplicationServices : IReplicationServices
    {
        private readonly IReplicateEntityService _replicateEntityService;

        public ReplicationServices(IReplicateEntityServiceFactory replicateEntityServiceFactory)
        {
            var replicationKeyStrategy = BusinessKeyLogicSelector.GetBusinessKeyLogic();

            _replicateEntityService = replicateEntityServiceFactory.GetInstance(replicationKeyStrategy);
        }

        public void ReplicateEntity(CEntity replicatedEntity, ReplicationEntityParameters replicationParameters)
        {
            _replicateEntityService.DoReplicateEntity(replicatedEntity, replicationParameters);
        }
    }
}
