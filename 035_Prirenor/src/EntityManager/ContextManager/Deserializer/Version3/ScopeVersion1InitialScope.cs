/*
 * Rebuilds an initial process scope with the version 1 steps: back up the raw bytes, rebuild
 * through InitialProcessScope.Ndeserialize, then persist the result through the injected
 * IUtilScopeVersion1.
 */
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version3
{
    internal class ScopeVersion1InitialScope : IScopeableGenerator
    {
        private IUtilScopeVersion1 _utilScopeVersion1;
        
        public ScopeVersion1InitialScope(IUtilScopeVersion1 utilScopeVersion1)
        {
            _utilScopeVersion1 = utilScopeVersion1;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            _utilScopeVersion1.SaveBackup(idScope,data);
			// In an unchecked context the (int) cast keeps only the low 32 bits, so an id above
			// int.MaxValue becomes a different, possibly negative number; this differs from the
			// Convert.ToInt32 path used for version 1 scopes.
			var obj = NDeserialize(ois, (int)idScope);
            // With the default UtilScopeVersion1, the rebuilt object must be a GenericScope, or
            // this step throws InvalidCastException after the backup has already been saved.
            _utilScopeVersion1.PersistUpdateScope(idScope,obj);
            return obj;
        }

        private IScopeable NDeserialize(BAObjectInputStream ois, int idScope)
        {
            return PrireNor.ContextManager.InitialProcessScope.Ndeserialize(ois,idScope);
        }
    }
}
