using System;
using System.Dynamic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata.Connectors;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Interop.InterfaceConnectors;
using PrireNor.Interop.InterfaceConnectors.Excel;
using PrireNor.Interop.InterfaceConnectors.Model;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// Interface connectors: the connector engine the program registers, handing an
    /// authentication to its Node.js engine (NodejsEngine over Edge.js). Seams: the connectors
    /// cache (where the compiled Edge.js function is kept) and the connectors utilities.
    /// </summary>
    [Collection("Interop")]
    public class ConnectorEngineTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector;
        private readonly Fake<IConnectorsCacheManager> _cache = new Fake<IConnectorsCacheManager>();
        private readonly JObject _globals = JObject.Parse("{\"user\":\"ana\"}");

        public ConnectorEngineTests()
        {
            Env.Settings();
            _injector = Env.Injector("PrireNor.Interop.InterfaceConnectors.NodejsEngine");
            _injector.RegisterType(typeof(IConnectorEngine), typeof(IConnectorEngine).Assembly.GetType("PrireNor.Interop.InterfaceConnectors.ConnectorEngine"));
            _injector.RegisterInstance<IConnectorsCacheManager>(_cache.Object);
            _injector.RegisterInstance<IConnectorsUtils>(new Fake<IConnectorsUtils>()
                .On("GetConnectorPackagePath", a => Env.WorkingPath + "/Connectors/" + a[0] + "/" + a[1])
                .On("ShouldTraceConnectors", a => false).Object);
            _injector.RegisterInstance<IResourceCatalog>(new Fake<IResourceCatalog>().On("GetResource", a => "Unreadable answer of the connector engine").Object);
            _injector.RegisterInstance<IExcelConnectorEngine>(new Fake<IExcelConnectorEngine>().Object);
        }

        public void Dispose() => Env.Release(_injector);

        private static IConnectorEngine Engine => ServiceLocatorInstance.Instance.GetInstance<IConnectorEngine>();

        // An authentication of a connector goes to Node.js. Without Node.js in the process the
        // engine's function cannot be compiled: the caller gets a LoadEdgejsException and nothing
        // is cached.
        [Fact]
        public void ExecuteAuthentication_WithoutNodejs_FailsToLoadTheEngine()
        {
            _cache.On("GetEdgeJsFunction", a => null);

            var error = Assert.Throws<LoadEdgejsException>(() => Engine.ExecuteAuthentication("1", _globals, AuthenticationType.Custom, "https://login.example.com/token", HttpOperation.POST, CultureInfo.InvariantCulture));

            Assert.IsType<InvalidOperationException>(error.InnerException);
            Assert.DoesNotContain("AddEdgeJs", _cache.Calls);
        }

        // With the engine's function compiled (kept in the cache), the request names the
        // authenticator process, the controller version of runtime "1" and the lower-case
        // authentication type and operation; the engine's answer, with its function members
        // dropped, becomes the connector response.
        [Fact]
        public void ExecuteAuthentication_SendsTheRequestAndReadsTheEnginesAnswer()
        {
            string request = null;
            Func<object, Task<object>> compiled = data =>
            {
                request = (string)data;
                dynamic answer = new ExpandoObject();
                answer.response = new ExpandoObject();
                answer.response.token = "abc";
                answer.response.refresh = (Func<object, Task<object>>)(x => Task.FromResult<object>(null));
                answer.connectorstatuscode = 200;
                answer.success = true;
                return Task.FromResult<object>(answer);
            };
            _cache.On("GetEdgeJsFunction", a => compiled);

            var response = Engine.ExecuteAuthentication("1", _globals, AuthenticationType.Custom, "https://login.example.com/token", HttpOperation.POST, CultureInfo.InvariantCulture);

            var sent = JObject.Parse(request);
            Assert.Equal(3, (int)sent["process"]);
            Assert.Equal("1.0", (string)sent["controllerVersion"]);
            Assert.Equal("custom", (string)sent["authenticationtype"]);
            Assert.Equal("post", (string)sent["httpoperation"]);
            Assert.Equal("ana", (string)sent["globals"]["user"]);
            Assert.True(response.Success);
            Assert.Equal(200, response.HttpStatusCode);
            Assert.Equal("{\"token\":\"abc\"}", response.Response.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(string.Empty, response.ErrorMessage);
        }

        // Only runtime "1" has a controller: another version fails as a connector execution
        // failure, before anything reaches Node.js.
        [Fact]
        public void UnknownRuntimeVersion_FailsTheExecution()
        {
            var called = false;
            Func<object, Task<object>> compiled = data => { called = true; return Task.FromResult<object>(null); };
            _cache.On("GetEdgeJsFunction", a => compiled);

            var error = Assert.Throws<AggregateException>(() => Engine.ExecuteAuthentication("2", _globals, AuthenticationType.None, "https://login.example.com/token", HttpOperation.GET, CultureInfo.InvariantCulture));

            Assert.StartsWith("Edgejs connector execution failed", error.InnerException.Message);
            Assert.False(called);
        }
    }
}
