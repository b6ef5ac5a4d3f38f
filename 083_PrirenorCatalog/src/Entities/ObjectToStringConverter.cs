using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog.Entities
{
    /// <summary>
    /// Reads a JSON string as is and any other JSON value (object, array, number...) as its
    /// compact JSON text; writes the value back as a string.
    /// </summary>
    public class ObjectToStringConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonToken.String)
            {
                return reader.Value;
            }
            return JToken.Load(reader).ToString(Formatting.None);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
