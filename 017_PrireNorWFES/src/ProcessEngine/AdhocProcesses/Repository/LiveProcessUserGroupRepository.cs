/*
 * Caches ad hoc process user groups at two levels: a list of all group ids under "ADHOCPROC", and
 * each group under "USGRP" keyed by its id. GetAll fills both levels from the metadata manager on
 * a miss and then resolves every id through Get. Get reloads a single group if its entry is gone.
 * Writes save or delete through an operational change set and then, in a finally block, clear the
 * id list, and for existing groups also that group's entry. One static lock is shared by every
 * instance for cache refills.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.MetadataManager;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LiveProcessUserGroupRepository : ILiveProcessUserGroupRepository
    {
        /// <summary>
        /// Static, so the double-checked refills below are serialized across all transient
        /// instances and not just within one.
        /// </summary>
        private static readonly Object CacheLock = new object();

        private const string LIVE_PROCESS_USER_GROUP_SYNC_LIST = "live-process-user-group-list";

        private const string AdhocProcessCacheGroup = "ADHOCPROC";

        private const string UserGroupsCacheGroup = "USGRP";

        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;

        public LiveProcessUserGroupRepository(IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
        }

        public void Create(UserGroup group)
        {
            try
            {
                _metadataManager.SaveWithOperationalChangeSet(group);
            }
            finally
            {
                // A new group has no per-id entry yet, so only the id list is cleared, which makes
                // the next GetAll reload and include it.
                _cacheManager.Remove(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST);
            }
        }

        public void Save(UserGroup group)
        {
            try
            {
                _metadataManager.SaveWithOperationalChangeSet(group);
            }
            finally
            {
                _cacheManager.Remove(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST);
                _cacheManager.Remove(UserGroupsCacheGroup, group.Id.ToString());
            }
        }

        public void Delete(Guid groupId)
        {
            try
            {
                _metadataManager.DeleteWithOperationalChangeSet(groupId);
            }
            finally
            {
                _cacheManager.Remove(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST);
                _cacheManager.Remove(UserGroupsCacheGroup, groupId.ToString());
            }
        }

        public IList<UserGroup> GetAll()
        {
            // The cache is checked once without the lock and again inside it, so concurrent
            // callers that miss together load from metadata only once.
            var syncList = _cacheManager.GetData<IEnumerable<Guid>>(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST);
            if (syncList == null)
            {
                lock (CacheLock)
                {
                    syncList = _cacheManager.GetData<IEnumerable<Guid>>(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST);
                    if (syncList == null)
                    {
                        var allUserGroups = _metadataManager.GetAll<UserGroup>(LoadType.FullLoad);
                        // The cached list holds only ids; each group object is stored separately
                        // so Get can serve it directly.
                        syncList = allUserGroups.Select(ug => ug.Id.Value);
                        _cacheManager.Add(AdhocProcessCacheGroup, LIVE_PROCESS_USER_GROUP_SYNC_LIST, syncList);
                        foreach (var userGroup in allUserGroups)
                        {
                            _cacheManager.Add(UserGroupsCacheGroup, userGroup.Id.ToString(), userGroup);
                        }
                    }
                }
            }

            // The ids are resolved outside the lock, and any group whose entry has been evicted is
            // reloaded one by one by Get.
            return CreateAllUserGroups(syncList);
        }

        public UserGroup Get(Guid userGroupId)
        {
            // Uses the same double-checked pattern as GetAll on the per-group entry.
            var userGroup = _cacheManager.GetData<UserGroup>(UserGroupsCacheGroup, userGroupId.ToString());
            if (userGroup == null)
            {
                lock (CacheLock)
                {
                    userGroup = _cacheManager.GetData<UserGroup>(UserGroupsCacheGroup, userGroupId.ToString());
                    if (userGroup == null)
                    {
                        userGroup = _metadataManager.GetById<UserGroup>(userGroupId, LoadType.FullLoad);
                        if (userGroup == null)
                        {
                            // A missing group throws instead of returning null, so GetAll also
                            // throws if a listed id can no longer be found.
                            throw new Exception($"User Group {userGroupId} not found!");
                        }

                        _cacheManager.Add(UserGroupsCacheGroup, userGroupId.ToString(), userGroup);
                    }
                }
            }

            return userGroup;
        }

        private IList<UserGroup> CreateAllUserGroups(IEnumerable<Guid> syncList)
        {
            return syncList.Select(id => Get(id)).ToList();
        }
    }
}
