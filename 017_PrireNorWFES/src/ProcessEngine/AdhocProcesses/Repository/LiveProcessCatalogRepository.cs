/*
 * Serves ad hoc processes from the "ADHOCPROC" cache region and falls back to the metadata manager
 * when an entry is missing. The region holds two kinds of entry: a list of all process ids, and
 * one entry per process. GetAll builds the list on first use and then resolves each id through
 * Get. Writes go through the operational change set, and the affected cache entries are removed
 * afterwards so that the next read reloads them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Process.AdHoc;
using LanguageExt;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.WFES.ProcessEngine.AdhocProcesses.Repository
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class LiveProcessCatalogRepository : ILiveProcessRepository
    {
        private const string ADHOC_PROCESS_SYNC_LIST = "adhoc-process-sync-list";

        /// <summary>
        /// The lock is static, so every scoped instance shares it. Only one of them can rebuild the
        /// id list at a time.
        /// </summary>
        private static readonly object CacheLock = new();
        private readonly ICacheManager cacheManager;
        private readonly IMetadataManager metadataManager;

        public LiveProcessCatalogRepository(ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            this.cacheManager = cacheManager;
            this.metadataManager = metadataManager;
        }

        public IList<AdhocProcess> GetAll()
        {
            var syncList = cacheManager.GetData<IEnumerable<Guid>>("ADHOCPROC",
                ADHOC_PROCESS_SYNC_LIST);

            // This is double-checked locking. The cache is read again inside the lock so that a
            // thread that waited does not reload what another thread has just stored.
            if (syncList == null)
            {
                lock (CacheLock)
                {
                    syncList = cacheManager.GetData<IEnumerable<Guid>>("ADHOCPROC",
                        ADHOC_PROCESS_SYNC_LIST);
                    if (syncList == null)
                    {
                        var processes = metadataManager.GetAll<AdhocProcess>();
                        // The id list and each loaded process are both cached, so the Get calls
                        // that follow are served from the cache.
                        syncList = processes.Select(p => p.Id.Value);
                        cacheManager.Add("ADHOCPROC", ADHOC_PROCESS_SYNC_LIST, syncList);

                        foreach (var process in processes)
                            cacheManager.Add("ADHOCPROC", GetKey(process.Id.Value), process);
                    }
                }
            }

            // Each id is resolved through Get. An id whose process is neither in the cache nor in
            // the metadata store makes this call throw.
            return CreateLiveProcessesList(syncList);
        }

        public void Create(AdhocProcess process)
        {
            // The finally block removes the id list even when the save throws, so the next GetAll
            // rebuilds it from metadata.
            try
            {
                metadataManager.SaveWithOperationalChangeSet(process);
            }
            finally
            {
                cacheManager.Remove("ADHOCPROC", ADHOC_PROCESS_SYNC_LIST);
            }
        }

        public void Update(AdhocProcess process)
        {
            try
            {
                metadataManager.SaveWithOperationalChangeSet(process);
            }
            finally
            {
                cacheManager.Remove("ADHOCPROC", ADHOC_PROCESS_SYNC_LIST);
                // The process's own entry is dropped as well, so Get returns the updated object
                // instead of the cached one. This requires process.Id to be non-null.
                cacheManager.Remove("ADHOCPROC", GetKey((Guid) process.Id!));
            }
        }

        public AdhocProcess Get(Guid processId)
        {
            var adhocProcess = cacheManager.GetData<AdhocProcess>("ADHOCPROC",
                GetKey(processId));

            // On a miss, the process is loaded by id. A missing process throws instead of
            // returning null, and a found process is cached for later calls.
            if (adhocProcess == null)
            {
                adhocProcess = metadataManager.GetById<AdhocProcess>(processId);
                if (adhocProcess == null)
                    throw new Exception($"Live process {processId} not found!");

                cacheManager.Add("ADHOCPROC", GetKey(processId), adhocProcess);
            }

            return adhocProcess;
        }

        public void PurgeAll()
        {
            // Removes with key "*" in the "ADHOCPROC" region, which the other live-process
            // repositories also use.
            cacheManager.Remove("ADHOCPROC", "*");
        }

        private IList<AdhocProcess> CreateLiveProcessesList(IEnumerable<Guid> syncList)
        {
            return syncList.Select(id => Get(id)).ToList();
        }

        /// <summary>
        /// For example, a process with Guid g is stored under "adhoc-process-g".
        /// </summary>
        private string GetKey(Guid guid)
        {
            return $"adhoc-process-{guid}";
        }
    }
}
