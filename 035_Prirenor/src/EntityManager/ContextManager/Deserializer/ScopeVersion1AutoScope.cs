/*
 * Reads a version-1 automatic scope. It keeps a backup of the raw buffer and persists the result
 * through IUtilScopeVersion1.
 */
using Prirenor.Injection.Attributes;
using PrireNor.ContextManager;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
namespace PrireNor.EntityManager.ContextManager.Deserializer
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScopeVersion1AutoScope : IScopeableGenerator
    {
        private IUtilScopeVersion1 _utilScopeVersion1;
        public ScopeVersion1AutoScope(IUtilScopeVersion1 utilScopeVersion1)
        {
            _utilScopeVersion1 = utilScopeVersion1;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            // The backup is written before parsing, so it exists even if Scope.ndeserialize
            // throws; in that case PersistUpdateScope is skipped.
            _utilScopeVersion1.SaveBackup(idScope, data);
            // In an unchecked context the cast keeps the low 32 bits, so 4294967297 becomes 1.
            IScopeable scope = NDeserialize(ois, (int)idScope);
            _utilScopeVersion1.PersistUpdateScope(idScope, scope);
            return scope;
        }
        private IScopeable NDeserialize(BAObjectInputStream ois, int idScope)
        {
            return Scope.ndeserialize(ois, idScope);
        }
    }
}
