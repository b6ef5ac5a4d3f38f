using System;
using System.Net;
using System.Text;
using Prirenor.DependencyInjector;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Interop.ServiceInvokator;
using PrireNor.Interop.Utils;
using Xunit;
using ContentType = Prirenor.BusinessEntities.Systems.ContentType;
using HttpMethod = Prirenor.BusinessEntities.Systems.HttpMethod;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// Calls to outside services: CWebService's REST entry points and CRestService against a
    /// local HTTP endpoint, with the program's proxy settings (none set: no proxy). Seam:
    /// IEventLogService (errors logged).
    /// </summary>
    [Collection("Interop")]
    public class ServiceInvocationTests : IDisposable
    {
        private readonly SimpleInjectorImplementation _injector;
        private readonly Fake<IEventLogService> _eventLog = new Fake<IEventLogService>();

        public ServiceInvocationTests()
        {
            Env.Settings();
            _injector = Env.Injector("PrireNor.Interop.Utils");
            _injector.RegisterInstance<IEventLogService>(_eventLog.On("WriteErrorInEventLog", a => null).Object);
        }

        public void Dispose() => Env.Release(_injector);

        // A workflow step posts JSON to a REST service and gets its answer back.
        [Fact]
        public void RestPost_SendsTheContentAndReturnsTheAnswer()
        {
            using (var server = new LocalServer(r => LocalServer.Answer(200, "{\"id\":7}")))
            {
                var answer = CWebService.RestPost(server.Url + "orders", "{\"item\":\"book\"}", "application/json");

                Assert.Equal("{\"id\":7}", answer);
                var request = server.Requests[0];
                Assert.Equal("POST", request.Method);
                Assert.Equal("/orders", request.Path);
                Assert.Equal("application/json", request.ContentType);
                Assert.Equal("{\"item\":\"book\"}", request.Body);
            }
        }

        // An error status does not throw: the caller gets the service's error body, and the
        // status and message (with that body) in the HttpResult.
        [Fact]
        public void ErrorStatus_ReturnsTheErrorBodyAndFillsTheHttpResult()
        {
            using (var server = new LocalServer(r => LocalServer.Answer(422, "{\"error\":\"bad item\"}")))
            {
                var result = new HttpResult();
                var answer = new CRestService(server.Url, ContentType.JSON, null, null).InvokeWS(HttpMethod.PUT, "{}", 10, 10, result);

                Assert.Equal("{\"error\":\"bad item\"}", answer);
                Assert.Equal((HttpStatusCode)422, result.HttpStatusCode);
                Assert.Contains("bad item", result.WebException.Message);
            }
        }

        // Basic HTTP authentication from the interface's message security, and the user's content
        // type over the message contract's; a GET sends no body.
        [Fact]
        public void BasicAuthenticationAndUserContentType_GoOnTheRequest()
        {
            using (var server = new LocalServer(r => LocalServer.Answer(200, "<ok/>", "text/xml")))
            {
                var security = new MessageSecuritySettings { Type = "BasicHttpAuthentication", UserName = "ana", Password = "s3cret" };
                var answer = new CRestService(server.Url + "status", ContentType.JSON, "application/vnd.api+json", null, security)
                    .InvokeWS(HttpMethod.GET, "ignored", 10, 10, null);

                Assert.Equal("<ok/>", answer);
                var request = server.Requests[0];
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ana:s3cret")), request.Authorization);
                Assert.Equal("application/vnd.api+json", request.ContentType);
                Assert.Equal(string.Empty, request.Body);
            }
        }

        // A service that cannot be reached: the error is logged and thrown to the caller.
        [Fact]
        public void UnreachableService_IsLoggedAndThrown()
        {
            string url;
            using (var server = new LocalServer(r => LocalServer.Answer(200, string.Empty)))
            {
                url = server.Url;
            }

            Assert.ThrowsAny<WebException>(() => CWebService.RestGET(url + "down"));
            Assert.Contains("WriteErrorInEventLog", _eventLog.Calls);
        }
    }
}
