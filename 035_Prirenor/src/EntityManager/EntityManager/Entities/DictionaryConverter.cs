/*
 * Json.NET converter for string-keyed object dictionaries. ReadJson loads the current JSON object,
 * and ToDictionary and ToValue then recurse through it. Objects containing a BusinessKey property
 * become BaseEntityReference and other objects nested dictionaries. Arrays become ArrayList and
 * scalars their raw value, so nothing is bound to a declared type. WriteJson writes each pair as a
 * property, leaving values to the serializer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrireNor.EntityManager.EntityManager.Entities
{
    /// <summary>
    /// Reads the JSON data of a live process instance into the Data dictionary of a
    /// GenericBaseEntity: objects carrying a BusinessKey become BaseEntityReference, other
    /// objects nested dictionaries, arrays ArrayList (as GenericBaseEntity reads them) and plain
    /// values their CLR value.
    /// </summary>
    public class DictionaryConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts any type assignable to IDictionary<string, object>, yet ReadJson always
            // builds a Dictionary<string, object>, whatever objectType asks for.
            return typeof(IDictionary<string, object>).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // JObject.Load throws when the current token does not start an object, such as a
            // top-level array.
            return ToDictionary(JObject.Load(reader));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (var pair in (IDictionary<string, object>)value)
            {
                writer.WritePropertyName(pair.Key);
                serializer.Serialize(writer, pair.Value);
            }
            writer.WriteEndObject();
        }

        private static Dictionary<string, object> ToDictionary(JObject jObject)
        {
            var result = new Dictionary<string, object>();
            foreach (var property in jObject.Properties())
            {
                result[property.Name] = ToValue(property.Value);
            }
            return result;
        }

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var jObject = (JObject)token;
                    // Only the presence of the property decides, not its value, so an object whose
                    // BusinessKey is null still becomes a reference.
                    if (jObject.Property(nameof(BaseEntityReference.BusinessKey)) != null)
                    {
                        // ToObject uses a default serializer, not the one handed to ReadJson, so
                        // that serializer's settings do not apply here.
                        return jObject.ToObject<BaseEntityReference>();
                    }
                    return ToDictionary(jObject);
                case JTokenType.Array:
                    // Each element goes through ToValue, so nested arrays come back as an
                    // ArrayList holding ArrayLists.
                    var list = new ArrayList();
                    foreach (var item in token.Children())
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // The raw token value: for example {"n":5} loaded by JObject gives n as the
                    // long 5, not an int.
                    return ((JValue)token).Value;
            }
        }
    }
}
