/*
 * Defines the per-type step that reads a scope from an already opened object stream, also given
 * its raw bytes.
 */
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;

namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    public interface IScopeableGenerator
    {
        IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data);
    }
}
