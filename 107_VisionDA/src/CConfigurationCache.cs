/*
 * Caches CConfiguration objects for the whole process, keyed by provider type and connection
 * string, with connection strings compared ignoring case. A lookup first tries under the read
 * lock. Only on a miss does it take the write lock, check again, then create or store the
 * configuration. Each new entry is stored under the requested string and, when adaptation changed
 * it, also under the adapted string, so both spellings return the same object.
 * CConnectionStringDefinition is the key type, and CConnectionStringDefinitionComparer supplies
 * its equality, hashing and ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Vision.Defs;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon.Locks;

namespace Vision.DA
{
    class CConfigurationCache
    {
        /// <summary>
        /// Created when the type is initialised. Every caller shares this instance and its lock.
        /// </summary>
        static CConfigurationCache m_oInstance = new CConfigurationCache();
        static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();
        CDictionary<CConnectionStringDefinition, CConfiguration> m_oCache;

        CConfigurationCache()
        {
            CreateNewCache();
        }
        
        public static CConfigurationCache Instance
        {
            get { return m_oInstance; }
        }

        /// <summary>
        /// On a miss, caches the given object itself instead of building a new one.
        /// </summary>
        public CConfiguration GetDBConfiguration(CConfiguration oConfiguration)
        {
            return GetDBConfigurationInternal(oConfiguration.ProviderType, oConfiguration.ConnectionString, oConfiguration);
        }

        public CConfiguration GetDBConfiguration(EProviderType eProviderType, string sConnectionString)
        {
            return GetDBConfigurationInternal(eProviderType, sConnectionString, null);
        }

        private CConfiguration GetDBConfigurationInternal(EProviderType eProviderType, string sConnectionString, CConfiguration oConfigurationToCache)
        {
            CConfiguration oConfiguration;

            using (CReadLock locker = new CReadLock(m_oRWLockMgr))
            {
                CConnectionStringDefinition oKey = new CConnectionStringDefinition(eProviderType, sConnectionString);
                // The key is rebuilt on each call. A miss here leaves creation to the write-locked
                // path.
                if (!m_oCache.TryGetValue(oKey, out oConfiguration))
                    oConfiguration = null;
            }

            if (oConfiguration == null)
            {
                oConfiguration = GetOrRegisterDBConfigurationInternal(eProviderType, sConnectionString, oConfigurationToCache);
            }
            return oConfiguration;
        }

        private CConfiguration GetOrRegisterDBConfigurationInternal(EProviderType eProviderType, string sConnectionString, CConfiguration oConfigurationToCache)
        {
            using (CWriteLock locker = new CWriteLock(m_oRWLockMgr))
            {
                CConfiguration oConfiguration;

                CConnectionStringDefinition oKey = new CConnectionStringDefinition(eProviderType, sConnectionString);
                // Checked again after taking the write lock, because another thread may have added
                // the key between the two locks.
                if (!m_oCache.TryGetValue(oKey, out oConfiguration))
                {
                    // A configuration supplied by the caller is stored as it is, even if its
                    // ConnectionString differs from sConnectionString.
                    oConfiguration = oConfigurationToCache ?? new CConfiguration(eProviderType, sConnectionString);

                    //In some cases, the new configuration will just have a different connection string (for example, in the case of adding " " spaces or " = "),
                    //so, we also need to cache the configuration with the new connection string.
                    m_oCache.Add(new CConnectionStringDefinition(eProviderType, sConnectionString), oConfiguration);

                    // When the requested string S was adapted to T, both S and T map to the same
                    // object. A later request with T is then answered on the read-locked path.
                    if (!String.Equals(sConnectionString, oConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase))
                    {
                        // The lookup key is reused only for the ContainsKey check. A fresh key
                        // object is stored, so no key already in the dictionary is changed.
                        oKey.ConnectionString = oConfiguration.ConnectionString;
                        if (!m_oCache.ContainsKey(oKey)) //can happen that we already have this configuration
                            m_oCache.Add(new CConnectionStringDefinition(eProviderType, oConfiguration.ConnectionString), oConfiguration);
                    }
                }
                return oConfiguration;
            }
        }

        /// <summary>
        /// Replaces the dictionary instead of clearing it. Objects already handed out stay usable.
        /// </summary>
        public void Reset()
        {
            CreateNewCache();
        }
        private void CreateNewCache()
        {
            m_oCache = new CDictionary<CConnectionStringDefinition, CConfiguration>(new CConnectionStringDefinitionComparer());
        }
    }

    class CConnectionStringDefinition
    {        
        EProviderType m_eProviderType;
        string m_sConnectionString;

        public EProviderType ProviderType
        {
            get { return m_eProviderType; }
        }

        public string ConnectionString
        {
            get { return m_sConnectionString; }
            set { m_sConnectionString = value; }//This set method is needed to allow setting the adapted connection string (GetConnectionStringAdapted)
        }

        public CConnectionStringDefinition()
        {
            // -1 marks that no provider is set.
            m_eProviderType = (EProviderType)(-1);
            m_sConnectionString = String.Empty;
        }

        public CConnectionStringDefinition(EProviderType eProviderType, string sConnectionString)
        {
            m_eProviderType = eProviderType;
            m_sConnectionString = sConnectionString;
        }

		public CConnectionStringDefinition(CConnectionStringDefinition oObj)
		{
			m_eProviderType = oObj.m_eProviderType;
			m_sConnectionString = oObj.m_sConnectionString;
		}
    }

    /// <summary>
    /// Equality and ordering agree: the provider must match, and strings compare with
    /// OrdinalIgnoreCase.
    /// </summary>
    class CConnectionStringDefinitionComparer : IEqualityComparer<CConnectionStringDefinition>, IComparer<CConnectionStringDefinition>
    {
        #region IEqualityComparer<CConnectionStringDefinition> Members
        public bool Equals(CConnectionStringDefinition obj1, CConnectionStringDefinition obj2)
        {
            bool bIsEqual;

            // Two nulls are equal; a null and an instance are not.
            if (obj1 == null && obj2 == null)
                bIsEqual = true;

            else if (obj1 == null || obj2 == null)
                bIsEqual = false;

            else
                bIsEqual = (obj1.ProviderType == obj2.ProviderType && 
                            String.Equals(obj1.ConnectionString, obj2.ConnectionString, StringComparison.OrdinalIgnoreCase));
        
            return bIsEqual;
        }

        public int GetHashCode(CConnectionStringDefinition obj)
        {
            if (obj == null)
                throw new ArgumentNullException();

            // Uses the same case-insensitive string hash as Equals, so keys that differ only in
            // case land in the same bucket. A null key throws.
            return ( obj.ProviderType.GetHashCode() * 29 ) +
                   StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ConnectionString);
        }
        #endregion

        #region IComparer<CConnectionStringDefinition> Members
        public int Compare(CConnectionStringDefinition obj1, CConnectionStringDefinition obj2)
        {
            int iRes = 0;

            // When either key is null, the default comparer orders null before any instance.
            if( obj1 == null || obj2 == null )            
                iRes = Comparer<CConnectionStringDefinition>.Default.Compare(obj1, obj2);                            
            else
            {
                // Orders first by the provider enum value, then by the connection string ignoring
                // case.
                iRes = Comparer<EProviderType>.Default.Compare(obj1.ProviderType, obj2.ProviderType);   
                
                if (iRes == 0)
                    iRes = StringComparer.OrdinalIgnoreCase.Compare(obj1.ConnectionString, obj2.ConnectionString );
            }
            
            return iRes;
        }
        #endregion
    }
}
