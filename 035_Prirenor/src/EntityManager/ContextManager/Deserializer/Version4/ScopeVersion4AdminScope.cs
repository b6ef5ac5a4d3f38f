/*
 * Rebuilds an admin scope from a version 2 to 4 payload. The payload is a GUID string followed by
 * an int tree node, and both go with the scope id to IScopeManager.RecoverAdminScope.
 */
using System;
using System.IO;
using Prirenor.Injection.Attributes;
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version4
{
    internal class ScopeVersion4AdminScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion4AdminScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }
        /// <summary>
        /// Listed errors are wrapped in PrireNorRuntimeException, but a FormatException from the
        /// guid is not.
        /// </summary>
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                // The string is read first and the int second. Changing this order breaks reading
                // of payloads already stored.
                var mcGuid = new Guid(ois.readString());
                int treeNode = ois.readInt();
                return _scopeManager.RecoverAdminScope(idScope, mcGuid, treeNode);
            }
            catch (BABeanUtilsException ex)
            {
                // Each catch passes the caught exception to PrireNorRuntimeException, so the
                // original stays available as its cause.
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
