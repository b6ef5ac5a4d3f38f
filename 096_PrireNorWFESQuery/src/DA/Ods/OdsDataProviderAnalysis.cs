/*
 * Provider for the Analysis ODS, with settings taken from the current environment's metadata. The
 * constructor reads that environment's RepProviderType and RepDsndb and keeps them only when both
 * are non-blank; otherwise it copies the passed configuration. GetOdsDataProvider and
 * GetCConfiguration then go through OdsConfigurationCache under the Analysis key, so the values
 * stored first are what later instances receive.
 */
using System;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using PrireNor.EntityManager.Util;
using Prirenor.Metadata;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.DA.Ods
{
    /// <summary>
    /// Data Provider Factory Type Analysis.
    /// </summary>
    internal sealed class OdsDataProviderAnalysis : OdsDataProviderBase
    {
        private string _connectionString;
        private EProviderType _providerType;
        private readonly CConfiguration _configuration;

        public OdsDataProviderAnalysis(CConfiguration configuration)
            : base(configuration)
        {
            this._configuration = configuration;
            // Runs after the base constructor has set DefaultConfiguration, which the cache falls
            // back to.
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

        public override IDataProvider GetOdsDataProvider()
        {
            // Built from the passed configuration and replaced whenever the cache returns a
            // configuration.
            var dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(_configuration);
            var cDbConfiguration = OdsConfigurationCache.Instance.GetDBConfiguration(EOdsType.Analysis, this);
            if (cDbConfiguration != null)
            {
                dataProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider(cDbConfiguration);
            }
            return dataProvider;
        }

        public override CConfiguration GetCConfiguration()
        {
            return OdsConfigurationCache.Instance.GetDBConfiguration(EOdsType.Analysis, this) ?? _configuration;
        }

        private void LoadConfigurationValues()
        {
            var metadataManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;

            // Enum.Parse requires the environment name to match an EnvironmentType member and
            // throws otherwise.
            var environmentType = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), PrirenorInfoUtil.GetEnvironment());
            // The first environment of that type is used; its Params is read with no null check,
            // so such an environment must exist.
            var environment = metadataManager.GetAll<Prirenor.Metadata.Configuration.Environment.Environment>(LoadType.FullLoad).FirstOrDefault(x => x.EnvironmentType == environmentType);

            var providerType = environment.Params.RepProviderType;
            var dsn = environment.Params.RepDsndb;

            if (!string.IsNullOrWhiteSpace(providerType) && !string.IsNullOrWhiteSpace(dsn))
            {
                // The stored name must parse as an EProviderType member; if either the provider
                // type or the DSN is blank, both values come from the fallback.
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
