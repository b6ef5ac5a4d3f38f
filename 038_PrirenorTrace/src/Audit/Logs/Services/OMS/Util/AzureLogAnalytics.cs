using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Trace.Audit.Logs.Services.OMS.Util
{
    /// <summary>
    /// Posts JSON records to the Log Analytics HTTP data collector of one workspace, signed with
    /// the workspace's shared key (SharedKey scheme). The host is "{workspaceId}.ods.{endpointSuffix}",
    /// so the suffix of the connection string chooses the cloud the records go to.
    /// </summary>
    internal class AzureLogAnalytics
    {
        private const string RESOURCE = "/api/logs";
        private const string CONTENT_TYPE = "application/json";

        /// <summary>
        /// One client for the process, so connections are reused between posts.
        /// </summary>
        internal static HttpClient Client { get; set; } = new HttpClient();

        private readonly string _workspaceId;
        private readonly string _sharedKey;
        private readonly string _logType;

        public Uri Endpoint { get; }

        public AzureLogAnalytics(string workspaceId, string sharedKey, string endpointSuffix, string logType, string apiVersion)
        {
            _workspaceId = workspaceId;
            _sharedKey = sharedKey;
            _logType = logType;
            Endpoint = new Uri($"https://{workspaceId}.ods.{endpointSuffix}{RESOURCE}?api-version={apiVersion}");
        }

        /// <summary>
        /// Sends the records without waiting for the answer; a failed send is dropped, as the audit
        /// log never stops the caller.
        /// </summary>
        public void Post(string json)
        {
            PostAsync(json).ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }

        internal async Task<bool> PostAsync(string json)
        {
            // The "r" format gives the RFC1123 date; the same text goes into the signature and the
            // x-ms-date header.
            var date = DateTime.UtcNow.ToString("r");
            var content = Encoding.UTF8.GetBytes(json);
            var stringToSign = $"POST\n{content.Length}\n{CONTENT_TYPE}\nx-ms-date:{date}\n{RESOURCE}";

            using (var request = new HttpRequestMessage(HttpMethod.Post, Endpoint))
            {
                request.Content = new ByteArrayContent(content);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue(CONTENT_TYPE);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(CONTENT_TYPE));
                request.Headers.Add("Log-Type", _logType);
                request.Headers.Add("Authorization", $"SharedKey {_workspaceId}:{BuildSignature(stringToSign, _sharedKey)}");
                request.Headers.Add("x-ms-date", date);

                using (var response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
        }

        /// <summary>
        /// HMAC-SHA256 of the text under the Base64 shared key, in Base64.
        /// </summary>
        internal static string BuildSignature(string message, string sharedKey)
        {
            using (var hmac = new HMACSHA256(Convert.FromBase64String(sharedKey)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(message)));
            }
        }
    }
}
