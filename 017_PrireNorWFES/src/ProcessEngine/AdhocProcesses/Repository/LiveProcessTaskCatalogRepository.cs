/*
 * Caches the ad hoc tasks of each process as a dictionary keyed by task id. The dictionary is
 * stored in the "ADHOCPROC" region under a key built from the process id. Single-task lookups by
 * GetTask use a separate "ADHOCTASK" region. Every write goes through the operational change set
 * and then calls SynchronizeCache. That clears the process's task map and all "ADHOCTASK" entries,
 * so both kinds of read reload on next use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.AdHoc;
using LanguageExt;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    public class LiveProcessTaskCatalogRepository : ILiveProcessMultipleChildrenRepository<AdhocTask>
    {
        private const string ALL_ADHOC_PORCESS_TASKS = "all-adhoc-process-tasks";
        private static readonly object CacheLock = new();
        private readonly ICacheManager cacheManager;
        private readonly IMetadataManager metadataManager;

        public LiveProcessTaskCatalogRepository(ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            this.cacheManager = cacheManager;
            this.metadataManager = metadataManager;
        }

        public void Create(AdhocTask objectValue)
        {
            try
            {
                metadataManager.SaveWithOperationalChangeSet(objectValue);
            }
            finally
            {
                // This requires ParentId to be set. It runs even when the save throws, so the
                // cache is cleared either way.
                SynchronizeCache((Guid) objectValue.ParentId!);
            }
        }

        /// <summary>
        /// This lookup does not touch the per-process map. It is cleared only by the "*" removal in
        /// SynchronizeCache.
        /// </summary>
        public AdhocTask GetTask(Guid guidAdHocTask)
        {
            var cacheKey = $"task_{guidAdHocTask}";
            var task = cacheManager.GetData<AdhocTask>("ADHOCTASK", cacheKey);

            if (task == null)
            {
                task = metadataManager.GetById<AdhocTask>(guidAdHocTask);
                cacheManager.Add("ADHOCTASK", cacheKey, task);
            }

            return task;
        }

        public IList<AdhocTask> GetAll(Guid processId)
        {
            // Returns a new list copied from the cached map's values. Changes to the list do not
            // reach the cache.
            return GetAllFromCache(processId).Values.ToList();
        }

        public AdhocTask Get(Guid processId, Guid objectId)
        {
            var cache = GetAllFromCache(processId);
            AdhocTask task = null;

            // A task missing from the process map is loaded by id. It is added to the map only
            // when it exists; otherwise null is returned.
            if (!cache.TryGetValue(objectId, out task))
            {
                task = metadataManager.GetById<AdhocTask>(objectId);
                if (task != null)
                {
                    cache[objectId] = task;
                }
            }

            return task;
        }

        public void PurgeAll(Guid processId)
        {
            SynchronizeCache(processId);
        }

        public void Delete(Guid processId, Guid objectId)
        {
            try
            {
                metadataManager.DeleteWithOperationalChangeSet(objectId);
            }
            finally
            {
                SynchronizeCache(processId);
            }
        }

        public void Update(AdhocTask objectValue)
        {
            try
            {
                metadataManager.SaveWithOperationalChangeSet(objectValue);
            }
            finally
            {
                SynchronizeCache((Guid) objectValue.ParentId!);
            }
        }

        private IDictionary<Guid, AdhocTask> GetAllFromCache(Guid processId)
        {
            var processTasks =
                cacheManager.GetData<IDictionary<Guid, IDictionary<Guid, AdhocTask>>>(
                    "ADHOCPROC", GetKey(processId));
            if (processTasks == null)
            {
                // This is double-checked locking. The read is repeated under the static lock so
                // that concurrent misses load the tasks only once.
                lock (CacheLock)
                {
                    processTasks = cacheManager.GetData<IDictionary<Guid, IDictionary<Guid, AdhocTask>>>(
                        "ADHOCPROC", GetKey(processId));
                    if (processTasks == null)
                    {
                        var tasks = metadataManager.GetByParentId<AdhocTask>(processId,
                            LoadType.FullLoad);
                        IDictionary<Guid, AdhocTask> ts = new ConcurrentDictionary<Guid, AdhocTask>();
                        if (tasks != null && tasks.Any())
                        {
                            tasks.ForEach(t =>
                            {
                                // Tasks that have only Duration are converted as they load. For
                                // example, Duration 2 becomes DurationInMinutes 120, and Duration
                                // is cleared. A task that already has DurationInMinutes is left as
                                // it is.
                                if (t.DurationInMinutes == null && t.Duration != null)
                                {
                                    t.DurationInMinutes = t.Duration * 60;
                                    t.Duration = null;
                                }

                                // This requires every task Id to be non-null. A repeated Id makes
                                // IDictionary.Add throw.
                                ts.Add((Guid) t.Id, t);
                            });
                        }

                        // The cached value is an outer map that holds only this process's id,
                        // pointing to its task map. The process with no tasks still gets an empty
                        // task map, which is cached.
                        processTasks = new ConcurrentDictionary<Guid, IDictionary<Guid, AdhocTask>>();
                        processTasks[processId] = ts;
                        cacheManager.Add("ADHOCPROC", GetKey(processId), processTasks);
                    }
                }
            }

            return processTasks[processId];
        }

        private string GetKey(Guid processId)
        {
            // For example, process g gives "all-adhoc-process-tasks_g".
            return $"{ALL_ADHOC_PORCESS_TASKS}_{processId}";
        }

        /// <summary>
        /// Two regions are cleared: one process's task map, and every single-task entry in
        /// "ADHOCTASK", because GetTask keys those entries by task id alone.
        /// </summary>
        private void SynchronizeCache(Guid processId)
        {
            cacheManager.Remove("ADHOCPROC", GetKey(processId));
            cacheManager.Remove("ADHOCTASK", "*");
        }
    }
}
