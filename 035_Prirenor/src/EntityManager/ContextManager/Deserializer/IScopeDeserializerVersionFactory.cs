/*
 * Factory contract that chooses an IDeserializerVersionExecution for a given ScopeVersion value.
 */
using PrireNor.ContextManager;
using Prirenor.Injection.Factories;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    public interface IScopeDeserializerVersionFactory : IFactory<ScopeVersion, IDeserializerVersionExecution>
    {
    }
}
