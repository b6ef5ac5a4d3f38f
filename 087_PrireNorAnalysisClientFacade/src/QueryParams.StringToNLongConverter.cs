/*
 * Json.NET converter that reads a long given either as a JSON number or as a numeric string, and
 * writes values back unchanged.
 */
using System;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade
{
    internal class StringToNLongConverter: JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(long?);
        }

        /// <summary>
        /// A JSON null and an empty string both yield null. Other token kinds, and strings that
        /// long.TryParse rejects, throw JsonReaderException. For example, "42" and 42 both give 42,
        /// while "4x" throws.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            if (reader.TokenType == JsonToken.Integer)
            {
                return Convert.ToInt64(reader.Value);
            }
            if (reader.TokenType != JsonToken.String)
            {
                throw new JsonReaderException(String.Format("Unexcepted token {0}", reader.TokenType));
            }
            if (string.IsNullOrEmpty((string)reader.Value))
            {
                return null;
            }
            long result;
            // Strings beyond the int range still parse here; "9000000000", for example, gives
            // 9000000000.
            if (long.TryParse((string)reader.Value, out result))
            {
                return result;
            }

            throw new JsonReaderException(String.Format("Expected integer, got {0}", reader.Value));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value);
        }
    }
}
