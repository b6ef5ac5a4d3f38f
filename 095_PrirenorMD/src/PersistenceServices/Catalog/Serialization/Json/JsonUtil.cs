/*
 * Compares two JSON object strings by reformatting both as indented text and comparing
 * case-insensitively, so layout is ignored but member order counts: {"a":1} equals {"A":1}.
 */
namespace Prirenor.MD.PersistenceServices.Catalog.Serialization.Json
{
    using Newtonsoft.Json.Linq;

    internal class JsonUtil
    {
        public static bool JsonAreEquals(string json, string jsonResult)
        {
            JObject json_beforeGrammar = JObject.Parse(json);
            JObject json_equal = JObject.Parse(jsonResult);

            string jsonBg = json_beforeGrammar.ToString(Newtonsoft.Json.Formatting.Indented, null);
            string jsonEqual = json_equal.ToString(Newtonsoft.Json.Formatting.Indented, null);
            return string.Compare(jsonBg, jsonEqual, true) == 0;
        }
    }
}
