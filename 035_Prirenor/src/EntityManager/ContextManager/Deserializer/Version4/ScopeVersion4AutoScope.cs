/*
 * Rebuilds an automatic scope from version 4 content. It reads three ints from the stream,
 * resolves the parent scope through IScopeManager, and asks the manager to create the scope.
 * Unlike the version 1 path, nothing is backed up or persisted here. Each of the five listed
 * exception types is wrapped in PrireNorRuntimeException, so callers catch a single type.
 */
using System.IO;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    internal class ScopeVersion4AutoScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion4AutoScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // The three reads take the stream in fixed order (process instance id,
                // useProcessEntity, parent scope id); reordering them assigns each int to the
                // wrong argument.
                var idProcessInstance = ois.readInt();
                var useProcessEntity = ois.readInt();
                var idParentScope = ois.readInt();
                // The parent is fetched first because createAutomaticScope takes the parent scope
                // object, not its id.
                var parentScope = _scopeManager.getScope(idParentScope);
                return _scopeManager.createAutomaticScope(idScope, idProcessInstance, useProcessEntity, parentScope);
            }
            catch (BABeanUtilsException e)
            {
                // Each catch keeps the original exception as the inner cause; exception types not
                // listed here pass through unwrapped.
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.ContextManager.ScopeDAException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (IOException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.EntityManager.Entities.AttributeException e)
            {
                throw new PrireNorRuntimeException(e);
            }
            catch (PrireNor.ContextManager.AttributeNotFoundException e)
            {
                throw new PrireNorRuntimeException(e);
            }
        }
    }
}
