using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA
{
    /// <summary>
    /// Provides temporal tables current database provider type implemented
    /// </summary>
    internal class TemporalTableFactory
    {
        /// <summary>
        /// Gets the table builder for current database provider
        /// </summary>
        /// <param name="configuration">Database configuration</param>
        /// <returns>ITemporalTableBuilder object for specific database provider</returns>
        public static ITemporalTableBuilder GetTableBuilder(CConfiguration configuration)
        {
            // Only SQL Server and Oracle have builders; any other provider type throws instead of
            // returning null.
            switch (configuration.ProviderType)
            {
                case EProviderType.SqlServer:
                {
                    return new SqlServerTemporalTableBuilder(configuration);
                }
                case EProviderType.Oracle:
                {
                    return new OracleTemporalTableBuilder(configuration);
                }
                default:
                    throw new System.Exception("Provider type not supported: " + configuration.ProviderType);
            }
        }
    }
}
