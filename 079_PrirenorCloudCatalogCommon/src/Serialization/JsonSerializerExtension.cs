using ServiceStack.Text;
using System.Text;

namespace Prirenor.Cloud.Catalog.Common.Serialization
{
    /// <summary>
    /// JSON writing of ServiceStack's JsonObject as a real object: values that already hold JSON
    /// (objects, arrays, numbers, true/false/null) are written as they are, any other value as a
    /// JSON string, so nested content is not written as escaped text.
    /// </summary>
    public static class JsonSerializerExtension
    {
        public static string FixSerialization(this JsonObject jsonObject)
        {
            if (jsonObject == null)
            {
                return "null";
            }

            var sb = new StringBuilder("{");
            var first = true;
            foreach (var pair in jsonObject)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                sb.Append(JsonSerializer.SerializeToString(pair.Key)).Append(':').Append(WriteValue(pair.Value));
            }
            return sb.Append('}').ToString();
        }

        private static string WriteValue(string value)
        {
            if (value == null)
            {
                return "null";
            }

            var trimmed = value.Trim();
            if (trimmed.StartsWith("{") || trimmed.StartsWith("[") || trimmed == "true" || trimmed == "false" || trimmed == "null"
                || double.TryParse(trimmed, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
            {
                return trimmed;
            }

            return JsonSerializer.SerializeToString(value);
        }
    }
}
