/*
 * Reads a version-1 case scope in the same order as the automatic variant: backup, then parse,
 * then persist. Parsing goes through CaseScope.Ndeserialize.
 */
using System;
using Prirenor.Injection.Attributes;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    internal class ScopeVersion1CaseScope : IScopeableGenerator
    {
        private IUtilScopeVersion1 _utilScopeVersion1;
        public ScopeVersion1CaseScope(IUtilScopeVersion1 utilScopeVersion1)
        {
            _utilScopeVersion1 = utilScopeVersion1;
        }
        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            _utilScopeVersion1.SaveBackup(idScope, data);
            // Convert.ToInt32 throws OverflowException for ids outside the int range, such as
            // 2147483648. By then the backup has already been saved.
            IScopeable scope = NDeserialize(ois, Convert.ToInt32(idScope));
            _utilScopeVersion1.PersistUpdateScope(idScope, scope);
            return scope;
        }
        private IScopeable NDeserialize(BAObjectInputStream ois, int idScope)
        {
            return CaseScope.Ndeserialize(ois, idScope);
        }
    }
}
