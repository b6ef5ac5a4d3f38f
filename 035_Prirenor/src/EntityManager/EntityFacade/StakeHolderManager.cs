/*
 * Manages user–stakeholder associations on top of IStakeHolderDA and keeps a process-wide cache of
 * all associations under the "Stakeholders" key of the global cache. Reads go through
 * LoadStakeholderAssociatedUsersCache, which builds two lookups from a single full DA read the
 * first time they are needed. The first lookup maps user to entity to association. The second maps
 * a packed entity-and-stakeholder key to the user and its disabled flag. Each method that changes
 * associations calls the DA first and then RefreshCache, which removes the cache entry so the next
 * read rebuilds it from the database. Some lookups, such as GetUsersForStakeholder, skip the cache
 * and query the DA directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Cache;
using PrireNor.EntityManager.DA;
using PrireNor.EntityManager.EntityManager.Entities;
using PrireNor.EntityManager.Entities;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL;
using Prirenor.Injection.Attributes;

namespace PrireNor.EntityManager.EntityFacade
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class StakeHolderManager : IStakeHoldeManager
    {
        private readonly IStakeHolderDA _stakeHolderDA = null;
        /// <summary>
        /// Guards the cache rebuild. Because it is an instance field, the lock only serializes
        /// callers that share this manager instance.
        /// </summary>
        private readonly object _lockObject = new object();

        public StakeHolderManager(IStakeHolderDA stakeHolderDA)
        {
            _stakeHolderDA = stakeHolderDA;
        }

        public IReadOnlyList<StakeholderAssociatedUser> GetStakeHolderAssociatedUser(int idUser)
        {
            if (LoadStakeholderAssociatedUsersCache().UserVsEntityStakeHolderDictionary.TryGetValue(idUser, out Dictionary<int, StakeholderAssociatedUser> entityAssociatedUsers))
            {
                // Includes disabled associations. GetEnabledStakeHolderAssociatedUser is the
                // filtered variant.
                return entityAssociatedUsers.Values.ToList().AsReadOnly();
            }
            // A user with no associations gets an empty list, never null.
            return new List<StakeholderAssociatedUser>();
        }

        public IReadOnlyList<StakeholderAssociatedUser> GetEnabledStakeHolderAssociatedUser(int idUser)
        {
            if (LoadStakeholderAssociatedUsersCache().UserVsEntityStakeHolderDictionary.TryGetValue(idUser, out Dictionary<int, StakeholderAssociatedUser> entityAssociatedUsers))
            {
                return entityAssociatedUsers.Values.Where(s => !s.Disabled).ToList().AsReadOnly();
            }
            return new List<StakeholderAssociatedUser>();
        }

        public bool HasUserAnyRelatedStakeHolder(int idUser)
        {
            // Disabled associations count too, so a user whose only association is disabled still
            // returns true.
            return LoadStakeholderAssociatedUsersCache().UserVsEntityStakeHolderDictionary.TryGetValue(idUser, out Dictionary<int, StakeholderAssociatedUser> entityAssociatedUsers) && entityAssociatedUsers.Any();
        }

        public Tuple<int, bool> GetStakeHolderAssociatedUser(int idEntity, object idEntitySh)
        {
            // The id is converted with Convert.ToInt64, so any boxed integral value or numeric
            // string works. The key packs it with idEntity in the same way the cache builder does.
            var key = StakeHolderCache.BuildKey(idEntity, Convert.ToInt64(idEntitySh));
            if (LoadStakeholderAssociatedUsersCache().EntityStakeHolderVsUserDictionary.TryGetValue(key, out Tuple<int, bool> entityAssociatedUser))
            {
                return entityAssociatedUser;
            }
            // Returns null when no association exists. Otherwise Item1 is the user id and Item2 is
            // the disabled flag.
            return null;
        }

        public void DeleteStakeholderRelationsByEnt(int idEntity)
        {
            _stakeHolderDA.DeleteAllRelationsFromStakeHolderByIdEnt(idEntity);
            // The cache is invalidated after the write so that the next read picks up the change.
            RefreshCache();
        }

        public void DisableStakeholderAutomaticMappingByUser(int idUser)
        {
            _stakeHolderDA.DisableAllAutomaticRelationsByUser(idUser);
            RefreshCache();
        }

        public List<BaseEntity> GetBaseEntitiesByUser(int idUser)
        {
            var baseEntitiesList = new List<BaseEntity>();
            foreach (StakeholderAssociatedUser stakeholderAssociatedUser in GetEnabledStakeHolderAssociatedUser(idUser))
            {
                // A new persistence manager is created for each association. The entity class name
                // is built from the fixed namespace plus the association's EntityName.
                var persistenceManager = new PersistenceManagerEM();
                var baseEntity = persistenceManager.find("PrireNor.EntityManager.Entities." + stakeholderAssociatedUser.EntityName, stakeholderAssociatedUser.IdStakeHolder);

                // Records whose entity type is not StakeHolder are left out of the result.
                if (baseEntity.getEntityType() == (int)Prirenor.Interfaces.Entities.EntityType.StakeHolder)
                {
                    baseEntitiesList.Add((BaseEntity)baseEntity);
                }
            }
            return baseEntitiesList;
        }

        public IEnumerable<CEntity> GetStakeholderEntitiesByUser(int idUser)
        {
            var entitiesList = new List<CEntity>();
            foreach (StakeholderAssociatedUser stakeholderAssociatedUser in GetEnabledStakeHolderAssociatedUser(idUser))
            {
                // The entity definition comes from the association's IdEntity, and only
                // StakeHolder-type definitions are kept.
                var entity = CEntityManager.GetEntity(stakeholderAssociatedUser.IdEntity);
                if (entity.Type == Prirenor.Interfaces.Entities.EntityType.StakeHolder)
                {
                    entitiesList.Add(entity);
                }
            }
            return entitiesList.AsEnumerable();
        }

        public void DeleteStakeholderRelation(int idUser, int idEntity, long idEntitySH)
        {
            _stakeHolderDA.DeleteRelationStakeHolder(idUser, idEntity, idEntitySH);
            RefreshCache();
        }

        public void AddStakeholderRelation(int idUser, int idEntity, long idEntitySH, bool autoMapping, bool disabled = false)
        {
            _stakeHolderDA.InsertRelationStakeHolder(idUser, idEntity, idEntitySH, autoMapping, disabled);
            RefreshCache();
        }

        public string GetStakeHolderTableName()
        {
            return _stakeHolderDA.GetStakeHolderTableName();
        }

        public IBaseEntity GetStakeholderEntity(int idUser, string nameSh)
        {
            return GetStakeholderEntity(idUser, null, nameSh);
        }

        public IBaseEntity GetStakeholderEntity(int idUser, int entityId)
        {
            return GetStakeholderEntity(idUser, entityId, null);
        }

        public System.Collections.ArrayList GetUsersForStakeholder(string nameSh)
        {
            return GetUsersForStakeholder(null, nameSh);
        }

        public System.Collections.ArrayList GetUsersForStakeholder(int entityId)
        {
            return GetUsersForStakeholder(entityId, null);
        }

        public IBaseEntity GetUserForStakeholder(long idStakeHolder, long idEnt)
        {
            return GetWFUserForStakeholder(idStakeHolder, idEnt);
        }

        public bool ExistStakeholderMapping(int idUser, int idEntity, bool autoMapping)
        {
            // The DA returns a count, and any positive count means a mapping exists.
            return _stakeHolderDA.ExistStakeHolderMapping(idUser, idEntity, autoMapping) > 0;
        }

        public void DisableStakeHolder(int idUser, int idEnt)
        {
            _stakeHolderDA.DisableStakeHolder(idUser, idEnt);
            RefreshCache();
        }

        public void EnableStakeHolder(int idUser, int idEnt)
        {
            _stakeHolderDA.EnableStakeHolder(idUser, idEnt);
            RefreshCache();
        }

        private IBaseEntity GetStakeholderEntity(int idUser, int? entityId, string entityName)
        {
            StakeholderAssociatedUser entityAssociatedUser = null;
            // When entityId is given it takes precedence and the name is ignored. The public
            // overloads pass exactly one of the two.
            CEntity entity = entityId != null ? CEntityManager.GetEntity(Convert.ToInt32(entityId)) : CEntityManager.GetEntity(entityName);

            var cache = LoadStakeholderAssociatedUsersCache();

            if (cache != null && cache.UserVsEntityStakeHolderDictionary.TryGetValue(idUser, out Dictionary<int, StakeholderAssociatedUser> entityAssociatedUsers))
            {
                entityAssociatedUsers.TryGetValue(entity.Id, out entityAssociatedUser);
            }

            // The stakeholder record is returned only when the user has an association for this
            // entity and that association is not disabled. A missing entry makes the comparison
            // false, so the result is null.
            return entityAssociatedUser?.Disabled == false ? GetBaseEntityManager(entity.Name, entityAssociatedUser.IdStakeHolder) : null;
        }

        private System.Collections.ArrayList GetUsersForStakeholder(int? entityShId, string entityShName)
        {
            var entitiesList = new System.Collections.ArrayList();

            CEntity entityStakeholder = entityShId != null ? CEntityManager.GetEntity(Convert.ToInt32(entityShId)) : CEntityManager.GetEntity(entityShName);

            // Reads the associations from the DA rather than the cache, so the result reflects the
            // database at the time of the call.
            List<StakeholderAssociatedUser> stakeholderAssociatedUsers = _stakeHolderDA.GetAssociatedUsersByStakeholderId(entityStakeholder.Id);

            foreach (StakeholderAssociatedUser stakeholderAssociatedUser in stakeholderAssociatedUsers)
            {
                // Each item added is the stakeholder-entity record identified by IdStakeHolder,
                // loaded through the default persistence manager.
                entitiesList.Add(GetBaseEntityManager(entityStakeholder.Name, stakeholderAssociatedUser.IdStakeHolder));
            }
            return entitiesList;
        }
        
        private IBaseEntity GetWFUserForStakeholder(long idStakeHolder, long idEnt)
        {
            StakeholderAssociatedUser stakeholderAssociatedUser = _stakeHolderDA.GetStakeholderAssociatedUserByStakeholderId(idStakeHolder, idEnt);

            if (stakeholderAssociatedUser != null)
            {
                // Loads the "WFUSER" record whose key is the associated user id. If no association
                // is found, the method returns null.
                return GetBaseEntityManager("WFUSER", stakeholderAssociatedUser.IdUser);
            }

            return null;
        }

        private BaseEntity GetBaseEntityManager(string entityName, long idSurrogateKey)
        {
            var persistenceManager = PersistenceManagerFactory.getDefaultPersistenceManager();
            // The full type name is the fixed namespace plus entityName, for example "WFUSER"
            // becomes PrireNor.EntityManager.Entities.WFUSER.
            var baseEntity = persistenceManager.find("PrireNor.EntityManager.Entities." + entityName, idSurrogateKey);

            return (BaseEntity)baseEntity;
        }

        private StakeHolderCache LoadStakeholderAssociatedUsersCache()
        {
            var cache = CCacheManager.GlobalCache.GetData("Stakeholders", "Stakeholders") as StakeHolderCache;

            if (cache == null)
            {
                lock (_lockObject)
                {
                    // Reads the cache again inside the lock so that a caller that waited on the
                    // lock reuses a cache another caller has just built instead of querying again.
                    cache = CCacheManager.GlobalCache.GetData("Stakeholders", "Stakeholders") as StakeHolderCache;

                    if (cache == null)
                    {
                        var allStakeholderAssociatedUsers = _stakeHolderDA.GetStakeHolderAssociatedUser();

                        var userVsEntAndStakeHolAssociatedUserDic = new Dictionary<int, Dictionary<int, StakeholderAssociatedUser>>();
                        var esVsEntUserDic = new Dictionary<long, Tuple<int, bool>>();

                        foreach (StakeholderAssociatedUser stakeholderAssociatedUser in allStakeholderAssociatedUsers)
                        {
                            if (!userVsEntAndStakeHolAssociatedUserDic.TryGetValue(stakeholderAssociatedUser.IdUser, out Dictionary<int, StakeholderAssociatedUser> entityAssociatedUsers))
                            {
                                entityAssociatedUsers = new Dictionary<int, StakeholderAssociatedUser>();
                                userVsEntAndStakeHolAssociatedUserDic[stakeholderAssociatedUser.IdUser] = entityAssociatedUsers;
                            }

                            // If the DA returns two rows for the same user and entity, the later
                            // row replaces the earlier one.
                            entityAssociatedUsers[stakeholderAssociatedUser.IdEntity] = stakeholderAssociatedUser;
                            // Rows with the same entity and stakeholder pair also overwrite each
                            // other, so the last row's user and disabled flag are the ones kept.
                            esVsEntUserDic[StakeHolderCache.BuildKey(stakeholderAssociatedUser.IdEntity, stakeholderAssociatedUser.IdStakeHolder)] = Tuple.Create(stakeholderAssociatedUser.IdUser, stakeholderAssociatedUser.Disabled);
                        }

                        cache = new StakeHolderCache() { EntityStakeHolderVsUserDictionary = esVsEntUserDic, UserVsEntityStakeHolderDictionary = userVsEntAndStakeHolAssociatedUserDic };
                        // The cache is published only after both dictionaries are fully built, so
                        // readers never see a partly filled cache.
                        CCacheManager.GlobalCache.Add("Stakeholders", "Stakeholders", cache);
                    }
                }
            }

            return cache;
        }

        private void RefreshCache()
        {
            // Only the cached entry is dropped here. The rebuild happens lazily on the next call
            // to LoadStakeholderAssociatedUsersCache.
            CCacheManager.GlobalCache.Remove("Stakeholders", "Stakeholders");
        }
    }

    internal class StakeHolderCache
    {
        /// <summary>
        /// Maps idUser to a dictionary keyed by idEntity, which holds at most one association per
        /// user and entity.
        /// </summary>
        internal Dictionary<int, Dictionary<int, StakeholderAssociatedUser>> UserVsEntityStakeHolderDictionary;
        internal Dictionary<long, Tuple<int, bool>> EntityStakeHolderVsUserDictionary;

        internal static long BuildKey(int idEntity, long idStakeHolder)
        {
            // The stakeholder id goes in the high 32 bits and the entity id in the low 32 bits.
            // For example, idStakeHolder 3 and idEntity 5 give 3 << 32 = 12884901888, and OR 5
            // gives 12884901893. Distinct pairs give distinct keys while idEntity is non-negative
            // and idStakeHolder fits in 32 bits.
            return (idStakeHolder << 32) | idEntity;
        }
    }
}
