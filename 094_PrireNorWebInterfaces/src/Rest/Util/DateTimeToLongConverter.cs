/*
 * Json.NET converter for DateTime values. Reading accepts epoch milliseconds or a string and
 * passes it to DateConverter.ObjectToServerDate, and a JSON null gives null. Writing emits an
 * invariant "MM/dd/yyyy HH:mm" string.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PrireNor.Web.Interfaces.Rest.Util
{
    public class DateTimeToLongConverter : DateTimeConverterBase
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            DateTime? result = null;
            if (reader.Value != null)
            {
                result = DateConverter.ObjectToServerDate(reader.Value);
            }

            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dtvalue = (Convert.ToDateTime(value));
            // Convert.ToDateTime(null) gives DateTime.MinValue, so a null value also writes JSON
            // null.
            if (dtvalue > DateTime.MinValue)
            {
                writer.WriteValue(DateConverter.ToInvariantDate(dtvalue));
            }
            else
            {
                writer.WriteNull();
            }
        }
    }
}
