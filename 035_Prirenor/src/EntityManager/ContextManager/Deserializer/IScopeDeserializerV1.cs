/*
 * Factory contract that resolves an IScopeableGenerator for a given ScopeType.
 */
using PrireNor.ContextManager;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    public interface IScopeDeserializerV1 : IFactory<ScopeType, IScopeableGenerator>
    {
    }
}
