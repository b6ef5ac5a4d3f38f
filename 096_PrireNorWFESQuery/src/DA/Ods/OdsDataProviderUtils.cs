using Prirenor.DA.Defs;
using System;

namespace PrireNor.WFES.Query.DA.Ods
{
    public static class OdsDataProviderUtils
    {
        /// <summary>
        /// Gets the ODS configuration.
        /// </summary>
        /// <param name="odsType">Type of the ods.</param>
        /// <param name="configuration">Default Configuration</param>
        /// <returns>Database configuration</returns>
        public static Prirenor.DA.CConfiguration GetConfiguration(EOdsType odsType, Prirenor.DA.CConfiguration configuration)
        {
            // Starts as the given configuration, so it is returned unchanged if resolution throws.
            Prirenor.DA.CConfiguration returnConfiguration = configuration;
            try
            {
                returnConfiguration = new OdsDataProviderFactory().GetDataProvider(odsType, configuration).GetCConfiguration();
            }
            catch (Exception)
            {
            }
            return returnConfiguration;
        }

        /// <summary>
        /// Gets the ODS data provider.
        /// </summary>
        /// <param name="odsType">Type of the ods.</param>
        /// <param name="configuration">Default Configuration</param>
        /// <returns>Ods data provider if configuration resulted, otherwise the default data provider</returns>
        public static Prirenor.DA.IOdsDataProvider GetOdsDataProvider(EOdsType odsType, Prirenor.DA.CConfiguration configuration)
        {
            // No try/catch here: a failure while the environment settings are loaded reaches the
            // caller.
            return new OdsDataProvider(odsType, configuration);
        }
    }
}
