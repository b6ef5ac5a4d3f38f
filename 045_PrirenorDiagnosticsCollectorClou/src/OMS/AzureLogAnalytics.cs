/*
 * Posts JSON batches to the Azure Log Analytics HTTP Data Collector API, signing each request with
 * an HMAC-SHA256 of a canonical string keyed by the workspace shared key. One instance is shared
 * through GetInstance, and its settings come from the first call. PostAsync builds the string to
 * sign from the body's byte length and an RFC 1123 date, signs it with BuildSignature and sends
 * the request through the shared HttpClient. Failures and non-success responses are written to the
 * Windows event log instead of being thrown to the caller.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Prirenor.Diagnostics.Collector.Cloud.OMS
{
    public sealed class AzureLogAnalytics
    {
        string _workspaceId;
        public string _sharedKey;
        public string _apiVersion;
        public string _logType;
        public string _timeStampField;

        /// <summary>
        /// The shared instance, created under _padlock by GetInstance.
        /// </summary>
        static AzureLogAnalytics _instance = null;
        static readonly object _padlock = new object();

        private AzureLogAnalytics(string workspaceId, string sharedKey, string logType, string timeStampField, string apiVersion)
        {
            _workspaceId = workspaceId;
            _sharedKey = sharedKey;
            _logType = logType;
            _apiVersion = apiVersion;
            _timeStampField = timeStampField;
        }

        /// <summary>
        /// Makes PostAsync write a start entry on the first call and again on the first call after
        /// any exception.
        /// </summary>
        bool _startWasRegistered;
        public async Task PostAsync(string json)
        {
            try
            {
                if (!_startWasRegistered)
                {
                    whiteEventLog("Diagnoistics start logging...", System.Diagnostics.EventLogEntryType.Information);
                    _startWasRegistered = true;
                }

                // The "r" format gives an RFC 1123 date; the same string goes into the signed text
                // and the x-ms-date header, and the two must match.
                string date = DateTime.UtcNow.ToString("r");
                byte[] content = Encoding.UTF8.GetBytes(json);
                // Hash the data using the shared key
                string stringHash = $"POST\n{content.Length}\napplication/json\nx-ms-date:{date}\n/api/logs";
                string hash = BuildSignature(stringHash, _sharedKey);
                string signature = $"SharedKey {_workspaceId}:{hash}";
                string uri = $"https://{_workspaceId}.ods.opinsights.azure.com/api/logs?api-version={_apiVersion}";

                var httpClient = HttpClientCreator.GetInstance().Client;
                var httpRequest = new HttpRequestMessage(HttpMethod.Post, new Uri(uri));
                var httpContent = new StringContent(json, Encoding.UTF8);
                // Replaces the text/plain content type that StringContent sets, so the header
                // equals the application/json in the signed text.
                httpContent.Headers.ContentType
                    = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                httpRequest.Content = httpContent;
                httpRequest.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
                httpRequest.Headers.Add("Log-Type", _logType);
                httpRequest.Headers.Add("Authorization", signature);
                httpRequest.Headers.Add("x-ms-date", date);
                httpRequest.Headers.Add("time-generated-field", _timeStampField);

                using (var response = await httpClient.SendAsync(httpRequest))
                {
                    // By this point the retry handler has already retried; the final failing
                    // status and body are logged, not thrown.
                    if (!response.IsSuccessStatusCode)
                    {
                        whiteEventLog($"{response.StatusCode}: {await response.Content.ReadAsStringAsync()}", System.Diagnostics.EventLogEntryType.Information);
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception, including an invalid base64 key from BuildSignature, is logged
                // here.
                _startWasRegistered = false;
                whiteEventLog(e.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }
        }

        
        /// <summary>
        /// Decodes the base64 secret into the HMAC key, hashes the ASCII bytes of the message and
        /// returns the hash as base64.
        /// </summary>
        string BuildSignature(string message, string secret)
        {
            var encoding = new ASCIIEncoding();
            byte[] keyByte = Convert.FromBase64String(secret);
            byte[] messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
            {
                byte[] hash = hmacsha256.ComputeHash(messageBytes);
                return Convert.ToBase64String(hash);
            }
        }

        /// <summary>
        /// Writes to the event log with event id 11 and swallows every error, so calling it from
        /// PostAsync's catch block cannot throw.
        /// </summary>
        void whiteEventLog(string message, System.Diagnostics.EventLogEntryType eventLogEntryType)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry("PrireNor", message, eventLogEntryType, 11);
            }
            catch { }
        }

        /// <summary>
        /// Only the first call's arguments are used; later calls return the existing instance
        /// unchanged.
        /// </summary>
        public static AzureLogAnalytics GetInstance(string workspaceId, string sharedKey, string logType, string timeStampField="", string apiVersion = "2016-04-01")
        {
            lock (_padlock)
            {
                if (_instance == null)
                {
                    _instance = new AzureLogAnalytics(workspaceId, sharedKey, logType, timeStampField, apiVersion);
                }
            }
            return _instance;
        }
    }
}
