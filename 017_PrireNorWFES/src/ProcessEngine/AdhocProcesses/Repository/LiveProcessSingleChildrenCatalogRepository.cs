/*
 * Caches, per child type, at most one child object for each parent id, in a single dictionary
 * stored in the "ADHOCPROC" region. GetCache builds that dictionary on first use from every object
 * of type T. Get reads through it and loads by parent on a miss. Save and Delete write through the
 * operational change set and then drop the whole dictionary, so the next read rebuilds it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.AdHoc;
using Prirenor.Interfaces.MetadataManager;
using System.Linq;
using System.Collections.ObjectModel;
using LanguageExt;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    public class LiveProcessSingleChildrenCatalogRepository<T> : ILiveProcessSingleChildrenRepository<T>
        where T : MetadataObjectAdapter
    {
        /// <summary>
        /// Static fields of a generic class are separate for each closed T, so each child type has
        /// its own lock.
        /// </summary>
        private static readonly object CacheLock = new();
        private readonly ICacheManager cacheManager;
        private readonly IMetadataManager metadataManager;
        /// <summary>
        /// Maps T to its cache key. PurgeAll and GetCache index this map with typeof(T), so a T
        /// other than these five types throws KeyNotFoundException.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, string> CacheKeys = new ReadOnlyDictionary<Type, string>(
            new Dictionary<Type, string>
            {
                [typeof(AdhocAuthorization)] = "all-adhoc-process-authorization",
                [typeof(AdhocCollaboration)] = "all-adhoc-process-collaboration",
                [typeof(AdhocEmailDefinition)] = "all-adhoc-task-emaildefinition",
                [typeof(AdhocDiagram)] = "all-adhoc-process-diagrams",
                [typeof(AdhocDataSchema)] = "all-adhoc-process-data-schema"
            });

        public LiveProcessSingleChildrenCatalogRepository(ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            this.cacheManager = cacheManager;
            this.metadataManager = metadataManager;
        }

        /// <summary>
        /// The finally block purges the dictionary even when the save fails, so stale children are
        /// not served afterwards.
        /// </summary>
        public void Save(T objectValue)
        {
            try
            {
                metadataManager.SaveWithOperationalChangeSet(objectValue);
            }
            finally
            {
                PurgeAll();
            }
        }

        public void Delete(Guid objectId)
        {
            try
            {
                metadataManager.DeleteWithOperationalChangeSet(objectId);
            }
            finally
            {
                PurgeAll();
            }
        }

        public T Get(Guid parentId)
        {
            // Starts as None, because default(T) is null for a reference type.
            var value = (Option<T>) default(T);
            var cache = GetCache();
            if (!cache.TryGetValue(parentId, out value))
            {
                var metadata = metadataManager.GetByParentId<T>(parentId);
                // When the parent has no child, FirstOrDefault gives null, and this converts to
                // None. That None is cached, so a later Get for the same parent skips the metadata
                // lookup.
                value = metadata?.FirstOrDefault();
                cache[parentId] = value;
            }

            // A cached None is returned as null.
            return value.IfNoneUnsafe(() => default(T));
        }


        public void PurgeAll()
        {
            cacheManager.Remove("ADHOCPROC", CacheKeys[typeof(T)]);
        }

        private IDictionary<Guid, Option<T>> GetCache()
        {
            var syncListKey = CacheKeys[typeof(T)];
            var syncList = cacheManager.GetData<IDictionary<Guid, Option<T>>>(
                "ADHOCPROC", syncListKey);

            if (syncList == null)
            {
                lock (CacheLock)
                {
                    syncList = cacheManager.GetData<IDictionary<Guid, Option<T>>>(
                        "ADHOCPROC", syncListKey);
                    if (syncList == null)
                    {
                        // Entries are keyed by ParentId. If two objects share a parent, the one
                        // enumerated later replaces the earlier one. For example, with children A
                        // then B under parent P, P maps to B.
                        var processes = metadataManager.GetAll<T>();
                        syncList = new ConcurrentDictionary<Guid, Option<T>>();
                        processes.ForEach(a =>
                        {
                            var option = (Option<T>) a;

                            syncList[(Guid) a.ParentId!] = option;
                            // The dictionary is added to the cache from inside the loop, so
                            // nothing is stored when T has no objects, and each call then loads
                            // again.
                            cacheManager.Add("ADHOCPROC", syncListKey, syncList);
                        });
                    }
                }
            }

            return syncList;
        }
    }
}
