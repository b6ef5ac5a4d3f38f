/*
 * Pulls the "Maps" entry under "Mapping" and "Links" out of a JSON text and returns it compactly
 * re-serialized through JSONObject.
 */
using System;
using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.JSON;

namespace PrireNor.WFES.Util.MapInfoService
{
    [Serializable]
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.SingleInstance)]
    class JSONReaderService: IJSONReaderService
    {
        public string GetFunctions(string json)
        {
            // The parent of the Maps value is its JProperty, so the text keeps the "Maps" name
            // with its value. A missing key on the way makes the next index throw.
            JToken items = (JToken)JObject.Parse(json)["Mapping"]["Links"]["Maps"].Parent;
            JSONObject jsonObject = new JSONObject(items.ToString(Newtonsoft.Json.Formatting.None));
            return jsonObject.ToString();
        }
    }
}
