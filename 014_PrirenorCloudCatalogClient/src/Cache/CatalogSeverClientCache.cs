/*
 * Keeps one RootLocalServerCache per root Guid for the client that has no local database, each
 * built over the shared ICatalogServer. GetCache builds a cache on first use, and the indexer and
 * all the update, remove, commit and rollback methods pass through it with null metadata. System
 * metadata reaches a cache only through the systemObjects argument given when that cache is
 * created.
 */
using System;
using System.Collections.Concurrent;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public class CatalogSeverClientCache : ICatalogClientCache
    {
        private readonly ICatalogServer _server;
        private CatalogClientConfiguration _configuration;

        /// <summary>
        /// A concurrent dictionary is used instead of a lock, so GetCache can run from several
        /// threads at once.
        /// </summary>
        readonly ConcurrentDictionary<Guid, RootLocalServerCache> _caches =
            new ConcurrentDictionary<Guid, RootLocalServerCache>();

        internal CatalogSeverClientCache(CatalogClientConfiguration configuration, ICatalogServer server)
        {
            _configuration = configuration;
            _server = server;
        }
        /// <summary>
        /// Two racing callers can each build a cache. GetOrAdd keeps only the first one, and
        /// both callers return the stored instance.
        /// </summary>
        public IRootCache GetCache(Guid root, SystemObjects systemObjects = null)
        {
            // Once a root has a cache, the systemObjects argument is ignored on every later call.
            if (_caches.ContainsKey(root))
                return _caches[root];
            var cache = new RootLocalServerCache(root, this._configuration, _server, systemObjects);
            return _caches.GetOrAdd(root, cache);
        }

        public IRootCache this[Guid root]
        {
            get { return GetCache(root); }
        }

        public void UpdateObjectsInCache(Guid root, System.Collections.Generic.List<CatalogObject> objects)
        {
            GetCache(root).UpdateObjectsInCache(objects);
        }

        public void RemoveObjectsInCache(Guid root, System.Collections.Generic.List<CatalogObject> objects)
        {
            GetCache(root).RemoveObjectsInCache(objects);
        }

        public void UpdateDeploymentStateInCache(Guid root, System.Collections.Generic.IList<Guid> objects, bool isInProductionState, bool usePreviousValue)
        {
            GetCache(root).UpdateDeploymentStateInCache(objects, isInProductionState,usePreviousValue);
        }

        public void CommitDeploymentStateInCache(Guid root, System.Collections.Generic.IList<Guid> objects)
        {
            GetCache(root).CommitDeploymentStateInCache(objects);
        }

        public void RollbackDeploymentStateInCache(Guid root, System.Collections.Generic.IList<Guid> objects)
        {
            GetCache(root).RollbackDeploymentStateInCache(objects);
        }

        /// <summary>
        /// Passes objects to GetCache, so it only has an effect when the root has no cache yet. If
        /// any update call or the indexer has already built the root's cache, the cache keeps the
        /// null metadata it was built with.
        /// </summary>
        public void SetSystemMetadata(Guid root, SystemObjects objects)
        {
            GetCache(root, objects);
        }
    }
}
