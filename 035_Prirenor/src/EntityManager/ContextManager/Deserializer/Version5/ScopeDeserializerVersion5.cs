/*
 * Supplies version-5 generators. The version factory routes ScopeVersion.Version5 here, and Get
 * passes the ScopeType to the IScopeDeserializerV5 factory to get the reader for that type.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    internal class ScopeDeserializerVersion5 : IDeserializerVersionExecution
    {
        private IScopeDeserializerV5 _scopeDeserializer;
        public ScopeDeserializerVersion5(IScopeDeserializerV5 scopeDeserializer)
        {
            _scopeDeserializer = scopeDeserializer;
        }

        public IScopeableGenerator Get(ScopeType type)
        {
            return _scopeDeserializer.GetInstance(type);
        }
    }
}
