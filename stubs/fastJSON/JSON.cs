// Stand-in for fastJSON's JSON class (the fastJSON library is not served by NuGet).
// Only JSON.Parse, which Prirenor.Metadata.Adapter calls; the parsing is handed on to Newtonsoft.Json
// and the result has fastJSON's shape: objects as Dictionary<string, object>, arrays as List<object>,
// integers as long, other numbers as double, true/false as bool, null as null, the rest as string.
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
    public static class JSON
    {
        /// <summary>
        /// Parses a JSON text into dictionaries, lists and values.
        /// </summary>
        public static object Parse(string json)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double };
            var token = JsonConvert.DeserializeObject<JToken>(json, settings);
            return ToValue(token);
        }

        private static object ToValue(JToken token)
        {
            if (token == null)
            {
                return null;
            }
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in (JObject)token)
                    {
                        dictionary[property.Key] = ToValue(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JTokenType.Integer:
                    return System.Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value is string text ? text : System.Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
            }
        }
    }
}
