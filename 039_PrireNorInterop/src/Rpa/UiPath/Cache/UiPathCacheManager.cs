/*
 * Reads UiPath process instances, processes and connections from a shared cache, loading them from
 * the metadata manager with no relations when absent. Every lookup follows the same pattern: an
 * unlocked cache read, then, on a miss, one lock shared by all four methods, a second read, and
 * only then a cache Get with a loader delegate. Keys live in the "RPA" region and are a type
 * prefix, an underscore and the lower-cased Guid. The class is a singleton, so one lock object
 * serves every caller.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.RPA.UiPath;

namespace PrireNor.Interop.Rpa.UiPath.Cache
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class UiPathCacheManager : IUiPathCacheManager
    {
        /// <summary>
        /// The cache manager instance.
        /// </summary>
        private readonly ICacheManager _cacheManager;

        /// <summary>
        /// Source for entries the cache lacks; reads are by id for single items and by parent id
        /// for the task list.
        /// </summary>
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// The catalog locking object.
        /// </summary>
        private object _catalogLockingObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="UiPathCacheManager" /> class.
        /// </summary>
        /// <param name="cacheManager">The cache manager instance.</param>
        public UiPathCacheManager(ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            this._cacheManager = cacheManager;
            this._metadataManager = metadataManager;
        }

        /// <summary>
        /// Unlike the three single-item lookups, this one never returns null: a null from the cache
        /// Get is replaced by an empty list.
        /// </summary>
        public List<RpaUiPathProcessInstance> GetUIPathProcessInstancesByTask(Guid taskGuid)
        {
            // The extra "UIP" segment makes task keys differ from single-instance keys; a task
            // Guid gives "RPA_PROC_INSTANCE_TASK_UIP_" followed by the Guid text.
            var id = "_UIP_" + taskGuid.ToString().ToLower();

            var instances = this._cacheManager.GetData<List<RpaUiPathProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + id);

            // Fast path: entries already cached are returned without taking the lock.
            if (instances != null)
            {
                return instances;
            }

            lock (this._catalogLockingObject)
            {
                // Read again under the lock, since another thread may have filled the entry while
                // this one waited; returning here skips a second call to the loader.
                instances = this._cacheManager.GetData<List<RpaUiPathProcessInstance>>("RPA", "RPA_PROC_INSTANCE_TASK" + id);

                if (instances != null)
                {
                    return instances;
                }

                // The loader fetches the children of taskGuid; it runs while the lock is held, so
                // concurrent misses for any key in this class wait for it.
                instances = this._cacheManager.Get("RPA", "RPA_PROC_INSTANCE_TASK" + id, () =>
                {
                    var result = _metadataManager.GetByParentId<RpaUiPathProcessInstance>(taskGuid, LoadType.NoRelations);
                    return result;
                }) ?? new List<RpaUiPathProcessInstance>();
            }

            return instances;
        }

        /// <summary>
        /// Gets the ui path process instance.
        /// </summary>
        /// <param name="rpaInstanceId">The ui path process instance ID.</param>
        /// <returns>UiPath process instance.</returns>
        public RpaUiPathProcessInstance GetUiPathProcessInstance(Guid rpaInstanceId)
        {
            // Key is "RPA_PROC_INSTANCE_" plus the lower-cased Guid, distinct from the task-list
            // keys above.
            var id = "_" + rpaInstanceId.ToString().ToLower();
            var instance = this._cacheManager.GetData<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + id);

            if (instance != null)
            {
                return instance;
            }

            lock (this._catalogLockingObject)
            {
                instance = this._cacheManager.GetData<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + id);

                if (instance != null)
                {
                    return instance;
                }

                // When the metadata manager has no record, the loader returns null and that null
                // reaches the caller unchanged.
                instance = this._cacheManager.Get<RpaUiPathProcessInstance>("RPA", "RPA_PROC_INSTANCE" + id, () =>
                {
                    var result = _metadataManager.GetById<RpaUiPathProcessInstance>(rpaInstanceId, LoadType.NoRelations);
                    if (result == null)
                    {
                        return null;
                    }
                    return result;
                });
            }

            return instance;
        }

        /// <summary>
        /// Gets the ui path process.
        /// </summary>
        /// <param name="rpaProcessId">The ui path process ID.</param>
        /// <returns>UiPath process.</returns>
        public RpaUiPathProcess GetUiPathProcess(Guid rpaProcessId)
        {
            // Process entries use the "RPA_PROCESS_" prefix; a missing record likewise yields
            // null.
            var id = "_" + rpaProcessId.ToString().ToLower();
            var value = this._cacheManager.GetData<RpaUiPathProcess>("RPA", "RPA_PROCESS" + id);

            if (value != null)
            {
                return value;
            }

            lock (this._catalogLockingObject)
            {
                value = this._cacheManager.GetData<RpaUiPathProcess>("RPA", "RPA_PROCESS" + id);

                if (value != null)
                {
                    return value;
                }

                value = this._cacheManager.Get<RpaUiPathProcess>("RPA", "RPA_PROCESS" + id, () =>
                {
                    var result = _metadataManager.GetById<RpaUiPathProcess>(rpaProcessId, LoadType.NoRelations);
                    if (result == null)
                    {
                        return null;
                    }
                    return result;
                });
            }

            return value;
        }

        /// <summary>
        /// Gets the ui path connection.
        /// </summary>
        /// <param name="rpaConnectionId">The ui path connection ID.</param>
        /// <returns>UiPath connection.</returns>
        public RpaConnection GetUiPathConnection(Guid rpaConnectionId)
        {
            // Connection entries use the "RPA_CONN_" prefix and follow the same two-read pattern;
            // null comes back when no record exists.
            var id = "_" + rpaConnectionId.ToString().ToLower();
            var value = this._cacheManager.GetData<RpaConnection>("RPA", "RPA_CONN" + id);

            if (value != null)
            {
                return value;
            }

            lock (this._catalogLockingObject)
            {
                value = this._cacheManager.GetData<RpaConnection>("RPA", "RPA_CONN" + id);

                if (value != null)
                {
                    return value;
                }

                value = this._cacheManager.Get<RpaConnection>("RPA", "RPA_CONN" + id, () =>
                {
                    var result = _metadataManager.GetById<RpaConnection>(rpaConnectionId, LoadType.NoRelations);
                    if (result == null)
                    {
                        return null;
                    }
                    return result;
                });
            }

            return value;
        }
    }
}
