/*
 * Builds an IDataProvider from a ConfigurationSet for the extend-data code.
 */
using Prirenor.DA;

namespace Prirenor.DataStore.ExtendData
{
    internal interface IConfigurationService
    {
        IDataProvider BuildProvider(ConfigurationSet configurationSet);
    }
}
