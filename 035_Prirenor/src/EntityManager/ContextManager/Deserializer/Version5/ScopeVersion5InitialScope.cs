/*
 * Rebuilds a version-5 initial scope from a single int case number. It creates the scope through
 * IScopeManager.createIntitialProcessScope with the stored scope id.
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
    internal class ScopeVersion5InitialScope : IScopeableGenerator
    {
        private IScopeManager _scopeManager;
        public ScopeVersion5InitialScope(IScopeManager scopeManager)
        {
            _scopeManager = scopeManager;
        }
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            try
            {
                int caseNumber = ois.readInt();
                // The parameter order differs from the other readers: case number first, then
                // scope id. The third argument is fixed at 0 rather than read from the payload.
                return _scopeManager.createIntitialProcessScope(caseNumber, idScope, 0);
            }
            catch (BABeanUtilsException ex)
            {
                // Each listed failure type is rethrown as PrireNorRuntimeException wrapping the
                // original.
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
