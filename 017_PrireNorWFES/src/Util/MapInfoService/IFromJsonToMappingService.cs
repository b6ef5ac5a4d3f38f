using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Builds the in-memory Mapping object from its JSON definition.
    /// </summary>
    public interface IFromJsonToMappingService
    {
        /// <summary>
        /// Converts a JSON mapping file to a in memory Mapping Object
        /// </summary>
        /// <param name="json">The json mapping to convert</param>
        /// <returns>The in memory Mapping object with all the mapping info</returns>
        Mapping Load(JToken json);
    }
}
