/*
 * Defines one entry point that rebuilds a scope object from its id, type, raw bytes and stored
 * version.
 */
using PrireNor.ContextManager;
using PrireNor.PAL;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    public interface IScopeDeserializerFacade
    {
        IScopeable Deserialize(long idScope, ScopeType scopeType, byte[] content, ScopeVersion scopeVersion);
    }
}
