using PrireNor.PAL;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Providers available operations for the StoreInfoProvider
    /// </summary>
    public interface IStoreInfoProviderService
    {
        /// <summary>
        /// Stores the business data from an external system JSON request based in the data mapping definition
        /// </summary>
        /// <param name="scope">Current live data</param>
        /// <param name="xpathContext">Current model xpath context</param>
        /// <param name="jsonData">The JSON business data to store in the external system</param>
        /// <param name="jsonMapping">The data mapping definition in JSON format</param>
        void SetBusinessDataFromMapInfo(IScopeable scope, string xpathContext, JObject jsonData, JObject jsonMapping);
    }
}
