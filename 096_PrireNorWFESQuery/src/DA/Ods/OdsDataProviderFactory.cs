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
        /// Per-thread static field; each call sets it and the mapped lambda reads it
        /// on the same thread.
        /// </summary>
        [ThreadStatic]
        private static Prirenor.DA.CConfiguration _configuration;

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        /// <param name="odsType">Type of the ods.</param>
        /// <param name="configuration">Default configuration.</param>
        /// <returns></returns>
        public IOdsDataProviderBase GetDataProvider(EOdsType odsType, Prirenor.DA.CConfiguration configuration)
        {
            _configuration = configuration;
            // An EOdsType with no entry in the map throws KeyNotFoundException.
            return this._dataProviderMapper[odsType]();
        }

        /// <summary>
        /// Each lambda reads the static configuration when it is called, not when the map is built.
        /// </summary>
        private readonly Dictionary<EOdsType, Func<OdsDataProviderBase>> _dataProviderMapper =
            new Dictionary<EOdsType, Func<OdsDataProviderBase>>
            {
                {EOdsType.Analysis, () => new OdsDataProviderAnalysis(_configuration)},
                {EOdsType.Query, () => new OdsDataProviderQuery(_configuration)},
                {EOdsType.Default, () => new OdsDataProviderDefault(_configuration)},
                {EOdsType.Development, () => new OdsDataProviderDefault(_configuration)},
                {EOdsType.System, () => new OdsDataProviderDefault(_configuration)},
                {EOdsType.Data, () => new OdsDataProviderDefault(_configuration)},
                {EOdsType.ProcessAnalytics, () => new OdsDataProviderDefault(_configuration)}
            };
    }
}
