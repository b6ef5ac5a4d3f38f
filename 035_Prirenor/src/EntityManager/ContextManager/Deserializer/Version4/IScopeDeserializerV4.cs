/*
 * Factory contract in the Version4 namespace resolving IScopeableGenerator per ScopeType.
 */
using PrireNor.ContextManager;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    public interface IScopeDeserializerV4 : IFactory<ScopeType, IScopeableGenerator>
    {
    }
}
