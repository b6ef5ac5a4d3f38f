using Prirenor.DA.Defs;
using System;
using System.Collections.Generic;

namespace PrireNor.WFES.Query.DA.Ods
{
    /// <summary>
    /// Data Provider Factory.
    /// </summary>
    internal class OdsDataProviderFactory : IOdsDataProviderFactory
    {
        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <param name="odsType">Type of the ods.</param>
        /// <param name="configuration">Default configuration.</param>
        /// <returns></returns>
        public IOdsDataProviderBase GetDataProvider(EOdsType odsType, Prirenor.DA.CConfiguration configuration)
        {
            // An EOdsType with no entry in the map throws KeyNotFoundException.
            return this._dataProviderMapper[odsType](configuration);
        }

        /// <summary>
        /// Each lambda builds its provider from the configuration passed to the call.
        /// </summary>
        private readonly Dictionary<EOdsType, Func<Prirenor.DA.CConfiguration, OdsDataProviderBase>> _dataProviderMapper =
            new Dictionary<EOdsType, Func<Prirenor.DA.CConfiguration, OdsDataProviderBase>>
            {
                {EOdsType.Analysis, configuration => new OdsDataProviderAnalysis(configuration)},
                {EOdsType.Query, configuration => new OdsDataProviderQuery(configuration)},
                {EOdsType.Default, configuration => new OdsDataProviderDefault(configuration)},
                {EOdsType.Development, configuration => new OdsDataProviderDefault(configuration)},
                {EOdsType.System, configuration => new OdsDataProviderDefault(configuration)},
                {EOdsType.Data, configuration => new OdsDataProviderDefault(configuration)},
                {EOdsType.BASE, configuration => new OdsDataProviderDefault(configuration)},
                {EOdsType.ProcessAnalytics, configuration => new OdsDataProviderDefault(configuration)}
            };
    }
}
