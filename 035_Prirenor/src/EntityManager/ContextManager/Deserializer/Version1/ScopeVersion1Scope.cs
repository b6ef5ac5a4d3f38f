/*
 * Rebuilds a version 1 scope in three steps: save the raw bytes as a backup, rebuild through
 * Scope.ndeserialize, then persist the result. The backup is written before rebuilding, so the
 * original bytes are stored even if rebuilding fails. Both storage calls go through the
 * IUtilScopeVersion1 given to the constructor.
 */
using System;
using PrireNor.EntityManager.ContextManager.Deserializer;
using PrireNor.EntityManager.ContextManager.Deserializer.Version1;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.Util;

namespace PrireNor.EntityManager.ContextManager.Deserializer.Version1
{
    internal class ScopeVersion1Scope : IScopeableGenerator
    {
        private IUtilScopeVersion1 _utilScopeVersion1;
        
        public ScopeVersion1Scope(IUtilScopeVersion1 utilScopeVersion1)
        {
            _utilScopeVersion1 = utilScopeVersion1;
        }

        public IScopeable Deserialize(BAObjectInputStream ois, long idScope, sbyte[] data)
        {
            _utilScopeVersion1.SaveBackup(idScope,data);
			// Convert.ToInt32 throws OverflowException for an id beyond int range; by then the
			// backup is already saved.
			var obj = NDeserialize(ois, System.Convert.ToInt32(idScope));
            _utilScopeVersion1.PersistUpdateScope(idScope,obj);
            return obj;
        }

        private IScopeable NDeserialize(BAObjectInputStream ois, int idScope)
        {
            return PrireNor.ContextManager.Scope.ndeserialize(ois, idScope);
        }
    }
}
