/*
 * Rebuilds a plain version-5 scope from an int value followed by a long parent id. The parent is
 * resolved through IScopeManager.getScope, and the new scope is created beneath it.
 */
using System.IO;
using Prirenor.Injection.Attributes;
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    internal class ScopeVersion5Scope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion5Scope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                int value = ois.readInt();
                long parentId = ois.readLong();
                IScopeable parent = _scopeManager.getScope(parentId);
                // The last argument is fixed to true for every scope this reader creates.
                return _scopeManager.createScope(idScope, value, parent, true);
            }
            catch (IOException ex)
            {
                // Whichever catch matches, the result is the same: the exception is wrapped in
                // PrireNorRuntimeException and rethrown.
                throw new PrireNorRuntimeException(ex);
            }
            catch (ScopeDAException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (AttributeNotFoundException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (AttributeException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }
    }
}
