using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Prirenor.Diagnostics.Collector
{
    /// <summary>
    /// Shared access signature tokens for posting to an event hub publisher endpoint.
    /// </summary>
    internal static class EventHubSharedAccessSignature
    {
        /// <summary>
        /// Signs "https://{namespace}.servicebus.windows.net/{hub}/publishers/{publisher}" with the
        /// sender key, valid for tokenTimeToLive from now.
        /// </summary>
        internal static string CreateForHttpSender(string senderKeyName, string senderKey, string serviceNamespace, string hubName, string publisherName, TimeSpan tokenTimeToLive)
        {
            string resource = string.Format("https://{0}.servicebus.windows.net/{1}/publishers/{2}", serviceNamespace, hubName, publisherName);
            string encodedResource = HttpUtility.UrlEncode(resource);
            string expiry = ((long)(DateTime.UtcNow.Add(tokenTimeToLive) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(CultureInfo.InvariantCulture);

            string signature;
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(senderKey ?? string.Empty)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(encodedResource + "\n" + expiry)));
            }

            return string.Format(CultureInfo.InvariantCulture, "SharedAccessSignature sr={0}&sig={1}&se={2}&skn={3}", encodedResource, HttpUtility.UrlEncode(signature), expiry, senderKeyName);
        }
    }
}
