/*
 * Rebuilds an admin scope from a version-5 payload and recovers it through
 * IScopeManager.RecoverAdminScope. The body reads the same layout as the version-4 admin reader: a
 * GUID string, then an int tree node.
 */
using System;
using System.IO;
using Prirenor.Injection.Attributes;
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    internal class ScopeVersion5AdminScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion5AdminScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // new Guid(string) throws FormatException on a malformed value, and that exception
                // is not among the ones wrapped below.
                var mcGuid = new Guid(ois.readString());
                int treeNode = ois.readInt();
                return _scopeManager.RecoverAdminScope(idScope, mcGuid, treeNode);
            }
            catch (BABeanUtilsException ex)
            {
                // Each listed failure is rethrown as PrireNorRuntimeException with the original as
                // its argument, so the caller sees one exception type for all of them.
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
