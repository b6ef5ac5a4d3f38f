/*
 * Keeps one cache object per root Guid for the local-database client, so every call for the same
 * root works on the same RootCache. GetCache builds the cache lazily on the first request for a
 * root, and the indexer and each update, remove, commit and rollback method go through it. Each
 * RootCache gets the shared configuration and the store instance that the store manager returns
 * for that root.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    /// <summary>
    /// Keeps one RootCache per root, each backed by that root's store instance. GetCache
    /// locks the Dictionary, so concurrent calls share one cache per root.
    /// </summary>
    public class CatalogClientCache : ICatalogClientCache
    {
        private readonly ICatalogLocalStoreManager _storeManager;
        private CatalogClientConfiguration _configuration;
        /// <summary>
        /// Shared by all callers and guarded by locking on this dictionary itself; an entry is
        /// added once per root and never removed.
        /// </summary>
        readonly Dictionary<Guid, RootCache> _caches = new Dictionary<Guid, RootCache>();

        internal CatalogClientCache(CatalogClientConfiguration configuration, ICatalogLocalStoreManager storeManager)
        {
            _configuration = configuration;
            _storeManager = storeManager;
        }

        /// <summary>
        /// systemObjects is not used here; the cache is built only from the root, the configuration
        /// and the store instance.
        /// </summary>
        public IRootCache GetCache(Guid root, SystemObjects systemObjects = null)
        {
            lock (_caches)
            {
                if (_caches.ContainsKey(root))
                    return _caches[root];
                // The store manager is asked for the root's instance only when the cache is first
                // built, and this happens inside the lock, so it runs once per root.
                var cache = new RootCache(root, this._configuration, _storeManager.GetInstance(root));
                _caches.Add(root, cache);
                return cache;
            }
        }

        public IRootCache this[Guid root]
        {
            get { return GetCache(root); }
        }

        public void UpdateObjectsInCache(Guid root, List<CatalogObject> objects)
        {
            GetCache(root).UpdateObjectsInCache(objects);
        }

        public void RemoveObjectsInCache(Guid root, List<CatalogObject> objects)
        {
            GetCache(root).RemoveObjectsInCache(objects);
        }

        public void UpdateDeploymentStateInCache(Guid root, IList<Guid> objects, bool isInProductionState, bool usePreviousValue)
        {
            GetCache(root).UpdateDeploymentStateInCache(objects, isInProductionState,usePreviousValue);
        }

        public void CommitDeploymentStateInCache(Guid root, IList<Guid> objects)
        {
            GetCache(root).CommitDeploymentStateInCache(objects);
        }

        public void RollbackDeploymentStateInCache(Guid root, IList<Guid> objects)
        {
            GetCache(root).RollbackDeploymentStateInCache(objects);
        }

        /// <summary>
        /// Always throws, so metadata cannot be pushed into caches that are backed by a local
        /// store.
        /// </summary>
        public void SetSystemMetadata(Guid root, SystemObjects objects)
        {
            throw new NotImplementedException("This method can be used only for projects without local db");
        }
    }
}
