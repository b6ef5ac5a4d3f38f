using System.Web;

namespace PrireNor.Util
{
    /// <summary>
    /// Encodes text for HTML output. Null input returns null; any other string is HTML-encoded
    /// first, then apostrophes and both slash kinds are replaced.
    /// </summary>
    public class SecurityUtils
    {
        public static string sanitizeData(string data)
        {
            string sanitizeddata = null;

            if (data != null)
            {
                sanitizeddata = sanitizeBlackList(sanitizeWithFRamework(data));
            }

            return sanitizeddata;
        }

        private static string sanitizeWithFRamework(string data)
        {
            return HttpUtility.HtmlEncode(data);
        }

        private static string sanitizeBlackList(string data)
        {
            // Runs after HtmlEncode, so the ampersands added here are not encoded again; reversing
            // the order would yield "&amp;apos;".
            data = data.Replace("'", "&apos;");
            data = data.Replace("/", "&#x2F;");
            data = data.Replace("\\", "&#x5C;");
            return data;
        }
    }
}
