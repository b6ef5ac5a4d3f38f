/*
 * Tests the OMS client pieces without the network: LogOperation's batching and signing,
 * AzureLogAnalytics's handling of a bad key, OMSCollectorClient's queueing, and the retry handler.
 * Prepare swaps the process-wide singletons by reflection. Each test then starts with a new
 * AzureLogAnalytics and a shared HttpClient whose chain is the retry handler over a
 * RecordingHandler. Only the retry test uses LocalServer, with a real HttpClientHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Diagnostics.Collector.Cloud.OMS;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Cloud.Tests
{
    /// <summary>
    /// OMS: the client builds https://{workspace}.ods.opinsights.azure.com itself, so the
    /// request is taken just before the wire: the shared HttpClient gets the program's retry
    /// handler over a handler that records the request instead of sending it.
    /// </summary>
    public class OMSCollectorClientTests
    {
        /// <summary>
        /// A Base64 shared key; the signature check decodes it the same way to key its HMAC.
        /// </summary>
        private const string Key = "c2VjcmV0LXNoYXJlZC1rZXktZm9yLXRlc3Rz";

        private sealed class RecordingHandler : HttpClientHandler
        {
            /// <summary>
            /// Each request is stored with its body bytes. The list is locked because sends may run
            /// concurrently.
            /// </summary>
            public readonly List<(HttpRequestMessage Request, byte[] Body)> Sent = new List<(HttpRequestMessage, byte[])>();

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                byte[] body = await request.Content.ReadAsByteArrayAsync();
                lock (Sent)
                    Sent.Add((request, body));
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("") };
            }
        }

        /// <summary>
        /// Gives the process a fresh AzureLogAnalytics (a per-process singleton) and a shared
        /// HttpClient that ends in the recording handler.
        /// </summary>
        private static RecordingHandler Prepare()
        {
            TestEnvironment.Init();
            // Clears the static instance so the next GetInstance builds one for this test instead
            // of reusing another test's.
            typeof(AzureLogAnalytics).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var handler = new RecordingHandler();
            // The object is created without running its constructor. The Client auto-property's
            // backing field is then set, and the object is installed as the static instance, so
            // code asking for the shared HttpClient gets this chain.
            var creator = FormatterServices.GetUninitializedObject(typeof(HttpClientCreator));
            typeof(HttpClientCreator).GetField("<Client>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(creator, new HttpClient(new HttpRetryMessageHandler(handler)));
            typeof(HttpClientCreator).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, creator);
            return handler;
        }

        [Fact]
        public async Task SendBatchRequest_PostsEachBatchOfAHundred_SignedWithTheSharedKey()
        {
            var handler = Prepare();
            var queue = new QueueService();
            for (int i = 0; i < 150; i++)
                queue.Queue(JObject.FromObject(new { id = i, message = "créé" }));

            await new LogOperation("ws1", Key, "PrirenorDiagnostics").SendBatchRequest(queue);

            Assert.False(queue.Any());
            Assert.Equal(2, handler.Sent.Count);
            // 150 events give a batch of 100, then one of 50. The second batch starts at id 100,
            // so queue order is kept.
            Assert.Equal(new[] { 100, 50 }, handler.Sent.Select(s => JArray.Parse(Encoding.UTF8.GetString(s.Body)).Count));
            Assert.Equal(100, (int)JArray.Parse(Encoding.UTF8.GetString(handler.Sent[1].Body))[0]["id"]);

            var (request, body) = handler.Sent[0];
            Assert.Equal(HttpMethod.Post, request.Method);
            Assert.Equal("https://ws1.ods.opinsights.azure.com/api/logs?api-version=2016-04-01", request.RequestUri.ToString());
            Assert.Equal("application/json", request.Content.Headers.ContentType.MediaType);
            Assert.Equal("PrirenorDiagnostics", request.Headers.GetValues("Log-Type").Single());
            string date = request.Headers.GetValues("x-ms-date").Single();
            Assert.True(DateTime.TryParse(date, out _));

            // The signed length is the UTF-8 byte length of the body, not its character count.
            string expected;
            using (var hmac = new HMACSHA256(Convert.FromBase64String(Key)))
                expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes($"POST\n{body.Length}\napplication/json\nx-ms-date:{date}\n/api/logs")));
            Assert.Equal("SharedKey ws1:" + expected, request.Headers.GetValues("Authorization").Single());
        }

        [Fact]
        public async Task PostAsync_WithASharedKeyThatIsNotBase64_SendsNothingAndDoesNotThrow()
        {
            var handler = Prepare();

            // The key cannot be Base64-decoded. The expected result is that no request goes out
            // and the await completes normally.
            await AzureLogAnalytics.GetInstance("ws1", "not a base64 key!", "PrirenorDiagnostics").PostAsync("[{\"id\":1}]");

            Assert.Empty(handler.Sent);
        }

        [Fact]
        public void Push_QueuesAJsonEvent_AndThrowsOnAnythingElse()
        {
            Prepare();
            DiagnosticsSettings.OMSWorkspaceId = "ws1";
            DiagnosticsSettings.OMSSharedKey = Key;
            DiagnosticsSettings.OMSLogName = "PrirenorDiagnostics";
            // Loaded by name, as OMSStorage does; this also starts its 30-second scheduler.
            var client = (ICloudCollectorClient)Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.OMS.OMSCollectorClient").Unwrap();
            // Reads the client's private queue so the test can see what Push stored.
            var queue = (QueueService)typeof(OMSCollectorClient).GetField("_queueService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);

            client.Push(Encoding.UTF8.GetBytes("{\"level\":\"Error\",\"message\":\"x\"}"));
            // ThrowsAny also accepts types derived from JsonException.
            Assert.ThrowsAny<JsonException>(() => client.Push(Encoding.UTF8.GetBytes("level=Error")));

            // Only the valid event reached the queue; the rejected one left nothing.
            var queued = queue.Dequeue().ToList();
            Assert.Single(queued);
            Assert.Equal("Error", (string)queued[0]["level"]);
        }

        [Fact]
        public async Task RetryHandler_SendsTheSameRequestAgain_AfterANonSuccessStatus()
        {
            int calls = 0;
            // The first request gets 503 and every later one gets 200. Interlocked is used because
            // the responder runs on the server's task.
            using (var server = new LocalServer((request, response) => response.StatusCode = Interlocked.Increment(ref calls) == 1 ? 503 : 200))
            using (var client = new HttpClient(new HttpRetryMessageHandler(new HttpClientHandler())))
            {
                var response = await client.PostAsync(server.Address + "api/logs", new StringContent("[{\"id\":1}]", Encoding.UTF8, "application/json"));

                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var requests = server.Snapshot();
                Assert.Equal(2, requests.Count);
                // Both requests carry the full body, so the retried request still has the whole
                // content.
                Assert.All(requests, r => Assert.Equal("[{\"id\":1}]", Encoding.UTF8.GetString(r.Body)));
            }
        }
    }
}
