/*
 * Internal factory contract resolving an IBusinessKeyValueBuilder per EBusinessKeyType.
 */
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager
{
    internal interface IBusinessKeyValueBuilderFactory : IFactory<EBusinessKeyType, IBusinessKeyValueBuilder>
    {
    }
}
