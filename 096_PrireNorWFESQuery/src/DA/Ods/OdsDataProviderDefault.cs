using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    /// <summary>
    /// Data source of the kinds that have no database settings of their own (the default, development,
    /// system, data, base and process-analytics stores that 072's WorkflowUtil, 087's reports and 096's DA classes
    /// name): they read the configuration the caller gives, the portal's own database.
    /// </summary>
    internal sealed class OdsDataProviderDefault : OdsDataProviderBase
    {
        public OdsDataProviderDefault(CConfiguration configuration)
            : base(configuration)
        {
            ProviderType = configuration.ProviderType;
            ConnectionString = configuration.ConnectionString;
        }

        internal override string ConnectionString { get; set; }

        internal override EProviderType ProviderType { get; set; }

        public override IDataProvider GetOdsDataProvider()
        {
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(DefaultConfiguration);
        }

        public override CConfiguration GetCConfiguration()
        {
            return DefaultConfiguration;
        }
    }
}
