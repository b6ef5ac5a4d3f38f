/*
 * Json.NET converter that reads an integer given either as a JSON number or as a numeric string,
 * and writes values back unchanged.
 */
using System;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade
{
    internal class StringToNIntConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof (int?);
        }

        /// <summary>
        /// A JSON null and an empty string both yield null. Other token kinds, and strings that
        /// int.TryParse rejects, throw JsonReaderException. For example, "42" and 42 both give 42,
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
                // A number beyond the int range makes Convert.ToInt32 throw OverflowException.
                return Convert.ToInt32(reader.Value);
            }
            if (reader.TokenType != JsonToken.String)
            {
                throw new JsonReaderException(String.Format("Unexcepted token {0}", reader.TokenType));
            }
            if (string.IsNullOrEmpty((string) reader.Value))
            {
                return null;
            }
            int result;
            if (int.TryParse((string) reader.Value, out result))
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
