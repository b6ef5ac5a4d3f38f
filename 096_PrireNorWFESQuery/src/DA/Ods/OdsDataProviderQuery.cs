/*
 * Provider for the Query ODS, configured from the environment's query engine settings. The
 * environment is loaded through the metadata manager together with the cache manager.
 * QueryEngineProviderType and QueryEngineDSNDB replace the passed configuration only when both are
 * non-blank. Provider and configuration lookups then go through OdsConfigurationCache under the
 * Query key, where the values stored first win.
 */
using System;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.EntityManager.Util;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.DA.Ods
{
    /// <summary>
    /// Data Provider Factory Type Query.
    /// </summary>
    internal sealed class OdsDataProviderQuery : OdsDataProviderBase
    {
        private string _connectionString;
        private EProviderType _providerType;

        /// <summary>
        /// The configuration passed to the constructor, used as the fallback when the environment
        /// settings are incomplete.
        /// </summary>
        private CConfiguration _configuration;

        public OdsDataProviderQuery(CConfiguration configuration)
            : base(configuration)
        {
            this._configuration = configuration;
            // The base constructor has already stored DefaultConfiguration, which the cache may
            // fall back to.
            this.LoadConfigurationValues();
        }

        internal override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        internal override EProviderType ProviderType
        {
            get { return _providerType; }
            set { _providerType = value; }
        }

        /// <summary>
        /// Get Ods dataProvider.
        /// </summary>
        /// <returns>Data Provider.</returns>
        public override IDataProvider GetOdsDataProvider()
        {
            // Starts from the static CConfiguration.DefaultConfiguration rather than the passed
            // one, and is replaced when the cache returns a configuration.
            var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            var cDbConfiguration = OdsConfigurationCache.Instance.GetDBConfiguration(EOdsType.Query, this);
            if (cDbConfiguration != null)
            {
                dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(cDbConfiguration);
            }
            return dataProvider;
        }

        public override CConfiguration GetCConfiguration()
        {
            return OdsConfigurationCache.Instance.GetDBConfiguration(EOdsType.Query, this) ?? _configuration;
        }

        private void LoadConfigurationValues()
        {
            // Throws unless the environment name matches an EnvironmentType member.
            var environmentType = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), PrirenorInfoUtil.GetEnvironment());
            var environment = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.LoadEnvironmentConfiguration(ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service, environmentType);

            var providerType = environment.Params.QueryEngineProviderType;
            var dsn = environment.Params.QueryEngineDSNDB;

            // Example: if the provider type is set but the DSN is blank, both the provider type
            // and the connection string come from _configuration.
            if (!string.IsNullOrWhiteSpace(providerType) && !string.IsNullOrWhiteSpace(dsn))
            {
                ProviderType = (EProviderType)Enum.Parse(typeof(EProviderType), providerType);
                ConnectionString = dsn;
            }
            else
            {
                ProviderType = _configuration.ProviderType;
                ConnectionString = _configuration.ConnectionString;
            }
        }
    }
}
