/*
 * Contract for obtaining the provider object for an ODS type from a given configuration.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;

namespace PrireNor.WFES.Query.DA.Ods
{
    public interface IOdsDataProviderFactory
    {
        IOdsDataProviderBase GetDataProvider(EOdsType odsType, CConfiguration configuration);
    }
}
