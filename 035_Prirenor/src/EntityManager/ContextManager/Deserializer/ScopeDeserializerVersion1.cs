/*
 * Supplies version-1 generators: Get passes the ScopeType to the IScopeDeserializerV1 factory,
 * whose table covers only automatic, case and plain scopes.
 */
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    internal class ScopeDeserializerVersion1 : IDeserializerVersionExecution
    {
        private IScopeDeserializerV1 _scopeDeserializer;
        public ScopeDeserializerVersion1(IScopeDeserializerV1 scopeDeserializer)
        {
            _scopeDeserializer = scopeDeserializer;
        }

        public IScopeableGenerator Get(ScopeType type)
        {
            return _scopeDeserializer.GetInstance(type);
        }
    }
}
