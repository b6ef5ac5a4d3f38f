/*
 * Defines the lookup from a scope type to the IScopeableGenerator that rebuilds scopes of that
 * type.
 */
using PrireNor.ContextManager;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.EntityManager.ContextManager.Deserializer;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    public interface IDeserializerVersionExecution
    {
        IScopeableGenerator Get(ScopeType type);
    }
}
