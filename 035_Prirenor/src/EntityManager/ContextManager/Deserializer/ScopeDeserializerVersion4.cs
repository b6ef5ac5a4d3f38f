/*
 * Supplies generators for stored versions 2 to 4, which the version factory all routes here. Get
 * passes the ScopeType to the IScopeDeserializerV4 factory, whose table has admin, automatic,
 * case, initial and plain entries.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version4;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScopeDeserializerVersion4 : IDeserializerVersionExecution
    {
        private IScopeDeserializerV4 _scopeDeserializer;
        public ScopeDeserializerVersion4(IScopeDeserializerV4 scopeDeserializer)
        {
            _scopeDeserializer = scopeDeserializer;
        }

        public IScopeableGenerator Get(ScopeType type)
        {
            return _scopeDeserializer.GetInstance(type);
        }
    }
}
