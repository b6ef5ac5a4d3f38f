/*
 * Tests AppendBlobCollectorClient against BlobService, an in-process HTTP server that answers only
 * the blob calls the client makes and keeps each blob's bytes in memory. Client sets the
 * connection and container settings before it creates the client by assembly and type name. The
 * connection string sends all traffic to the local server. The first test follows buffering and
 * the flush into a new blob. The second shows that a client whose connection string cannot be used
 * takes pushes without throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Prirenor.Diagnostics.Collector.Cloud.BlobStorage;
using Xunit;

namespace Prirenor.Diagnostics.Collector.Cloud.Tests
{
    /// <summary>
    /// Append blob: the client against a local stand-in of the blob service, reached through
    /// the BlobEndpoint of its own connection string setting.
    /// </summary>
    public class AppendBlobCollectorClientTests
    {
        /// <summary>
        /// Answers container creation, append blob creation, property reads and block appends,
        /// keeping each blob's bytes.
        /// </summary>
        private sealed class BlobService : IDisposable
        {
            /// <summary>
            /// Keyed by the request path without the query, in the form /acct/{container}/{blob}.
            /// Writes happen under a lock on this dictionary.
            /// </summary>
            public readonly Dictionary<string, MemoryStream> Blobs = new Dictionary<string, MemoryStream>();
            public readonly LocalServer Server;

            public BlobService()
            {
                Server = new LocalServer(Answer);
            }

            /// <summary>
            /// The endpoint adds the account name as the first path segment, which is why blob
            /// paths start with /acct.
            /// </summary>
            public string ConnectionString => "DefaultEndpointsProtocol=http;AccountName=acct;AccountKey=" + Convert.ToBase64String(Encoding.ASCII.GetBytes("local-test-account-key")) + ";BlobEndpoint=" + Server.Address + "acct";

            private void Answer(LocalServer.Request request, HttpListenerResponse response)
            {
                string path = request.PathAndQuery.Split('?')[0];
                string query = request.PathAndQuery.Contains("?") ? request.PathAndQuery.Split('?')[1] : "";
                // Every answer carries ETag, Last-Modified, request id and version headers,
                // whichever branch handles it.
                response.Headers["ETag"] = "\"0x8D" + DateTime.UtcNow.Ticks.ToString("X") + "\"";
                response.Headers["Last-Modified"] = DateTime.UtcNow.ToString("r");
                response.Headers["x-ms-request-id"] = Guid.NewGuid().ToString();
                response.Headers["x-ms-version"] = "2018-03-28";
                // The responder runs on the server's task while the test reads the dictionary,
                // hence the lock.
                lock (Blobs)
                {
                    // Order matters here. An append-block request is also a PUT, so it must be
                    // matched before the plain PUT branch, which would replace the blob with an
                    // empty stream.
                    if (query.Contains("restype=container"))
                        response.StatusCode = 201;
                    else if (query.Contains("comp=appendblock"))
                    {
                        // The append offset is the blob's length before this block is written.
                        response.Headers["x-ms-blob-append-offset"] = Blobs[path].Length.ToString();
                        response.Headers["x-ms-blob-committed-block-count"] = "1";
                        Blobs[path].Write(request.Body, 0, request.Body.Length);
                        response.StatusCode = 201;
                    }
                    else if (request.Method == "PUT")
                    {
                        Blobs[path] = new MemoryStream();
                        response.StatusCode = 201;
                    }
                    else if (request.Method == "HEAD" && Blobs.ContainsKey(path))
                    {
                        response.Headers["x-ms-blob-type"] = "AppendBlob";
                        response.Headers["x-ms-blob-committed-block-count"] = "1";
                        response.ContentLength64 = Blobs[path].Length;
                        response.StatusCode = 200;
                    }
                    else
                        response.StatusCode = 404;
                }
            }

            public void Dispose() => Server.Dispose();
        }

        private static AppendBlobCollectorClient Client(string connection)
        {
            TestEnvironment.Init();
            DiagnosticsSettings.BlobStorageAccountConnection = connection;
            TestEnvironment.Set("TargetBlobContainerName", "prirenor-evt");
            return (AppendBlobCollectorClient)Activator.CreateInstance("Prirenor.Diagnostics.Collector.Cloud", "Prirenor.Diagnostics.Collector.Cloud.BlobStorage.AppendBlobCollectorClient").Unwrap();
        }

        [Fact]
        public void Push_BuffersEvents_AndAppendsThemToANewBlobWhenTheNextWouldPassTenKB()
        {
            using (var service = new BlobService())
            {
                var client = Client(service.ConnectionString);
                byte[] first = Encoding.UTF8.GetBytes(new string('a', 6000));
                byte[] second = Encoding.UTF8.GetBytes(new string('b', 3000));
                byte[] third = Encoding.UTF8.GetBytes(new string('c', 2000));

                client.Push(first);
                client.Push(second);
                Assert.Empty(service.Blobs);

                // The first two pushes buffer 6000+1 and 3000+1 bytes, 9002 in all. The third
                // would add 2001, making 11003 and passing 10 KB, so the buffer is appended first
                // and the third event stays buffered.
                client.Push(third);

                var blob = Assert.Single(service.Blobs);
                Assert.Matches(@"^/acct/prirenor-evt/node1-SCH-SID7-\d{4}-\d\d-\d\d-\d\d-\d\d-\d\d\.log$", blob.Key);
                Assert.Equal(new string('a', 6000) + "\n" + new string('b', 3000) + "\n", Encoding.UTF8.GetString(blob.Value.ToArray()));
                Assert.Contains(service.Server.Snapshot(), r => r.Method == "PUT" && r.PathAndQuery.StartsWith("/acct/prirenor-evt?restype=container"));
            }
        }

        [Fact]
        public void Push_AfterAFailedStart_DropsEvents()
        {
            var client = Client("not a connection string");

            // Past 10 KB a working client would flush to its container; this one has none and must
            // not try.
            client.Push(Encoding.UTF8.GetBytes(new string('a', 11 * 1024)));
            client.Push(Encoding.UTF8.GetBytes("{}"));
        }
    }
}
