using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interop.SapCloud;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.InterfaceConnectors.SapCloud;
using PrireNor.Interop.InterfaceConnectors.SapCloud.Cache;
using PrireNor.Interop.Utils;
using PrireNor.Interop.Utils.Helper;
using PrireNor.PAL;
using Xunit;
using HttpMethod = Prirenor.Metadata.Interop.SapCloud.HttpMethod;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// SAP Cloud Platform actions: the SAP CP manager the program registers reads the
    /// action's inputs through its mapping, asks the connector web app (setting
    /// UrlWebAppConnector, here a local endpoint) whether it is up, posts the action for the
    /// current environment's destination and maps the answer back into the case. Seams: the
    /// SAP CP metadata cache, the data (mapping) manager, the case scope, the current business
    /// environment.
    /// </summary>
    [Collection("Interop")]
    public class SapCloudTests : IDisposable
    {
        private static readonly Guid InstanceId = new Guid("1d2c3b4a-5e6f-4a7b-8c9d-0e1f2a3b4c01");
        private static readonly Guid ActionId = new Guid("1d2c3b4a-5e6f-4a7b-8c9d-0e1f2a3b4c02");
        private static readonly Guid ConfigurationId = new Guid("1d2c3b4a-5e6f-4a7b-8c9d-0e1f2a3b4c03");
        private static readonly Guid InputMapping = new Guid("1d2c3b4a-5e6f-4a7b-8c9d-0e1f2a3b4c04");
        private static readonly Guid OutputMapping = new Guid("1d2c3b4a-5e6f-4a7b-8c9d-0e1f2a3b4c05");

        /// <summary>The connector web app; the manager reads its address once per process.</summary>
        private static readonly LocalServer WebApp = new LocalServer(r => r.Path.EndsWith("/tools/isServiceUp")
            ? LocalServer.Answer(200, "{\"success\":true,\"response\":{\"outputs\":{\"output\":{\"isServiceUp\":true}}}}")
            : LocalServer.Answer(200, "{\"d\":{\"results\":[{\"BusinessPartner\":\"17\",\"Name\":\"ACME\"}]}}"));

        private readonly SimpleInjectorImplementation _injector;
        private readonly List<string> _mappedOut = new List<string>();

        public SapCloudTests()
        {
            Env.Settings("UrlWebAppConnector", WebApp.Url + "connector/");
            _injector = Env.Injector("PrireNor.Interop.Utils");
            _injector.RegisterType(typeof(ISapCloudManager), typeof(ISapCloudManager).Assembly.GetType("PrireNor.Interop.InterfaceConnectors.SapCloud.SapCloudManager"));
            _injector.RegisterInstance<ISapCloudCacheManager>(new Fake<ISapCloudCacheManager>()
                .On("GetSapCloudInstance", a => new SapActionInstance { Id = InstanceId, DisplayName = "Partners", SapCloudAction = ActionId, InputMapping = InputMapping, OutputMapping = OutputMapping })
                .On("GetSapCloudAction", a => new SapCloudAction { Id = ActionId, ParentId = ConfigurationId, Name = "A_BusinessPartner", Endpoint = "https://s4.example.com/sap/opu/odata/sap/API_BUSINESS_PARTNER/", HTTPMethod = HttpMethod.GET, JsonKeys = "{}" })
                .On("GetSapCloudConfiguration", a => new SapCloudConfiguration
                {
                    Id = ConfigurationId,
                    DispatcherUri = "https://dispatcher.example.com",
                    Environments = new Dictionary<EnvironmentType, SapCloudConf>
                    {
                        { EnvironmentType.DEVELOPMENT, new SapCloudConf { Destination = "S4_DEV" } },
                        { EnvironmentType.PRODUCTION, new SapCloudConf { Destination = "S4_PRD" } }
                    }
                }).Object);
            _injector.RegisterInstance<ISapCloudDataManager>(new Fake<ISapCloudDataManager>()
                .On("GetJsonDataFromPrirenor", a => "{\"root\":{\"inputs\":{\"input\":{\"BusinessPartner\":\"17\"}}}}")
                .On("SetJsonDataToPrirenor", a => { _mappedOut.Add((string)a[4]); return null; }).Object);
            _injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Development", PrireNor.Defs.EnvironmentType.DEVELOPMENT, true)).Object);
            _injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().On("WriteErrorInEventLog", a => null).Object);
        }

        public void Dispose() => Env.Release(_injector);

        // A workflow step runs a SAP CP action (a GET of business partners) in the
        // development environment: the post names that environment's destination, the OData path
        // and the input, and the answer is mapped back into the case under the action's name.
        [Fact]
        public void ExecuteSapCloudAction_PostsToTheConnectorWebAppAndMapsTheAnswer()
        {
            var applied = new List<object>();
            var entity = new Fake<IBaseEntity>().On("getHistoryLog", a => null).On("applyChanges", a => { applied.Add(a[0]); return null; }).Object;
            var scope = new Fake<IScopeable>().On("get_IdCase", a => 17).On("getBaseEntity", a => entity).Object;
            var before = WebApp.Requests.Count;

            ServiceLocatorInstance.Instance.GetInstance<ISapCloudManager>().ExecuteSapCloudAction(scope, Guid.NewGuid(), InstanceId);

            var calls = WebApp.Requests.Skip(before).ToList();
            Assert.Equal("GET /connector/tools/isServiceUp", calls[0].Method + " " + calls[0].Path);
            Assert.Equal("POST /connector/sapcloud", calls[1].Method + " " + calls[1].Path);
            var posted = HttpUtility.ParseQueryString(calls[1].Body);
            Assert.Equal("S4_DEV", posted["destination"]);
            Assert.Equal("https://dispatcher.example.com/dispatcher", posted["dispatcher_url"]);
            Assert.Equal("/sap/opu/odata/sap/API_BUSINESS_PARTNER/A_BusinessPartner", posted["path"]);
            Assert.Equal("GET", posted["method"]);
            Assert.Equal("17", (string)JObject.Parse(posted["body"])["d"]["BusinessPartner"]);
            Assert.Null(posted["proxy"]);
            var mapped = JObject.Parse(Assert.Single(_mappedOut));
            Assert.Equal("ACME", (string)mapped["A_BusinessPartner"]["outputs"]["output"]["A_BusinessPartner"]["results"][0]["Name"]);
            Assert.Single(applied);
        }

        // With the environment's proxy set (ProxyEnabled, ProxyAddress, ...), the post hands the
        // connector web app the proxy to reach SAP CP through, with the hosts reached without it.
        [Fact]
        public void AnEnabledProxyGoesWithThePost()
        {
            Env.Settings("UrlWebAppConnector", WebApp.Url + "connector/", "ProxyEnabled", "true", "ProxyAddress", "proxy.example.com",
                "ProxyPort", "3128", "ProxyUserName", "svc", "ProxyAllowedDomains", "s4.example.com, intranet");
            var entity = new Fake<IBaseEntity>().On("getHistoryLog", a => null).On("applyChanges", a => null).Object;
            var scope = new Fake<IScopeable>().On("get_IdCase", a => 17).On("getBaseEntity", a => entity).Object;
            var before = WebApp.Requests.Count;

            ServiceLocatorInstance.Instance.GetInstance<ISapCloudManager>().ExecuteSapCloudAction(scope, Guid.NewGuid(), InstanceId);

            var proxy = JObject.Parse(HttpUtility.ParseQueryString(WebApp.Requests.Skip(before).Last().Body)["proxy"]);
            Assert.True((bool)proxy["IsEnable"]);
            Assert.Equal("proxy.example.com:3128:svc", proxy["Address"] + ":" + proxy["Port"] + ":" + proxy["UserName"]);
            Assert.Equal(new[] { "s4.example.com", "intranet" }, proxy["AllowedDomains"].Select(d => (string)d));
        }
    }
}
