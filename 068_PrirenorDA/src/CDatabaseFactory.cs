using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon.Locks;
using Prirenor.UtilCommon.Thread;

namespace Prirenor.DA
{
    /// <summary>
    /// Creates data provider instances
    /// </summary>
    public sealed class CDatabaseFactory : IDataServiceFactory
    {
        /// <summary>
        /// Gets the global factory instance
        /// </summary>
        public static CDatabaseFactory getDatabaseFactory() {
            return m_oInstance;
        }

        private Dictionary<EProviderType, IDataProvider> m_htEmptyProviders = new Dictionary<EProviderType, IDataProvider>();
        /// <summary>
        /// The Oracle driver choice is made once, when the single factory instance is created.
        /// </summary>
        private Dictionary<EProviderType, Type> _providerTypes = CreateProviderTypesCache();

        private CDatabaseFactory() {
        }

        // Create IDataProvider.
        public IDataProvider createDataProvider(CConfiguration oDBConfig) {
            CConfiguration oDefaultConfig = CConfiguration.DefaultConfigurationNullable;
            // The default configuration is used as is. Any other instance is replaced by the
            // cached one with the same provider and string, so providers always receive a shared
            // configuration.
            if (!ReferenceEquals(oDBConfig, oDefaultConfig)) {
                //Validate that the CConfiguration instance is cached. (applies if some connection identifiers from .config are being used.)
                oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(oDBConfig.ProviderType, oDBConfig.ConnectionString);
            }
            return GetEmptyDataProvider(oDBConfig.ProviderType).CreateNewProvider(oDBConfig);
        }

          /// <summary>
          /// Always uses the Oracle number driver regardless of settings, and the configuration is
          /// not routed through the cache.
          /// </summary>
          public IDataProvider createDataProviderOracleNumber(CConfiguration oConfiguration) {
            return new COracleDataProvider2(oConfiguration, true);
        }

        /// <summary>
        ///  Create the provider type passed as connection string.
        /// </summary>
        /// <param name="sConnectionInfo">The connection string.</param>
        /// <returns>Data provider.</returns>
        public IDataProvider createCustomDataProvider(EProviderType eProviderType, string sConnectionInfo) {
            CConfiguration oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(eProviderType, sConnectionInfo);
            return createDataProvider(oDBConfig);
        }

        /// <summary>
        /// Gets an empty instance of the IDataProvider for the provided provider type.
        /// </summary>
        /// <param name="eProviderType">EProviderType instance.</param>
        /// <returns>An IDataProvider initialized with an empty connection string.</returns>
        public IDataProvider createEmptyDataProvider(EProviderType eProviderType) {
            // The empty-string configuration goes through the cache, so each provider type shares
            // one instance.
            CConfiguration oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(eProviderType, string.Empty);
            return GetEmptyDataProvider(eProviderType).CreateNewProvider(oDBConfig);
        }

        /// <summary>
        /// Create default instance of the data provider.
        /// </summary>
        /// <returns>DataProvider</returns>
        public IDataProvider createDataProvider() {
            return createDataProvider(CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Static initializers run in textual order. When this instance is created,
        /// _databaseConstantsByType and m_oRWLockMgrEmptyDP are still null, so the constructor and
        /// instance initializers must not use them.
        /// </summary>
        private static CDatabaseFactory m_oInstance = new CDatabaseFactory();

        /// <summary>
        /// Gets a cached instance of IDataProvider initialized with an empty connection string.
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <returns></returns>
        private IDataProvider GetEmptyDataProvider(EProviderType eProviderType) {
            // Prototypes are created once per provider type. The second lookup under the write
            // lock covers another thread adding the same type first.
            using (new CReadLock(m_oRWLockMgrEmptyDP))
            {
                IDataProvider oEmptyProvider;
                if (!m_htEmptyProviders.TryGetValue(eProviderType, out oEmptyProvider))
                {
                    using (new CWriteLock(m_oRWLockMgrEmptyDP))
                    {
                        if (!m_htEmptyProviders.TryGetValue(eProviderType, out oEmptyProvider))
                        {
                            // Unknown is never cached and yields null, so no provider exists for
                            // it.
                            if (!eProviderType.Equals(EProviderType.Unknown))
                            {
                                oEmptyProvider = CreateNewEmptyDataProvider(eProviderType);
                                m_htEmptyProviders.Add(eProviderType, oEmptyProvider);
                            }
                        }
                    }
                }
                return oEmptyProvider;
            }
        }

        /// <summary>
        /// Creates a new instance of IDataProvider initialized with an empty connection string.
        /// </summary>
        /// <param name="eProviderType"></param>
        /// <returns></returns>
        private IDataProvider CreateNewEmptyDataProvider(EProviderType eProviderType) {
            // An empty connection string skips adaptation in CConfiguration, so building this
            // configuration does not request another provider while the write lock is held.
            CConfiguration oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(eProviderType, string.Empty);

            // Only SqlServer and Oracle are registered. Any other type throws
            // KeyNotFoundException.
            Type oDataProviderType = _providerTypes[eProviderType];

            IDataProvider oDataProvider = null;
            if (oDataProviderType != null) {
                // Each provider type needs a public constructor that takes a CConfiguration.
                oDataProvider = (IDataProvider)Activator.CreateInstance(oDataProviderType, oDBConfig);
            }
            return oDataProvider;
        }

        private static Dictionary<EProviderType, Type> CreateProviderTypesCache() {
            return new Dictionary<EProviderType, Type> {
                {EProviderType.SqlServer, typeof(CSqlDataProvider)},
                {EProviderType.Oracle, CDAUtil.MustEnableOracleNumberDriver()? typeof (COracleDataProvider2) : typeof(COracleDataProvider)}
            };
        }

        private static Dictionary<EProviderType, IDatabaseConstants> CreateDatabaseConstantsCache() {
            return new Dictionary<EProviderType, IDatabaseConstants> {
                {EProviderType.SqlServer, CSqlDatabaseConstants.Instance},
                {EProviderType.Oracle, COracleDatabaseConstants.Instance},
            };
        }

        private static Dictionary<EProviderType, IDatabaseConstants> _databaseConstantsByType = CreateDatabaseConstantsCache();
        private static CReaderWriterLockManager m_oRWLockMgrEmptyDP = new CReaderWriterLockManager();

        public IDatabaseConstants GetDatabaseConstantsByType(EProviderType eProviderType) {
            // Only SqlServer and Oracle are registered. Any other type throws
            // KeyNotFoundException.
            return _databaseConstantsByType[eProviderType];
        }
    }
}
