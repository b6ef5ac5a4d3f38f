/*
 * Internal factory contract resolving an IReplicateEntityService per EBusinessKeyType.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager.Replication.Services
{
    internal interface IReplicateEntityServiceFactory : IFactory<EBusinessKeyType, IReplicateEntityService>
    {
    }
}
