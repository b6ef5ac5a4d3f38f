/*
 * Rebuilds a scope from version 4 content. It reads the scope machine id and the parent scope id
 * as two ints, resolves the parent through IScopeManager, and then creates the scope. Five
 * exception types from the read, the lookup or the creation are wrapped in
 * PrireNorRuntimeException.
 */
using System.IO;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    internal class ScopeVersion4Scope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion4Scope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // The reads consume the stream in fixed order, machine id then parent id; swapping
                // them would pass each id to the wrong place.
                var idScopeMachine = ois.readInt();
                var idScopeParent = ois.readInt();
                // The parent is fetched before creation because createScope takes the parent scope
                // object; a lookup exception of any listed type is wrapped below.
                var parentScope = _scopeManager.getScope(idScopeParent);
                // Every scope rebuilt here passes the literal true as the fourth argument.
                return _scopeManager.createScope(idScope, idScopeMachine, parentScope, true);
            }
            catch (IOException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.ContextManager.ScopeDAException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.ContextManager.AttributeNotFoundException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.EntityManager.Entities.AttributeException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (BABeanUtilsException e)
            {
                throw new PrireNorRuntimeException(e);
            }
        }
    }
}
