/*
 * Rebuilds an initial process scope from version 4 content, which holds a single int read as
 * idPoint; IScopeManager then creates the scope. Exceptions of the five listed types, from the
 * read or from creation, are wrapped in PrireNorRuntimeException.
 */
using System.IO;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    internal class ScopeVersion4InitialScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion4InitialScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                var idPoint = ois.readInt();
                // Argument order differs from the other generators: the point id comes first, then
                // the scope id, then a literal 0 as the third argument.
                return _scopeManager.createIntitialProcessScope(idPoint, idScope, 0);
            }
            catch (BABeanUtilsException e)
            {
                // The original exception becomes the inner cause; types not caught here propagate
                // as they are.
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
