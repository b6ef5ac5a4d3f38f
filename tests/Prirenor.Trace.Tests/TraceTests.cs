/*
 * Tests the trace and audit-log layers against one temporary working folder. TraceHome, a class
 * fixture, creates the folder and afterwards restores the process-wide trace context and settings.
 * Each TraceTests instance reapplies the base settings through Configure (working path, local mode
 * and an Oracle DSN). The file-trace tests set a trace's level by editing the TraceVO and saving
 * it with ModifyTrace, write through TraceManager.GetTrace, and read today's log while it is still
 * open. Other tests capture what the cloud listener hands to a registered ICloudLogService, follow
 * an audit event down to the data provider, and inspect the signed request the Log Analytics store
 * posts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using HttpStatusCode = System.Net.HttpStatusCode;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Prirenor.DA;
using Prirenor.DA.Exceptions;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using Prirenor.Trace.Audit.Logs.Services;
using Prirenor.Trace.Audit.Logs.Services.DA;
using Prirenor.Trace.Audit.Logs.Services.OMS;
using Prirenor.Trace.Audit.Logs.Services.OMS.Util;
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudTrace;
using Xunit;

namespace Prirenor.Trace.Tests
{
    /// <summary>
    /// One temporary home for the whole run: the path manager and the trace manager are process-wide.
    /// </summary>
    public class TraceHome : IDisposable
    {
        /// <summary>
        /// Shared by every test in the class through the fixture.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "PrirenorTraceTests_" + Guid.NewGuid().ToString("N"));

        public TraceHome()
        {
            Directory.CreateDirectory(Dir);
            // With this source, the Hashtables given to CSettingsFactory.Initialize take effect.
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
        }

        public void Dispose()
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
            // An IOException is swallowed so that a file still in use cannot fail the teardown.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// File-system traces through TraceManager (levels kept in Settings/TraceSettings.xml), the
    /// cloud trace listener, and the audit log up to the database provider and Log Analytics.
    /// </summary>
    public class TraceTests : IClassFixture<TraceHome>
    {
        private readonly TraceHome _home;

        public TraceTests(TraceHome home)
        {
            _home = home;
            // Settings are reapplied for every test because some tests replace them.
            Configure();
        }

        private void Configure(string omsConnectionString = null)
        {
            var settings = new Hashtable
            {
                { "WorkingPath", _home.Dir }, { "IsLocally", "true" },
                { "PROVIDERTYPE", "Oracle" }, { "DSNDB", "Data Source=orcl;User ID=app;Password=pw" }
            };
            if (omsConnectionString != null) settings["AuditLog_OMS_ConnectionString"] = omsConnectionString;
            CSettingsFactory.Initialize(settings);
            CConfiguration.Reset();
        }

        /// <summary>
        /// The enum name with underscores becomes the dotted trace name; for example,
        /// Workflow_Assignment becomes "Workflow.Assignment". The changed VO is then saved back
        /// through ModifyTrace.
        /// </summary>
        private static void SetLevel(PrireNorTraces trace, TraceLevel level)
        {
            TraceVO vo = TraceManager.GetTraceVO();
            vo.Settings.Find(trace.ToString().Replace('_', '.')).Level = level;
            TraceManager.ModifyTrace(vo.Id, vo);
        }

        // The web and scheduler contexts keep their trace settings in the database (BATrace); when
        // it cannot be reached, the store says which trace operation failed (TraceRsc).
        [Fact]
        public void CreatingTheWebTraceWithoutItsDatabaseSaysWhatFailed()
        {
            // SQL Server at localhost on port 1 with a two-second timeout, so the connection fails
            // quickly.
            CSettingsFactory.Initialize(new Hashtable { { "WorkingPath", _home.Dir }, { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=localhost,1;Initial Catalog=BPM;Connect Timeout=2" } });
            CConfiguration.Reset();
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Web, true);
            try
            {
                var ex = Assert.ThrowsAny<Exception>(() => TraceManager.CreateDefaultTrace());

                Assert.StartsWith("Could not create trace with id = {0}", ex.Message);
            }
            finally
            {
                // The finally block restores the Unknown context and the base settings, so the
                // following tests are unaffected.
                TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
                Configure();
            }
        }

        private static string ReadLog(string path)
        {
            // FileShare.ReadWrite lets the file be read while the trace listener still holds it
            // open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The log name is built from the Unknown context and today's local date in yyyyMMdd form.
        /// </summary>
        private string TodayLog => Path.Combine(_home.Dir, "Trace", $"BATrace_Unknown_{DateTime.Now:yyyyMMdd}.log");

        // On-premises trace. The level set in the trace settings file enables the tracer, and
        // the line lands in today's trace file under the home folder with the header first.
        [Fact]
        public void GetTrace_WritesEnabledMessagesToTodaysTraceFile()
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
            SetLevel(PrireNorTraces.Workflow_Assignment, TraceLevel.Info);
            string message = "assigned " + Guid.NewGuid();

            Tracer tracer = TraceManager.GetTrace(PrireNorTraces.Workflow_Assignment);
            tracer.TraceInformation(message);

            // Setting the level creates the trace settings file under the home's Settings folder.
            Assert.True(File.Exists(Path.Combine(_home.Dir, "Settings", "TraceSettings.xml")));
            string log = ReadLog(TodayLog);
            Assert.StartsWith("#Software: Prirenor", log);
            // Single requires the message to appear on exactly one line of the log.
            string line = log.Split('\n').Single(l => l.Contains(message));
            // The line holds the level followed by the trace name's parts, each padded with
            // dashes.
            Assert.Contains("INFO WORKFLOW------------ ASSIGNMENT----------", line);
        }

        // Rule: the switch level filters by severity; Off disables the tracer altogether.
        [Theory]
        [InlineData(TraceLevel.Off, false, false, false)]
        [InlineData(TraceLevel.Warning, false, true, true)]
        [InlineData(TraceLevel.Verbose, true, true, true)]
        public void SwitchLevel_FiltersMessagesBySeverity(TraceLevel level, bool info, bool warning, bool error)
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
            SetLevel(PrireNorTraces.Rules_Custom, level);
            string id = Guid.NewGuid().ToString();

            Tracer tracer = TraceManager.GetTrace(PrireNorTraces.Rules_Custom);
            tracer.TraceInformation("i " + id);
            tracer.TraceWarning("w " + id);
            tracer.TraceError("e " + id);

            // Off turns the tracer off entirely; every other level leaves it listening.
            Assert.Equal(level != TraceLevel.Off, tracer.IsListening);
            // With Off nothing may have been written yet, so a missing file counts as an empty
            // log.
            string log = File.Exists(TodayLog) ? ReadLog(TodayLog) : string.Empty;
            Assert.Equal(info, log.Contains("i " + id));
            Assert.Equal(warning, log.Contains("w " + id));
            Assert.Equal(error, log.Contains("e " + id));
        }

        // Rule: Assert writes its warning only when the condition is false.
        [Fact]
        public void Assert_WritesOnlyWhenTheConditionIsFalse()
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
            SetLevel(PrireNorTraces.Rules_Custom, TraceLevel.Warning);
            string id = Guid.NewGuid().ToString();

            Tracer tracer = TraceManager.GetTrace(PrireNorTraces.Rules_Custom);
            tracer.Assert(true, "holds " + id);
            tracer.Assert(false, "fails " + id);

            string log = ReadLog(TodayLog);
            Assert.DoesNotContain("holds " + id, log);
            Assert.Contains("fails " + id, log);
        }

        // Rule: a listener opened on an earlier day is replaced on the next write by today's file.
        [Fact]
        public void ListenerFromAnEarlierDay_RollsOverToTodaysFile()
        {
            TraceManager.ChangeApplicationContext(ePrireNorApplication.Unknown, true);
            SetLevel(PrireNorTraces.Workflow_Interfaces, TraceLevel.Info);
            Tracer tracer = TraceManager.GetTrace(PrireNorTraces.Workflow_Interfaces);
            string message = "rolled " + Guid.NewGuid();

            // A listener pointing at an older day's file. The next write must notice the date and
            // switch to today's file.
            tracer.Manager.ConfiguredListener = new OnPremisesTraceListener(Path.Combine(_home.Dir, "BATrace_Unknown_20000101.log"));
            tracer.TraceInformation(message);

            var current = Assert.IsType<OnPremisesTraceListener>(tracer.Manager.ConfiguredListener);
            Assert.Equal(TodayLog, current.FileName);
            Assert.Contains(message, ReadLog(TodayLog));
        }

        // Rule: an unknown trace name is refused.
        [Fact]
        public void GetTrace_UnregisteredName_Throws()
        {
            // A string name that is not registered raises an ArgumentException.
            Assert.Throws<ArgumentException>(() => TraceManager.GetTrace("Workflow.NoSuchTrace"));
        }

        /// <summary>
        /// Keeps the files and details in the order they arrive; event entries are ignored.
        /// </summary>
        private class RecordingCloudLog : ICloudLogService
        {
            public readonly List<TraceFile> Files = new List<TraceFile>();
            public readonly List<TraceDetail> Details = new List<TraceDetail>();
            public void AddEventEntry(UtilCommon.Logger.CloudLog.Models.EventEntry entry) { }
            public void AddTraceFile(TraceFile traceFile) => Files.Add(traceFile);
            public void AddTraceDetail(TraceDetail detail) => Details.Add(detail);
        }

        // Cloud trace. Lines go to the cloud log service under the lower-cased file name; the
        // file is registered first, and long messages are cut into 10000-character pieces.
        [Fact]
        public void CloudTraceListener_SendsFileAndSplitDetailsToTheCloudLog()
        {
            var cloudLog = new RecordingCloudLog();
            using (var injector = new SimpleInjectorImplementation())
            {
                injector.RegisterInstance<ICloudLogService>(cloudLog);
                // The cloud listener finds its service through the static locator, which is
                // cleared again in finally.
                ServiceLocatorInstance.Instance.Injector = injector;
                try
                {
                    new CloudTraceListener("engine").WriteLine("short line");
                    // 25000 characters are cut into pieces of 10000, 10000 and 5000, all under the
                    // lower-cased name engine_jobs.
                    CloudTraceListener.AddTraceEntry("Engine_Jobs", new string('x', 25000));
                }
                finally
                {
                    ServiceLocatorInstance.Instance.Injector = null;
                }
            }

            // Each file is registered once, before its details, under its lower-cased name.
            Assert.Equal(new[] { "engine", "engine_jobs" }, cloudLog.Files.Select(f => f.Name));
            Assert.Equal("Execution", cloudLog.Files[1].Category);
            Assert.Equal("short line", cloudLog.Details[0].MessageLog);
            Assert.Equal(new[] { 10000, 10000, 5000 }, cloudLog.Details.Skip(1).Select(d => d.MessageLog.Length));
            Assert.All(cloudLog.Details.Skip(1), d => Assert.Equal("engine_jobs", d.FileName));
        }

        /// <summary>
        /// Reads the logger's private _loggers list by reflection, so the test depends on that
        /// field's name and type.
        /// </summary>
        private static List<IAuditLoggerService> ServicesOf(IAuditLogger logger) =>
            (List<IAuditLoggerService>)logger.GetType().GetField("_loggers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(logger);

        // Audit log. On premises (no cloud settings) the module registers a logger holding the
        // database service only; an enabled event goes through it to the data provider, which here
        // cannot connect. The logger itself never lets a failure reach the caller.
        [Fact]
        public void AuditLogModule_OnPremises_LogsThroughTheDatabaseServiceUpToTheProvider()
        {
            // The authorization validation trace must be enabled, or the event is not logged at
            // all.
            SetLevel(PrireNorTraces.System_AccessAuthorizationValidation, TraceLevel.Info);
            var denied = new AuthorizationEvent(Authorization.AuthorizationNotAllowed, "GET /admin", "ann", "corp");

            using (var injector = new SimpleInjectorImplementation())
            {
                new AuditLogModule(AuditLogModule.ClientType.Engine).Configure(injector);
                IAuditLogger logger = injector.Resolve<IAuditLogger>();

                // On premises the list holds exactly one service, the database one.
                var service = Assert.IsType<DataBaseLoggerService>(Assert.Single(ServicesOf(logger)));
                // The logger does not throw, although the same call made directly on its service
                // fails just below.
                logger.Log(denied);
                var ex = Assert.Throws<ProviderException>(() => service.Log(denied));
                Assert.IsType<NotSupportedException>(ex.InnerException);
            }
        }

        // Rule: the database store saves an event only when its trace has the event's level enabled.
        [Theory]
        [InlineData(TraceLevel.Off, Authorization.AuthorizationNotAllowed, false)]
        [InlineData(TraceLevel.Warning, Authorization.AuthorizationAllowed, false)]
        [InlineData(TraceLevel.Warning, Authorization.AuthorizationNotAllowed, true)]
        public void DatabaseAudit_SavesOnlyEventsWhoseTraceLevelIsEnabled(TraceLevel level, Authorization subType, bool saved)
        {
            // Row by row: Off saves nothing; Warning skips the allowed event; Warning saves the
            // denied event. A save reaches the provider and fails with a ProviderException here,
            // so that exception marks a save, and no exception at all marks a skip.
            SetLevel(PrireNorTraces.System_AccessAuthorizationValidation, level);
            var service = new DataBaseLoggerService(new DataBase("Engine - test"));

            var error = Record.Exception(() => service.Log(new AuthorizationEvent(subType, "GET /admin", "ann")));

            Assert.Equal(saved, error is ProviderException);
            Assert.True(saved || error == null);
        }

        private class CapturingHandler : HttpMessageHandler
        {
            /// <summary>
            /// The post may happen away from the test thread. The first request and its body are
            /// handed over through this task, and later requests are ignored.
            /// </summary>
            public readonly TaskCompletionSource<Tuple<HttpRequestMessage, string>> Sent = new TaskCompletionSource<Tuple<HttpRequestMessage, string>>();
            protected override async Task<HttpResponseMessage> SendAsync(System.Net.Http.HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                Sent.TrySetResult(Tuple.Create(request, await request.Content.ReadAsStringAsync()));
                return new HttpResponseMessage(HttpStatusCode.OK);
            }
        }

        // Rule: with a complete Log Analytics connection string the event is posted to the
        // workspace's data collector under the configured suffix, signed with the shared key; a
        // connection string missing a key disables the store.
        [Fact]
        public void OmsAudit_PostsSignedRecordToTheWorkspaceEndpoint()
        {
            // SharedKey must be base64, because it is decoded into the HMAC key.
            string key = Convert.ToBase64String(Encoding.ASCII.GetBytes("shared-secret"));
            Configure("WorkspaceId=ws1; SharedKey=" + key + "; ClientId=acme; EndpointSuffix=logs.example.test");
            var handler = new CapturingHandler();
            HttpClient original = AzureLogAnalytics.Client;
            // The static HTTP client is replaced by one that captures the request, and restored in
            // finally.
            AzureLogAnalytics.Client = new HttpClient(handler);
            try
            {
                var oms = new OMS("Engine - test");
                Assert.True(oms.IsValid);
                new OMSLoggerService(oms).Log(new AuthorizationEvent(Authorization.AuthorizationAllowed, "GET /", "ann"));
                // Waits up to ten seconds, because the log call may send asynchronously.
                Assert.True(handler.Sent.Task.Wait(10000));
            }
            finally
            {
                AzureLogAnalytics.Client = original;
                Configure();
            }

            HttpRequestMessage request = handler.Sent.Task.Result.Item1;
            string body = handler.Sent.Task.Result.Item2;
            Assert.Equal("https://ws1.ods.logs.example.test/api/logs?api-version=2016-04-01", request.RequestUri.ToString());
            Assert.Equal("BAAuditLog", request.Headers.GetValues("Log-Type").Single());
            string date = request.Headers.GetValues("x-ms-date").Single();
            // The string to sign for the Log Analytics Data Collector API is the method, the
            // body's UTF-8 byte count, the content type, the x-ms-date header and the resource
            // path. It is hashed with HMAC-SHA256 under the decoded key and sent as "SharedKey
            // {workspace}:{signature}".
            string signed = $"POST\n{Encoding.UTF8.GetByteCount(body)}\napplication/json\nx-ms-date:{date}\n/api/logs";
            using (var hmac = new HMACSHA256(Convert.FromBase64String(key)))
                Assert.Equal("SharedKey ws1:" + Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signed))),
                    request.Headers.GetValues("Authorization").Single());
            // ClientId from the connection string is sent in the record as Client.
            Assert.Contains("\"Client\":\"acme\"", body);
            Assert.Contains("\"EventType\":\"Authorization\"", body);

            // Without EndpointSuffix the store is not valid.
            Configure("WorkspaceId=ws1; SharedKey=" + key + "; ClientId=acme");
            Assert.False(new OMS("Engine - test").IsValid);
            Configure();
        }
    }
}
