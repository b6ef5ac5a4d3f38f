/*
 * Builds a CConfiguration from a connection string and provider type, and an IDataProvider from
 * that configuration.
 */
using Prirenor.DA;

namespace Prirenor.DataStore
{
    public interface IConfigurationService
    {
        CConfiguration GetConfiguration(string connnectionString, string providerType);

        IDataProvider GetDataProvider(CConfiguration configuration);
    }
}
