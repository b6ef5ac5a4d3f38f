using Newtonsoft.Json.Linq;
using PrireNor.PAL;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Providers available operations for the MapInfoProvider
    /// </summary>
    public interface IMapInfoProviderService
    {
        /// <summary>
        /// Retrieves the business data to send to an external system based in the data mapping definition
        /// </summary>
        /// <param name="scope">Current live data</param>
        /// <param name="xpathContext">Current model xpath context</param>
        /// <param name="JSONMapping">The data mapping definition in JSON format</param>
        /// <returns>The JSON business data prepared for external system consumption </returns>
        JObject GetBusinessDataFromMapInfo(IScopeable scope, string xpathContext, string JSONMapping);
    }
}
