/*
 * Contract that exposes an ODS provider's resolved provider type, connection string and
 * configuration, and the data provider it builds.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    public interface IOdsDataProviderBase
    {
        string GetConnectionString();

        EProviderType GetProviderType();

        IDataProvider GetOdsDataProvider();

        CConfiguration GetCConfiguration();
    }
}
