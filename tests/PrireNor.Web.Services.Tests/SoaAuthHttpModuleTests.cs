using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using PrireNor.Defs;
using PrireNor.Web.Services.Util.SOAAuthorization;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The HTTP module checks each legacy .asmx call (when wsLegacyEnabled is on) before it runs:
    /// service and action are read from the URL, the user from the SOA-Authentication header; a
    /// refused call is answered with an XML error and a status code instead of running.
    /// </summary>
    public class SoaAuthHttpModuleTests : IDisposable
    {
        private readonly Authorization _authorization = new Authorization();
        private readonly Fake<ISoaAuthenticationManager> _authentication = new Fake<ISoaAuthenticationManager>();
        private readonly StringWriter _body = new StringWriter();

        public SoaAuthHttpModuleTests()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            db.Locate();
            SoaSettings.ForTheCache(new System.Collections.Hashtable { { "wsLegacyEnabled", "true" } });
            db.Services[typeof(ISoaAuthorizationManager)] = _authorization;
            db.Services[typeof(ISoaAuthenticationManager)] = _authentication.Object;
        }

        public void Dispose()
        {
            SoaSettings.ForTheCache();
        }

        private HttpContext Request(string url, string header = null, string contentType = null, string soapAction = null)
        {
            var uri = new Uri(url);
            var context = new HttpContext(new HttpRequest("", uri.GetLeftPart(UriPartial.Path), uri.Query.TrimStart('?')), new HttpResponse(_body));
            var headers = context.Request.Headers;
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(headers, false);
            if (header != null)
                headers["SOA-Authentication"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(header));
            if (contentType != null)
                headers["Content-Type"] = contentType;
            if (soapAction != null)
            {
                // A SOAP 1.1 call: a POST naming its method in the SOAPAction header.
                headers["SOAPAction"] = soapAction;
                typeof(HttpRequest).GetField("http_method", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(context.Request, "POST");
            }
            // Mono's request outside a server knows no executing file and the application no context.
            typeof(HttpRequest).GetMethod("SetCurrentExePath", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(context.Request, new object[] { uri.AbsolutePath });
            var application = new HttpApplication();
            typeof(HttpApplication).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(application, context);
            var module = typeof(ISoaAuthorizationManager).Assembly.GetType("PrireNor.Web.Services.Util.SOAAuthorization.SoaAuthHttpModule", true);
            module.GetMethod("Application_BeginRequest", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Activator.CreateInstance(module, true), new object[] { application, EventArgs.Empty });
            return context;
        }

        [Fact]
        public void AnAuthorisedCallOfAConfiguredServiceRuns()
        {
            var credential = new Fake<ICredential>().Object;
            object[] configured = null, validated = null;
            _authorization.On("ConfigurationExists", a => { configured = a; return true; })
                .On("ValidateServiceAuthorization", a => { validated = a; return null; });
            _authentication.On("GetUserCredentialsFromHeader", a => (string)a[0] == "dom/ana:secret" ? credential : null);

            var context = Request("http://host/app/WebServices/Cache.asmx?op=CleanUpCache", "dom/ana:secret");

            Assert.Equal(new object[] { "cache", "cleanupcache" }, configured);
            Assert.Equal(new object[] { credential, "cache", "cleanupcache" }, validated);
            Assert.Equal(200, context.Response.StatusCode);
            Assert.Equal("", _body.ToString());
        }

        // A SOAP 1.2 call names its action only in the Content-Type header, wherever it stands there.
        [Fact]
        public void TheActionOfASoap12CallIsReadFromTheContentType()
        {
            object[] configured = null;
            _authorization.On("ConfigurationExists", a => { configured = a; return false; });

            Request("http://host/app/WebServices/Cache.asmx", contentType: "application/soap+xml; action=\"http://tempuri.org/CleanUpCache\"");

            Assert.Equal(new object[] { "cache", "CleanUpCache" }, configured);
        }

        // A SOAP POST runs the method its SOAPAction names, whatever op or wsdl the URL carries (they pick
        // only the documentation page or the WSDL of a GET), so that method is the one checked.
        [Theory]
        [InlineData("?op=GetVersion")]
        [InlineData("?wsdl")]
        public void ASoapPostIsCheckedForTheMethodItsSoapActionNames(string query)
        {
            object[] configured = null;
            _authorization.On("ConfigurationExists", a => { configured = a; return false; });

            Request("http://host/app/WebServices/Cache.asmx" + query, soapAction: "\"http://tempuri.org/CleanUpCache\"");

            Assert.Equal(new object[] { "cache", "CleanUpCache" }, configured);
        }

        // A refused call gets the generic XML error and the status of its cause: no or unknown user
        // 401, a user the service does not allow 403, no such service 501.
        [Theory]
        [InlineData(null, "ana", 401)]
        [InlineData("dom/ana:wrong", "ana", 401)]
        [InlineData("dom/ana:secret", "nobody", 401)]
        [InlineData("dom/ana:secret", "ana", 403)]
        [InlineData("dom/ana:secret", "unknown-service", 501)]
        public void ARefusedCallIsAnsweredWithItsStatusAndTheXmlError(string header, string case_, int status)
        {
            var credential = new Fake<ICredential>().Object;
            var message = "";
            var unknown = new UserNotFoundException("dom", "ana", ref message);
            var forbidden = (Exception)Activator.CreateInstance(typeof(ISoaAuthorizationManager).Assembly.GetType("PrireNor.Web.Services.Util.SOAAuthorization.AuthorizationException", true),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { 403, "User is not authorized to consume SOA Services" }, null);
            _authorization.On("ConfigurationExists", a => case_ == "unknown-service" ? throw new FormatException("Service not found") : true)
                .On("ValidateServiceAuthorization", a => throw forbidden);
            _authentication.On("GetUserCredentialsFromHeader", a => case_ == "nobody" ? throw unknown
                : (string)a[0] == "dom/ana:secret" ? credential : null);

            var context = Request("http://host/app/WebServices/Cache.asmx?op=CleanUpCache", header);

            Assert.Equal(status, context.Response.StatusCode);
            Assert.Equal("text/xml", context.Response.ContentType);
            Assert.Equal("<PrireNorWSResponse><ErrorMessage>Please see the log for more details</ErrorMessage></PrireNorWSResponse>", _body.ToString());
        }

        // Only .asmx calls, and neither their WSDL nor their bare documentation page, are checked, and
        // only while legacy services are on.
        [Theory]
        [InlineData("http://host/app/WebServices/Cache.asmx?WSDL", "true")]
        [InlineData("http://host/app/WebServices/Cache.asmx", "true")]
        [InlineData("http://host/app/Rest/Cases.ashx?op=x", "true")]
        [InlineData("http://host/app/WebServices/Cache.asmx?op=CleanUpCache", "0")]
        public void CallsOutsideTheCheckAreLeftAlone(string url, string legacyEnabled)
        {
            SoaSettings.ForTheCache(new System.Collections.Hashtable { { "wsLegacyEnabled", legacyEnabled } });

            var context = Request(url);

            Assert.Empty(_authorization.Calls);
            Assert.Equal(200, context.Response.StatusCode);
        }

        // The manager as a plain class: the exception it throws here cannot cross a remoting proxy.
        private sealed class Authorization : ISoaAuthorizationManager
        {
            public readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();
            private Func<object[], object> _exists, _validate;

            public Authorization On(string method, Func<object[], object> handler)
            {
                if (method == "ConfigurationExists") _exists = handler; else _validate = handler;
                return this;
            }

            public bool ConfigurationExists(string nameService, string action)
            {
                Calls.Add("ConfigurationExists");
                return (bool)_exists(new object[] { nameService, action });
            }

            public void ValidateServiceAuthorization(ICredential credential, string nameService, string action)
            {
                Calls.Add("ValidateServiceAuthorization");
                _validate(new object[] { credential, nameService, action });
            }
        }
    }
}
