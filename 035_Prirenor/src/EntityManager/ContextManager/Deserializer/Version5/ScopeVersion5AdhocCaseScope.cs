/*
 * Rebuilds a version-5 ad hoc case scope from an int case number followed by a GUID string. Both
 * go with the scope id to IScopeManager.CreateAdhocCaseScope.
 */
using System;
using System.IO;
using PrireNor.ContextManager;
using PrireNor.EntityManager.Entities;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;
namespace PrireNor.EntityManager.ContextManager.Deserializer.Version5
{
    internal class ScopeVersion5AdhocCaseScope : IScopeableGenerator
    {
        private readonly IScopeManager _scopeManager;

        public ScopeVersion5AdhocCaseScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                int caseNumber = ois.readInt();
                // Guid.Parse throws FormatException for a malformed string. None of the catches
                // below handle it, so it reaches the caller unwrapped.
                Guid processGuid = Guid.Parse(ois.readString());
                return _scopeManager.CreateAdhocCaseScope(caseNumber, processGuid, idScope);
            }
            catch (BABeanUtilsException ex)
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
        }
    }
}
