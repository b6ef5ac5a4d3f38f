/*
 * Rebuilds a case scope from version 4 content. It reads the case id and the useProcessEntity
 * value as two ints, in that order, and has IScopeManager create the scope under the given scope
 * id. No parent scope is looked up, and only three exception types are wrapped in
 * PrireNorRuntimeException, fewer than in the other version 4 generators.
 */
using System.IO;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    internal class ScopeVersion4CaseScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion4CaseScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                var idCase = ois.readInt();
                var useProcessEntity = ois.readInt();
                // idScope stays a long here, while both values read from the stream are ints.
                return _scopeManager.createCaseScope(idScope, idCase, useProcessEntity);
            }
            catch (BABeanUtilsException e)
            {
                // ScopeDAException and AttributeNotFoundException are not caught here, unlike in
                // the other version 4 generators, so they pass through unwrapped.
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
        }
    }
}
