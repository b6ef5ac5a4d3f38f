using System;

using Vision.Defs;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon.Locks;

namespace Vision.DA
{
    /// <summary>
    /// Returns the database specific implementation depending on the provider settings
    /// </summary>
    public sealed class CDatabaseFactory : IDataServiceFactory    
    {
        static CDatabaseFactory m_oInstance = new CDatabaseFactory();
        static CReaderWriterLockManager m_oRWLockMgrEmptyDP = new CReaderWriterLockManager();
        /// <summary>
        /// Holds one empty provider per type. Each one serves as a prototype through
        /// CreateNewProvider.
        /// </summary>
        CDictionary<EProviderType, IDataProvider> m_htEmptyProviders = new CDictionary<EProviderType, IDataProvider>();
        CDictionary<EProviderType, Type> _providerTypes = CreateProviderTypesCache();
        static CDictionary<EProviderType, IDatabaseConstants> _databaseConstantsByType = CreateDatabaseConstantsCache();

        private CDatabaseFactory()
        {
            // empty private constructor blocks instantiation from classes other than the singleton itself
        }

        /// <summary>
        /// Returns the singleton instance
        /// </summary>
        public static CDatabaseFactory getDatabaseFactory()
        {
            return m_oInstance;
        }

        /// <summary>
        /// Returns a new DataProvider for the given configuration
        /// </summary>
        public IDataProvider createDataProvider(CConfiguration oDBConfig) 
        {
            // The default configuration is used directly. Any other configuration is swapped for
            // the cached instance with the same provider and string, so providers share one
            // configuration object.
            CConfiguration oCurrentConfiguration = CConfiguration.DefaultConfigurationNullable;
            if(!ReferenceEquals(oDBConfig, oCurrentConfiguration))
                oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(oDBConfig.ProviderType, oDBConfig.ConnectionString);

            IDataProvider oDataProvider = GetEmptyDataProvider(oDBConfig.ProviderType).CreateNewProvider(oDBConfig);
            return oDataProvider; 
        }

        public IDataProvider createDataProviderOracleNumber(CConfiguration oConfiguration) 
        { 
            return new COracleDataProvider2(oConfiguration, true);
        }

        public IDataProvider createCustomDataProvider(EProviderType eProviderType, string sConnectionInfo)
        {
            CConfiguration oDBConfig= CConfigurationCache.Instance.GetDBConfiguration(eProviderType, sConnectionInfo);
            return createDataProvider(oDBConfig);
        }

        /// <summary>
        /// Returns a new empty DataProvider for the given provider type.
        /// An empty DataProvider does not have any connection string assigned, so it cannot be used
        /// to query the database. It's only pourpose is to be used to create other DataProviders
        /// with a given connection string.
        /// </summary>
        /// <param name="eProviderType">Provider type</param>
        /// <returns>A new empty DataProvider for the given provider type.</returns>
        public IDataProvider createEmptyDataProvider(EProviderType eProviderType)
        {
            // An empty connection string is its own cache key and is shared by all empty providers
            // of the type.
            CConfiguration oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(eProviderType, string.Empty);
            return GetEmptyDataProvider(eProviderType).CreateNewProvider(oDBConfig);
        }

        public IDataProvider createDataProvider()
        {
            return createDataProvider(CConfiguration.DefaultConfiguration);
        }

        #region Private methods

        /// <summary>
        /// Gets or creates an empty DataProvider for the given provider type.
        /// An empty DataProvider does not have any connection string assigned, so it cannot be used
        /// to query the database. It's only pourpose is to be used to create other DataProviders
        /// with a given connection string.
        /// </summary>
        /// <param name="eProviderType">Provider type</param>
        /// <returns>An empty DataProvider</returns>
        private IDataProvider GetEmptyDataProvider(EProviderType eProviderType)
        {
            // Checked again under the write lock so that only one empty provider is ever added per
            // type.
            using (CReadLock locker = new CReadLock(m_oRWLockMgrEmptyDP))
            {
                IDataProvider oEmptyDataProvider;
                if (!m_htEmptyProviders.TryGetValue(eProviderType, out oEmptyDataProvider))
                {
                    using ( new CWriteLock(m_oRWLockMgrEmptyDP) )
                    {
                        if (!m_htEmptyProviders.TryGetValue(eProviderType, out oEmptyDataProvider))
                        {
                            oEmptyDataProvider = CreateNewEmptyDataProvider(eProviderType);
                            m_htEmptyProviders.Add(eProviderType, oEmptyDataProvider);
                        }
                    }
                }
                return oEmptyDataProvider;
            }
        }

        private IDataProvider CreateNewEmptyDataProvider(EProviderType eProviderType)
        {
            CConfiguration oDBConfig = CConfigurationCache.Instance.GetDBConfiguration(eProviderType, string.Empty);
            Type oProvType = _providerTypes[eProviderType];
            IDataProvider oDataProvider = null;

            if (oProvType != null)
                oDataProvider = (IDataProvider)Activator.CreateInstance(oProvType, new object[] { oDBConfig });

            return oDataProvider;
        }

        private static CDictionary<EProviderType, Type> CreateProviderTypesCache()
        {
            CDictionary<EProviderType, Type> oProviderTypes = new CDictionary<EProviderType, Type>();
            oProviderTypes.Add(EProviderType.SqlServer, typeof(CSqlDataProvider));
            // The Oracle implementation is chosen once, when the factory is created, and stays
            // fixed for the process.
            oProviderTypes.Add(EProviderType.Oracle, CDAUtil.MustEnableOracleNumberDriver() ? typeof(COracleDataProvider2) : typeof(COracleDataProvider));

            return oProviderTypes;
        }

        private static CDictionary<EProviderType, IDatabaseConstants> CreateDatabaseConstantsCache()
        {
            CDictionary<EProviderType, IDatabaseConstants> databaseConstants = new CDictionary<EProviderType, IDatabaseConstants>();
            databaseConstants.Add(EProviderType.SqlServer, CSqlDatabaseConstants.Instance);
            databaseConstants.Add(EProviderType.Oracle, COracleDatabaseConstants.Instance);
            return databaseConstants;
        }

        public IDatabaseConstants GetDatabaseConstantsByType(EProviderType eProviderType)
        {
            return _databaseConstantsByType[eProviderType];
        }

        #endregion
    }

    /// <summary>
    /// Class designed to get a new instance of the Database Factory
    /// </summary>
    public abstract class CDataServiceFactory
    {

        #region Static Methods

        /// <summary>
        /// Static method designed to get a new instance of the database factory,
        /// returns a specific implementation for the type of data provider
        /// </summary>
        /// <returns> Database Factory instance </returns>
        public static IDataServiceFactory getDatabaseFactory()
        {
            return CDatabaseFactory.getDatabaseFactory();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// class protected constructor
        /// </summary>
        protected CDataServiceFactory()
        {
        }

        #endregion

    }
}
