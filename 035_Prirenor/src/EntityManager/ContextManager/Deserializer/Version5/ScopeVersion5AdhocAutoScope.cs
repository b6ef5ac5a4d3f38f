/*
 * Rebuilds a version-5 ad hoc automatic scope. It resolves the parent through IScopeManager and
 * creates the child under the stored scope id. Listed exceptions are rethrown wrapped, with the
 * original kept as the cause.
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
    internal class ScopeVersion5AdhocAutoScope : IScopeableGenerator
    {
        private readonly IScopeManager _scopeManager;

        public ScopeVersion5AdhocAutoScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        /// <summary>
        /// The payload is one long, the parent scope id. Listed errors are wrapped in
        /// PrireNorRuntimeException.
        /// </summary>
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // The parent is looked up before creation, so a failing lookup surfaces here and
                // no child scope is requested.
                long parentId = ois.readLong();
                var parent = _scopeManager.getScope(parentId);

                // The ad hoc variant takes the parent first and the id second, unlike
                // createAutomaticScope, which takes the id first.
                return _scopeManager.CreateAdhocAutomaticScope(parent, idScope);
            }
            catch (BABeanUtilsException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (ScopeDAException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (IOException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (AttributeException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
            catch (AttributeNotFoundException ex)
            {
                throw new PrireNorRuntimeException(ex);
            }
        }
    }
}
