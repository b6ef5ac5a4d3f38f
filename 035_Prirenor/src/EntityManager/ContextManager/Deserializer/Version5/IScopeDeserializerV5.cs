/*
 * Factory contract in the Version5 namespace resolving IScopeableGenerator per ScopeType.
 */
using PrireNor.ContextManager;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    public interface IScopeDeserializerV5 : IFactory<ScopeType, IScopeableGenerator>
    {
    }
}
