/*
 * Rebuilds a version-5 case scope from two ints, task id then case number. They go with the scope
 * id to IScopeManager.createCaseScope, and no parent is read for this type.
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
    internal class ScopeVersion5CaseScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion5CaseScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                int taskId = ois.readInt();
                int caseNumber = ois.readInt();
                // The id comes first in the call although it is not part of the payload; the two
                // read values follow in the order they were read.
                return _scopeManager.createCaseScope(idScope, taskId, caseNumber);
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
