/*
 * Checks a step of a bot end to end against a local HTTP server that plays the orchestrator. The
 * constructor builds a fresh injector. It registers the facade and the managers factory under
 * their full type names from the assembly that holds IRpaManager, and fakes every other seam.
 * Three of those fakes read one shared dictionary keyed by id. Each test starts a server with
 * JobIn, which answers sign-in with a token and any other request with a job in the given state.
 * Orchestrator then points the connection at that server. The test calls the facade and checks
 * both the response and the requests the server recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Prirenor.Catalog.Interfaces;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.MD.Services.Common;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.RPA.UiPath;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Commons.CryptographyServices;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.Rpa;
using PrireNor.Interop.Rpa.UiPath.Cache;
using PrireNor.Interop.Utils;
using PrireNor.Web.Interfaces.Rpa;
using PrireNor.Web.Interfaces.Rpa.Code;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// RPA: the RPA facade the program registers picks the vendor's manager by the step's
    /// provider and checks a UiPath job against a local orchestrator (sign-in, then the job's
    /// state). Seams: the catalog (process instance, process, connection), the metadata cache,
    /// the current business environment, the key store that decrypts the connection's password.
    /// </summary>
    [Collection("Interop")]
    public class RpaTests : IDisposable
    {
        /// <summary>
        /// The three ids form a chain: the instance names the process, and the process names the
        /// connection as its ParentId. Each id must be a key in _catalog before a check runs.
        /// </summary>
        private static readonly Guid InstanceId = new Guid("0c8a7d52-4f1e-4b7a-9a55-6a1d2e3f4b01");
        private static readonly Guid ProcessId = new Guid("0c8a7d52-4f1e-4b7a-9a55-6a1d2e3f4b02");
        private static readonly Guid ConnectionId = new Guid("0c8a7d52-4f1e-4b7a-9a55-6a1d2e3f4b03");

        private readonly SimpleInjectorImplementation _injector;
        /// <summary>
        /// Backs GetById and both cache-manager lookups. The Dictionary indexer throws
        /// KeyNotFoundException for a missing id, and the connection entry exists only after
        /// Orchestrator has run.
        /// </summary>
        private readonly Dictionary<Guid, object> _catalog = new Dictionary<Guid, object>();
        /// <summary>
        /// Retries is the total that a step's remaining count is measured against: with 3 in total
        /// and "2" left, the response reports attempt 2.
        /// </summary>
        private readonly RpaUiPathProcessInstance _instance = new RpaUiPathProcessInstance { Id = InstanceId, RpaUiPathProcess = ProcessId, Retries = 3, DisplayName = "Invoices" };

        public RpaTests()
        {
            Env.Settings();
            _injector = Env.Injector();
            // Looks the concrete facade and factory up by full name in the interop assembly, and
            // maps them to the interfaces the tests resolve through the service locator.
            var interop = typeof(IRpaManager).Assembly;
            _injector.RegisterType(typeof(IRpaFacade), interop.GetType("PrireNor.Interop.Rpa.RpaFacade"));
            _injector.RegisterType(typeof(IRpaManagersFactory), interop.GetType("PrireNor.Interop.Rpa.Factory.RpaManagersFactory"));

            _catalog[InstanceId] = _instance;
            _catalog[ProcessId] = new RpaUiPathProcess { Id = ProcessId, ParentId = ConnectionId };
            // a[0] is the Guid passed to GetById; the fake returns whichever catalog object is
            // stored under it.
            var catalog = new Fake<IMetadataManager>().On("GetById", a => _catalog[(Guid)a[0]]).Object;
            _injector.RegisterInstance<IMetadataManager>(catalog);
            _injector.RegisterInstance<IUiPathCacheManager>(new Fake<IUiPathCacheManager>()
                .On("GetUiPathProcessInstance", a => _catalog[(Guid)a[0]])
                .On("GetUiPathProcess", a => _catalog[(Guid)a[0]]).Object);
            // GetData always misses, and Get invokes the loader delegate passed as its third
            // argument. Every cached lookup therefore runs its loader again on each call.
            _injector.RegisterInstance<ICacheManager>(new Fake<ICacheManager>()
                .On("GetData", a => null)
                .On("Get", a => ((Delegate)a[2]).DynamicInvoke()).Object);
            // A development environment makes the manager read the Development block of the
            // connection, which is the only block Orchestrator fills in.
            _injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Development", EnvironmentType.DEVELOPMENT, true)).Object);
            // Decryption only strips the "enc:" prefix, so the sign-in body must carry the stored
            // password without it.
            _injector.RegisterInstance<IEncryptionService>(new Fake<IEncryptionService>().On("DecryptData", a => ((string)a[0]).Replace("enc:", string.Empty)).Object);
            // No web proxy is returned for any request.
            _injector.RegisterInstance<IProxyUtil>(new Fake<IProxyUtil>().On("GetWebProxy", a => null).Object);
            _injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().On("WriteErrorInEventLog", a => null).Object);
            // These fakes have no behaviour set; they are registered only so the container can
            // build the facade's dependencies.
            _injector.RegisterInstance<IRpaDataManager>(new Fake<IRpaDataManager>().Object);
            _injector.RegisterInstance<ICatalogQLClientServices>(new Fake<ICatalogQLClientServices>().Object);
            _injector.RegisterInstance<IPasswordCryptographyService>(new Fake<IPasswordCryptographyService>().Object);
            _injector.RegisterInstance<IMappingServices>(new Fake<IMappingServices>().Object);
        }

        /// <summary>
        /// Env.Release receives the injector that the constructor created.
        /// </summary>
        public void Dispose() => Env.Release(_injector);

        private void Orchestrator(LocalServer orchestrator)
        {
            // The trailing slash is trimmed from the server URL because the asserted paths begin
            // with "/api" and "/odata". Keeping the slash would produce a double slash.
            _catalog[ConnectionId] = new RpaConnection
            {
                Id = ConnectionId,
                Development = new InternalRpaConnection
                {
                    ConnectionType = ConnectionType.OnPremise,
                    Server = orchestrator.Url.TrimEnd('/'),
                    TenancyName = "Default",
                    UserNameOrEmailAddress = "robot",
                    Password = "enc:pa55"
                }
            };
        }

        /// <summary>
        /// Builds the step as the facade reads it. The provider selects the manager, idInstance
        /// finds the instance in _catalog, and jobId 42 becomes the key in the job URL. Only the
        /// retries count varies between tests.
        /// </summary>
        private static Dictionary<string, string> Step(string retries) => new Dictionary<string, string>
        {
            { "rpaProvider", "UiPath" }, { "idInstance", InstanceId.ToString() }, { "retries", retries }, { "queueItemId", "" }, { "jobId", "42" }
        };

        /// <summary>
        /// Answers any path ending in "/Authenticate" with token tok-1 and success true. Every
        /// other request gets a job with Id 42 in the given State, with the given Info.
        /// </summary>
        private static LocalServer JobIn(string state, string info = null) => new LocalServer(r => r.Path.EndsWith("/Authenticate")
            ? LocalServer.Answer(200, "{\"result\":\"tok-1\",\"targetUrl\":null,\"success\":true,\"error\":null,\"unAuthorizedRequest\":false,\"__abp\":true}")
            : LocalServer.Answer(200, new JObject
            {
                ["Key"] = "k", ["StartTime"] = null, ["EndTime"] = null, ["State"] = state, ["Source"] = "Manual", ["SourceType"] = "Manual",
                ["BatchExecutionKey"] = "b", ["Info"] = info, ["CreationTime"] = "2026-12-13T10:00:00Z", ["StartingScheduleId"] = null,
                ["ReleaseName"] = "Invoices", ["Type"] = "Unattended", ["Id"] = "42"
            }.ToString()));

        // A bot's step is checked: the UiPath manager signs in to the orchestrator with the
        // connection of the current environment (password decrypted) and reads the job; a running
        // job is pending, with the attempt number as its message (Retries 3, 2 left: attempt 2).
        [Fact]
        public void CheckUiPathJob_SignsInAndReadsTheJob()
        {
            using (var orchestrator = JobIn("Running"))
            {
                Orchestrator(orchestrator);

                // Only the step dictionary is supplied; the other two arguments are null.
                var response = ServiceLocatorInstance.Instance.GetInstance<IRpaFacade>().CheckAndMappingResultsRpaBot(Step("2"), null, null);

                Assert.Equal("Pending", response.Status);
                Assert.Equal("UiPath Job - Retry number 2", response.RpaMessage);
                // Request 0 is the sign-in and request 1 is the job read, in the order the server
                // received them.
                var signIn = JObject.Parse(orchestrator.Requests[0].Body);
                Assert.Equal("POST /api/Account/Authenticate", orchestrator.Requests[0].Method + " " + orchestrator.Requests[0].Path);
                Assert.Equal("robot", (string)signIn["usernameOrEmailAddress"]);
                Assert.Equal("pa55", (string)signIn["password"]);
                Assert.Equal("GET /odata/Jobs(42)", orchestrator.Requests[1].Method + " " + orchestrator.Requests[1].Path);
                // The job read must carry the token from the sign-in answer as a bearer
                // credential.
                Assert.Equal("Bearer tok-1", orchestrator.Requests[1].Authorization);
            }
        }

        // A faulted job is an error carrying the orchestrator's info (no error mapping allowed);
        // with no retries left the orchestrator is not asked again.
        [Fact]
        public void FaultedJobOrNoRetriesLeft_IsAnError()
        {
            using (var orchestrator = JobIn("Faulted", "Robot not available"))
            {
                Orchestrator(orchestrator);
                var facade = ServiceLocatorInstance.Instance.GetInstance<IRpaFacade>();

                // With 2 retries left the job is read, and Faulted maps to Error. The message
                // carries the server's Info text behind an "Info: " prefix.
                var faulted = facade.CheckAndMappingResultsRpaBot(Step("2"), null, null);
                Assert.Equal("Error", faulted.Status);
                Assert.Equal("Info: Robot not available", faulted.RpaMessage);

                // The count is taken before the exhausted call, so an unchanged count proves that
                // no request was sent when "0" retries are left.
                var requests = orchestrator.Requests.Count;
                var exhausted = facade.CheckAndMappingResultsRpaBot(Step("0"), null, null);
                Assert.Equal("Error", exhausted.Status);
                Assert.Equal("RPA Warning: The number of retries has ended", exhausted.RpaMessage);
                Assert.Equal(requests, orchestrator.Requests.Count);
            }
        }
    }
}
