/*
 * Keeps one shared CConfiguration per provider type and connection string, so callers asking for
 * the same pair get the same instance. A lookup first tries under a read lock; only on a miss does
 * it take the write lock, check again, and create or store the entry. Keys compare with
 * CConnectionStringDefinitionComparer, ignoring case in the connection string, and an entry whose
 * connection string changed during adaptation is registered under both the original and the
 * adapted string. Reset replaces the whole dictionary with an empty one.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon.Locks;

namespace Prirenor.DA
{
    /// <summary>
    /// Cache of "CConfiguration" global class
    /// </summary>
    internal class CConfigurationCache {
        private static CConfigurationCache m_oInstance = new CConfigurationCache();
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        private Dictionary<CConnectionStringDefinition, CConfiguration> m_oCache;

        private CConfigurationCache() {
            CreateNewCache();
        }

        /// <summary>
        /// Gets global instance
        /// </summary>
        public static CConfigurationCache Instance => m_oInstance;

        /// <summary>
        /// Gets a common database configuration instance
        /// </summary>
        /// <param name="oConfiguration"></param>
        /// <returns></returns>
        public CConfiguration GetDBConfiguration(CConfiguration oConfiguration) {
            // The passed instance itself is stored if its pair is not cached yet, so it becomes
            // the shared one; if the pair is already cached, the cached instance is returned
            // instead.
            return GetDBConfigurationInternal(oConfiguration.ProviderType, oConfiguration.ConnectionString, oConfiguration);
        }

        /// <summary>
        /// Gets a common database configuration instance
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <param name="sConnectionString"></param>
        /// <returns></returns>
        public CConfiguration GetDBConfiguration(EProviderType eProviderType, string sConnectionString) {
            return GetDBConfigurationInternal(eProviderType, sConnectionString, null);
        }

        private CConfiguration GetDBConfigurationInternal(EProviderType eProviderType, string sConnectionString, CConfiguration oConfigurationToCache) {
            CConfiguration oConfiguration;
            using (new CReadLock(m_oRWLockMgr))
            {
                var oKeyDefinition = new CConnectionStringDefinition(eProviderType, sConnectionString);
                if (!m_oCache.TryGetValue(oKeyDefinition, out oConfiguration))
                {
                    oConfiguration = null;
                }
            }

            if (oConfiguration != null) return oConfiguration;
            // A miss leaves the read lock before the write path starts, so another thread may
            // register the pair in between; the write path checks again before creating anything.
            return GetOrRegisterDBConfigurationInternal(eProviderType, sConnectionString, oConfigurationToCache);
        }

        private CConfiguration GetOrRegisterDBConfigurationInternal(EProviderType eProviderType, string sConnectionString, CConfiguration oConfigurationToCache) {
            using (new CWriteLock(m_oRWLockMgr))
            {
                CConfiguration oConfiguration;
                var oKeyDefinition = new CConnectionStringDefinition(eProviderType, sConnectionString);
                if (!m_oCache.TryGetValue(oKeyDefinition, out oConfiguration))
                {
                    // May throw exception if connection string is not valid
                    oConfiguration = oConfigurationToCache ?? new CConfiguration(eProviderType, sConnectionString);

                    m_oCache.Add(new CConnectionStringDefinition(eProviderType, sConnectionString), oConfiguration);
                    //If the connection string neeed adaptation, we cache it with original connection string too.
                    if (!string.Equals(sConnectionString, oConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase))
                    {
                        // The lookup key is reused only for this ContainsKey check, and a new key
                        // object is stored. Example: if adaptation decrypts an encrypted Password
                        // value, both the encrypted and the plain string map to the same instance,
                        // and a later request with either string hits the cache without adapting
                        // again.
                        oKeyDefinition.ConnectionString = oConfiguration.ConnectionString;
                        if (!m_oCache.ContainsKey(oKeyDefinition))
                        {
                            m_oCache.Add(new CConnectionStringDefinition(eProviderType, oConfiguration.ConnectionString), oConfiguration);
                        }
                    }
                }

                return oConfiguration;
            }
        }

        /// <summary>
        /// Cleans the cache
        /// </summary>
        public void Reset() {
            CreateNewCache();
        }

        private void CreateNewCache() {
            m_oCache = new Dictionary<CConnectionStringDefinition, CConfiguration>(new CConnectionStringDefinitionComparer());
        }
    }
}
