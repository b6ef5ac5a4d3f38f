/*
 * Process-wide cache of the resolved provider type and connection string for each ODS type,
 * reached through one static instance. On a hit under a read lock, GetDBConfiguration builds a
 * fresh CConfiguration from the stored definition. On a miss, it takes the calling provider's
 * values, or its DefaultConfiguration when they are incomplete, and stores them under a write
 * lock. A stored entry serves every later provider of that type until Reset installs an empty
 * dictionary.
 */
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon.Locks;
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    internal class OdsConfigurationCache
    {
        /// <summary>
        /// Keyed by ODS type through OdsConnectionStringComparer; holds definitions, not the
        /// CConfiguration objects handed to callers.
        /// </summary>
        private CDictionary<EOdsType, CConnectionStringDefinition> _cache;

        private static OdsConfigurationCache _instance = new OdsConfigurationCache();
        /// <summary>
        /// Static lock manager that guards lookups and writes of _cache entries.
        /// </summary>
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        private OdsConfigurationCache()
        {
            this.CreateNewCache();
        }

        public static OdsConfigurationCache Instance
        {
            get { return _instance; }
        }

        public CConfiguration GetDBConfiguration(EOdsType odsType, OdsDataProviderBase dataProviderBase)
        {
            CConnectionStringDefinition value = null;
            CConfiguration newConfiguration = null;
            
            using (new CReadLock(m_oRWLockMgr))
            {
                // A miss leaves value null, which sends control down the registration path.
                if (!_cache.TryGetValue(odsType, out value))
                    value = null;
            }

            if (value == null)
            {
                var providerType = dataProviderBase.ProviderType;
                var connectionString = dataProviderBase.ConnectionString;

                // Validate if configuration is right, otherwise uses the default configuration
                if (providerType == default(EProviderType) || string.IsNullOrEmpty(connectionString?.Trim()))
                {
                    // Taken when the provider type equals the enum's default or the connection
                    // string is null or blank; both values are replaced together, never one alone.
                    providerType = dataProviderBase.DefaultConfiguration.ProviderType;
                    connectionString = dataProviderBase.DefaultConfiguration.ConnectionString;
                }

                newConfiguration = GetOrRegisterDBConfigurationInternal(odsType, providerType, connectionString); 
            }
            else
            {
                newConfiguration = new CConfiguration(value.ProviderType, value.ConnectionString);
            }

            return newConfiguration;
        }

        private CConfiguration GetOrRegisterDBConfigurationInternal(EOdsType odsType, EProviderType providerType, string connectionString)
        {
            // Two callers that miss at the same time both reach this point; each writes the entry
            // and the later write stands.
            using (new CWriteLock(m_oRWLockMgr))
            {
                var connectionDefinition = new CConnectionStringDefinition(providerType, connectionString);
                var configuration = new CConfiguration(providerType, connectionString);
                _cache[odsType] = new CConnectionStringDefinition(providerType, connectionString);
                return configuration;
            }
        }

        // Removes all entries from the cache, providing a way to completely reset the cache
        public void Reset()
        {
            this.CreateNewCache();
        }

        // Creates a new cache
        private void CreateNewCache()
        {
            _cache = new CDictionary<EOdsType, CConnectionStringDefinition>(new OdsConnectionStringComparer());
        }
    }
}
