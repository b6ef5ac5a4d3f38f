/*
 * Tests CSettingLoadService.LoadRemoteSettings against a LocalServer that answers both as the
 * settings web app and as the Azure Table service, reached through the real storage client.
 * FakeSettings supplies the endpoint and connection-string values each test sets.
 * TestSettingLoadService fixes the virtual path, load-balancer variable and secret key, and
 * FakeEventLog collects error entries. Each test sets a responder, runs one load, then checks the
 * merged settings, the recorded requests and the logged errors. When both sources are configured,
 * the table values win over the web app's on a clashing key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Prirenor.Interfaces.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Configuration.Web.Settings;
using Xunit;

namespace PrireNor.Configuration.Tests
{
    /// <summary>
    /// Remote settings from the "run web app" endpoint and from Azure Table Storage (the real
    /// WindowsAzure.Storage client against a local listener that answers as the table service).
    /// </summary>
    public class RemoteSettingLoadTests : IDisposable
    {
        /// <summary>
        /// Account name and key go into the connection string. The storage client signs requests
        /// with the key, and the local server never checks the signature.
        /// </summary>
        private const string AccountKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
        /// <summary>
        /// Each test instance starts its own listener, which Dispose closes.
        /// </summary>
        private readonly LocalServer _server = new LocalServer();
        private readonly FakeSettings _settings = new FakeSettings();
        private readonly FakeEventLog _eventLog = new FakeEventLog();

        public void Dispose()
        {
            _server.Dispose();
        }

        private ISettingLoadService CreateService()
        {
            return new TestSettingLoadService(_settings, _eventLog);
        }

        private void UseWebApp()
        {
            // The loader joins this base with the path format below. As the first test's expected
            // path shows, the two placeholders take the app segment and the load-balancer value.
            _settings.Values["CloudEndpointSettingsLoaderBase"] = _server.BaseUrl;
            _settings.Values["CloudEndpointSettingsLoader"] = "settings/{0}/{1}";
        }

        private void UseTableStorage()
        {
            // TableEndpoint sends the client to the local server with the account name as the
            // first path segment, so table requests arrive under /devstoreaccount1/.
            _settings.Values["EnvironmentSettingsConnectionString"] =
                "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=" + AccountKey + ";TableEndpoint=" + _server.BaseUrl + "devstoreaccount1";
        }

        private static string TablePage(params string[][] rows)
        {
            // Builds one OData JSON row per pair, with RowKey carrying the setting name and
            // SettingValue its value, all in the partition the service queries.
            var entities = rows.Select(r => "{\"odata.etag\":\"W/\\\"datetime'2020-01-01T00%3A00%3A00Z'\\\"\",\"PartitionKey\":\"prirenor\",\"RowKey\":\"" + r[0] + "\",\"Timestamp\":\"2020-01-01T00:00:00Z\",\"SettingValue\":\"" + r[1] + "\"}");
            return "{\"value\":[" + string.Join(",", entities) + "]}";
        }

        [Fact]
        public void WebAppSettingsAreReadForTheApplicationWithTheSecretKey()
        {
            UseWebApp();
            // The web app answers a JSON array of configKey/configValue pairs.
            _server.Respond(_ => new Reply("[{\"configKey\":\"DSNDB\",\"configValue\":\"Server=db;Database=p\"},{\"configKey\":\"Theme\",\"configValue\":\"dark\"}]"));

            var settings = CreateService().LoadRemoteSettings();

            Assert.Equal("Server=db;Database=p", settings["DSNDB"]);
            Assert.Equal("dark", settings["Theme"]);
            var request = Assert.Single(_server.Requests);
            // The app's first path segment and, with no PrirenorLBCloud variable, "localhost".
            Assert.Equal("/settings/prirenor/localhost", request.Path);
            // The secret key from TestSettingLoadService is sent unchanged as a Basic credential.
            Assert.Equal("Basic s3cret", request.Authorization);
            Assert.Empty(_eventLog.Errors);
        }

        [Fact]
        public void TableStorageSettingsOfTheAppPartitionAreReadPageByPageAndOverrideTheWebApp()
        {
            UseWebApp();
            UseTableStorage();
            _server.Respond(request =>
            {
                if (request.Path.StartsWith("/settings/"))
                    return new Reply("[{\"configKey\":\"Theme\",\"configValue\":\"web\"},{\"configKey\":\"Mode\",\"configValue\":\"web\"}]");
                // First page points at a second one through the continuation headers.
                if (!request.Query.Contains("NextRowKey"))
                    return new Reply(TablePage(new[] { "Theme", "table" }), true);
                // The follow-up gets the last row; both pages must end up in the result.
                return new Reply(TablePage(new[] { "Region", "west" }));
            });

            var settings = CreateService().LoadRemoteSettings();

            Assert.Equal("table", settings["Theme"]);
            // Mode comes only from the web app, so it survives the table load, while Theme,
            // present in both sources, takes the table value.
            Assert.Equal("web", settings["Mode"]);
            Assert.Equal("west", settings["Region"]);
            var tableRequests = _server.Requests.Where(r => r.Path.StartsWith("/devstoreaccount1/EnvironmentSettings")).ToList();
            Assert.Equal(2, tableRequests.Count);
            // Every page request is filtered on the partition named after the app's virtual path
            // segment.
            Assert.All(tableRequests, r => Assert.Contains("PartitionKey eq 'prirenor'", Uri.UnescapeDataString(r.Query)));
            Assert.Empty(_eventLog.Errors);
        }

        [Fact]
        public void AFailingWebAppIsLoggedAndTheTableSettingsStillLoad()
        {
            UseWebApp();
            UseTableStorage();
            // The web app body is not JSON, so its parse fails, yet the table source is still
            // read.
            _server.Respond(request => request.Path.StartsWith("/settings/")
                ? new Reply("not json") 
                : new Reply(TablePage(new[] { "Theme", "table" })));

            var settings = CreateService().LoadRemoteSettings();

            Assert.Equal("table", settings["Theme"]);
            Assert.Contains("Error loading CloudRun settings", Assert.Single(_eventLog.Errors));
        }

        [Fact]
        public void AFailingTableStorageIsLoggedAndStopsTheLoad()
        {
            UseTableStorage();
            // A 404 with the table service's error body makes the storage client throw.
            _server.Respond(_ => new Reply("{\"odata.error\":{\"code\":\"TableNotFound\",\"message\":{\"lang\":\"en-US\",\"value\":\"The table specified does not exist.\"}}}", status: 404));

            var ex = Assert.Throws<Exception>(() => CreateService().LoadRemoteSettings());

            // The table failure is logged, then surfaces as this generic message instead of the
            // client's exception.
            Assert.Equal("Unable to load environment configuration settings, please contact your environment's manager", ex.Message);
            Assert.Contains("Error loading TableStorage settings", Assert.Single(_eventLog.Errors));
        }

        [Fact]
        public void WithNoRemoteSourceConfiguredNothingIsLoaded()
        {
            // No endpoint setting is present, so no request goes out and the result is empty.
            Assert.Empty(CreateService().LoadRemoteSettings());
            Assert.Empty(_server.Requests);
        }

        /// <summary>
        /// The service as the web application runs it, under the virtual path "/prirenor" and with the
        /// cloud secret key set.
        /// </summary>
        private class TestSettingLoadService : CSettingLoadService
        {
            public TestSettingLoadService(ISettingsValueService settings, IEventLogService eventLog)
                : base(settings, eventLog, null, null)
            {
            }

            /// <summary>
            /// "/prirenor" yields the app segment "prirenor", used both in the web app path and as
            /// the table partition.
            /// </summary>
            public override string GetApplicationVirtualPath() => "/prirenor";

            public override string GetPrirenorLBCloudEnvironmentVariable() => null;

            /// <summary>
            /// Supplies the value the loader sends as the Basic credential.
            /// </summary>
            public override string GetPrirenorCloudSecretKeyEnvironmentVariable() => "s3cret";
        }

        private class FakeSettings : ISettingsValueService
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

            public T GetValidValue<T>(string key, T defaultValue = default(T))
            {
                // Stored strings are converted to the requested type; an unknown key returns the
                // caller's default.
                return Values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
            }

            public T GetSettingValue<T>(string key, T defaultValue = default(T)) => GetValidValue(key, defaultValue);
        }

        private class FakeEventLog : IEventLogService
        {
            public readonly List<string> Errors = new List<string>();

            /// <summary>
            /// All three error overloads keep only the entry text. Information and service entries
            /// are dropped.
            /// </summary>
            public void WriteErrorInEventLog(string logEntry) => Errors.Add(logEntry);
            public void WriteErrorInEventLog(string logEntry, System.Diagnostics.EventLogEntryType type) => Errors.Add(logEntry);
            public void WriteErrorInEventLog(string source, string logEntry) => Errors.Add(logEntry);
            public void WriteInformationInEventLog(string source, string logEntry) { }
            public void WriteEntryServiceInEventLog(string source, string logEntry, System.Diagnostics.EventLogEntryType type) { }
        }
    }

    /// <summary>
    /// A canned response: body, status, and whether continuation headers are sent.
    /// </summary>
    internal class Reply
    {
        public Reply(string body, bool hasNextPage = false, int status = 200)
        {
            Body = body;
            HasNextPage = hasNextPage;
            Status = status;
        }

        public string Body { get; }
        public bool HasNextPage { get; }
        public int Status { get; }
    }

    /// <summary>
    /// What the tests keep of each request: path, raw query string and Authorization header.
    /// </summary>
    internal class SeenRequest
    {
        public string Path { get; set; }
        public string Query { get; set; }
        public string Authorization { get; set; }
    }

    /// <summary>
    /// An HTTP listener on a free local port that records each request and answers with the reply
    /// the test gives.
    /// </summary>
    internal class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        /// <summary>
        /// The default answer is an empty JSON array until a test calls Respond.
        /// </summary>
        private Func<SeenRequest, Reply> _respond = _ => new Reply("[]");
        public readonly List<SeenRequest> Requests = new List<SeenRequest>();

        public LocalServer()
        {
            // A TcpListener bound to port 0 gets a free port from the OS. It is stopped so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://localhost:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            // A background thread, so a blocked GetContext cannot keep the test process alive.
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        public string BaseUrl { get; }

        public void Respond(Func<SeenRequest, Reply> respond)
        {
            _respond = respond;
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Blocks until a request arrives. Closing the listener in Dispose makes this
                    // throw, which ends the loop.
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                var seen = new SeenRequest
                {
                    Path = context.Request.Url.AbsolutePath,
                    Query = context.Request.Url.Query,
                    Authorization = context.Request.Headers["Authorization"]
                };
                // Requests are added on this server thread while the test thread reads the list,
                // hence the lock.
                lock (Requests)
                {
                    Requests.Add(seen);
                }

                // The responder runs on the server thread for each request, after the request is
                // recorded.
                var reply = _respond(seen);
                var bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                // Bodies starting with a brace get the table service's OData content type; arrays
                // go out as plain JSON.
                context.Response.ContentType = reply.Body.StartsWith("{") ? "application/json;odata=minimalmetadata;streaming=true;charset=utf-8" : "application/json";
                // Request id and version headers go on every reply, as the table service sends
                // them.
                context.Response.Headers["x-ms-request-id"] = Guid.NewGuid().ToString();
                context.Response.Headers["x-ms-version"] = "2017-07-29";
                if (reply.HasNextPage)
                {
                    // Fixed continuation tokens: the client only has to send them back in its next
                    // query, which the test spots by NextRowKey.
                    context.Response.Headers["x-ms-continuation-NextPartitionKey"] = "1!12!cHJpcmVub3I-";
                    context.Response.Headers["x-ms-continuation-NextRowKey"] = "1!8!UmVnaW9u";
                }
                // The length is set before the body is written, and Close completes the response.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // Closing stops the listener, which unblocks GetContext and ends the serving thread.
            _listener.Close();
        }
    }
}
