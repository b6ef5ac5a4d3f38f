using System;
using PrireNor.EntityManager.DA;

namespace PrireNor.EntityManager.Util
{
    /// <summary>
    /// Conversions between the numeric ids and the Guids of entity instances (the instance Guid
    /// column of the entity's table, as CEntityDA reads it); users are instances of WFUSER.
    /// </summary>
    public static class PrirenorIdUtil
    {
        private const string UsersEntityName = "WFUSER";

        /// <summary>The numeric id of the instance with that Guid; null when there is none.</summary>
        public static long? GetIdByGuid(Guid entityGuid, Guid instanceGuid)
        {
            return CEntityDA.GetInstanceIdByGuid(CEntityManager.GetEntity(entityGuid), instanceGuid);
        }

        /// <summary>The Guid of the instance with that numeric id.</summary>
        public static Guid GetGuidById(Guid entityGuid, long instanceId)
        {
            return CEntityDA.GetInstanceGuidById(CEntityManager.GetEntity(entityGuid), instanceId);
        }

        /// <summary>The numeric id of the user with that Guid; null when there is none.</summary>
        public static int? GetUser(Guid userGuid)
        {
            long? id = CEntityDA.GetInstanceIdByGuid(CEntityManager.GetEntity(UsersEntityName), userGuid);
            return id.HasValue ? (int?)id.Value : null;
        }

        /// <summary>The Guid of the user with that numeric id.</summary>
        public static Guid GetUser(int idUser)
        {
            return CEntityDA.GetInstanceGuidById(CEntityManager.GetEntity(UsersEntityName), idUser);
        }
    }
}
