/*
 * Looks up SAP cloud metadata (action instances, actions and configurations) by Guid through the
 * cache manager. Each lookup builds a key from a fixed prefix plus the lower-cased Guid in the
 * "TSK" region. It reads the cache once without locking, and on a miss takes the shared lock and
 * reads again. Only if the entry is still missing does it ask the cache to produce it with a
 * loader that fetches the fully loaded entity from the metadata manager.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Interop.SapCloud;
using System;

namespace PrireNor.Interop.InterfaceConnectors.SapCloud.Cache
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class SapCloudCacheManager : ISapCloudCacheManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// All three lookups in this instance share this one lock, so a miss on an action also
        /// waits while a configuration or instance is being loaded.
        /// </summary>
        private object _catalogLockingObject = new object();

        public SapCloudCacheManager(ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
        }
        public SapActionInstance GetSapCloudInstance(Guid rpaInstanceId)
        {
            // The key is the prefix joined directly to the Guid text, for example
            // "SAP_CLOUD_INSTANCE0f8fad5b-d9cb-469f-a165-70867728950e". A hit here returns without
            // taking the lock.
            SapActionInstance sapCloudInstance =
                        _cacheManager.GetData<SapActionInstance>(
                            "TSK", "SAP_CLOUD_INSTANCE" + rpaInstanceId.ToString().ToLower());
            if (sapCloudInstance == null)
            {
                lock (_catalogLockingObject)
                {
                    // This second read inside the lock lets a caller that waited reuse an entry
                    // another caller has just cached, instead of loading it again.
                    sapCloudInstance =
                        _cacheManager.GetData<SapActionInstance>(
                            "TSK", "SAP_CLOUD_INSTANCE" + rpaInstanceId.ToString().ToLower());
                    if (sapCloudInstance == null)
                    {
                        // This is reached only on a confirmed miss; the loader runs under the same
                        // region and key as the reads above.
                        sapCloudInstance = _cacheManager.Get<SapActionInstance>(
                            "TSK", "SAP_CLOUD_INSTANCE" + rpaInstanceId.ToString().ToLower(),
                                () => _metadataManager.GetById<SapActionInstance>(rpaInstanceId, LoadType.FullLoad)) ?? null;
                    }
                }
            }

            return sapCloudInstance;
        }
        /// <summary>
        /// Same double-checked pattern as the instance lookup, under its own key prefix, so equal
        /// Guids of different kinds never share an entry.
        /// </summary>
        public SapCloudAction GetSapCloudAction(Guid idSapCloudAction)
        {
            SapCloudAction sapCloudAction =
                        _cacheManager.GetData<SapCloudAction>(
                            "TSK", "SAP_CLOUD_ACTION" + idSapCloudAction.ToString().ToLower());
            if (sapCloudAction == null)
            {
                lock (_catalogLockingObject)
                {
                    sapCloudAction =
                        _cacheManager.GetData<SapCloudAction>(
                            "TSK", "SAP_CLOUD_ACTION" + idSapCloudAction.ToString().ToLower());
                    if (sapCloudAction == null)
                    {
                        sapCloudAction = _cacheManager.Get<SapCloudAction>(
                            "TSK", "SAP_CLOUD_ACTION" + idSapCloudAction.ToString().ToLower(),
                                () => _metadataManager.GetById<SapCloudAction>(idSapCloudAction, LoadType.FullLoad)) ?? null;
                    }
                }
            }

            return sapCloudAction;

        }
        /// <summary>
        /// Same pattern again, keyed with the configuration prefix.
        /// </summary>
        public SapCloudConfiguration GetSapCloudConfiguration(Guid idSapCloudConfiguration)
        {
            SapCloudConfiguration sSapCloudConfiguration =
                        _cacheManager.GetData<SapCloudConfiguration>(
                            "TSK", "SAP_CLOUD_CONFIGURATION" + idSapCloudConfiguration.ToString().ToLower());
            if (sSapCloudConfiguration == null)
            {
                lock (_catalogLockingObject)
                {
                    sSapCloudConfiguration =
                        _cacheManager.GetData<SapCloudConfiguration>(
                            "TSK", "SAP_CLOUD_CONFIGURATION" + idSapCloudConfiguration.ToString().ToLower());
                    if (sSapCloudConfiguration == null)
                    {
                        sSapCloudConfiguration = _cacheManager.Get<SapCloudConfiguration>(
                            "TSK", "SAP_CLOUD_CONFIGURATION" + idSapCloudConfiguration.ToString().ToLower(),
                                () => _metadataManager.GetById<SapCloudConfiguration>(idSapCloudConfiguration, LoadType.FullLoad)) ?? null;
                    }
                }
            }

            // The value is returned as found, and no exception is raised here when nothing was
            // loaded.
            return sSapCloudConfiguration;
        }
    }
}
