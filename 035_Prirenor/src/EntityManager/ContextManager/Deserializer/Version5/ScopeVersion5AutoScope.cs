/*
 * Rebuilds a version-5 automatic scope from three values read in order: task id, case number and
 * parent scope id. It resolves the parent first, then creates the scope through
 * IScopeManager.createAutomaticScope.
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
    internal class ScopeVersion5AutoScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion5AutoScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // The two ints must be read before the long. Reordering these reads would misalign
                // every later field in stored payloads.
                int taskId = ois.readInt();
                int caseNumber = ois.readInt();

                long parentId = ois.readLong();
                // Because the parent is resolved first, a failed lookup stops createAutomaticScope
                // from being called. Listed failures arrive at the caller as
                // PrireNorRuntimeException.
                IScopeable parent = _scopeManager.getScope(parentId);

                return _scopeManager.createAutomaticScope(idScope, taskId, caseNumber, parent);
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
