/*
 * Internal factory contract resolving an IEntityDAFacade per EBusinessKeyType.
 */
using PrireNor.EntityManager.DA;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager
{
    internal interface IEntityDAFacadeFactory : IFactory<EBusinessKeyType, IEntityDAFacade>
    {
    }
}
