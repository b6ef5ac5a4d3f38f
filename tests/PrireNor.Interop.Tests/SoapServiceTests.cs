/*
 * Exercises two SOAP client paths against a local server. The server serves a one-operation WSDL
 * on GET and a fixed Add answer on any other method. The WSDL's ADDRESS placeholder becomes the
 * server's own URL, so the generated client posts back to the same server. The CWebService tests
 * run SoapCaller in a separate application domain based in the test folder and always unload it.
 * Header-token settings reach that domain only as Invoke arguments, and SoapCaller places them in
 * the operation cache there. The invokator test runs in the current domain with its own injector,
 * and it checks the generated client configuration file on disk.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Interop.ServiceInvokator;
using Prirenor.DependencyInjector;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;
using PrireNor.Commons.Encrypt;
using PrireNor.Defs;
using PrireNor.Interop.Utils;
using Xunit;

namespace PrireNor.Interop.Tests
{
    /// <summary>
    /// The SOAP path: CWebService.invokeWS reads the service's WSDL, ProxyGenerator writes the
    /// proxy's C# and compiles it with CodeDom, and the proxy calls the operation, all against a
    /// local endpoint that serves the WSDL and answers the SOAP call.
    /// </summary>
    [Collection("Interop")]
    public class SoapServiceTests
    {
        /// <summary>
        /// Describes a document/literal service: operation Add takes int a and int b, returns
        /// AddResult, and uses soapAction urn:calc/Add. Its address is the ADDRESS placeholder,
        /// which each test replaces.
        /// </summary>
        private const string Wsdl = @"<?xml version=""1.0"" encoding=""utf-8""?>
<wsdl:definitions xmlns:wsdl=""http://schemas.xmlsoap.org/wsdl/"" xmlns:soap=""http://schemas.xmlsoap.org/wsdl/soap/""
    xmlns:s=""http://www.w3.org/2001/XMLSchema"" xmlns:tns=""urn:calc"" targetNamespace=""urn:calc"">
  <wsdl:types>
    <s:schema elementFormDefault=""qualified"" targetNamespace=""urn:calc"">
      <s:element name=""Add""><s:complexType><s:sequence>
        <s:element name=""a"" type=""s:int"" /><s:element name=""b"" type=""s:int"" />
      </s:sequence></s:complexType></s:element>
      <s:element name=""AddResponse""><s:complexType><s:sequence>
        <s:element name=""AddResult"" type=""s:int"" />
      </s:sequence></s:complexType></s:element>
    </s:schema>
  </wsdl:types>
  <wsdl:message name=""AddSoapIn""><wsdl:part name=""parameters"" element=""tns:Add"" /></wsdl:message>
  <wsdl:message name=""AddSoapOut""><wsdl:part name=""parameters"" element=""tns:AddResponse"" /></wsdl:message>
  <wsdl:portType name=""CalcSoap""><wsdl:operation name=""Add"">
    <wsdl:input message=""tns:AddSoapIn"" /><wsdl:output message=""tns:AddSoapOut"" />
  </wsdl:operation></wsdl:portType>
  <wsdl:binding name=""CalcSoap"" type=""tns:CalcSoap"">
    <soap:binding transport=""http://schemas.xmlsoap.org/soap/http"" />
    <wsdl:operation name=""Add""><soap:operation soapAction=""urn:calc/Add"" style=""document"" />
      <wsdl:input><soap:body use=""literal"" /></wsdl:input><wsdl:output><soap:body use=""literal"" /></wsdl:output>
    </wsdl:operation>
  </wsdl:binding>
  <wsdl:service name=""Calc""><wsdl:port name=""CalcSoap"" binding=""tns:CalcSoap"">
    <soap:address location=""ADDRESS"" />
  </wsdl:port></wsdl:service>
</wsdl:definitions>";

        /// <summary>
        /// The answer is always 5, whatever the request contains. The tests check the request body
        /// separately, from the server's recorded requests.
        /// </summary>
        private const string AddResponse = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/""><soap:Body>
<AddResponse xmlns=""urn:calc""><AddResult>5</AddResult></AddResponse></soap:Body></soap:Envelope>";

        // A workflow step calls an operation of a SOAP web service known by its address. It
        // runs in an application domain based in the test's folder, as the program runs from its
        // bin folder, where the proxy compiler finds Microsoft.Web.Services2.dll.
        [Fact]
        public void InvokeWS_BuildsTheProxyAndCallsTheOperation()
        {
            // The server is declared before it is built so the handler can read server.Url. The
            // handler runs only when a request arrives, which is after the assignment.
            LocalServer server = null;
            server = new LocalServer(r => r.Method == "GET"
                ? LocalServer.Answer(200, Wsdl.Replace("ADDRESS", server.Url + "calc.asmx"), "text/xml")
                : LocalServer.Answer(200, AddResponse, "text/xml; charset=utf-8"));
            using (server)
            {
                // The child domain's base is the test output folder, so assemblies are resolved
                // from there.
                var domain = AppDomain.CreateDomain("soap", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(SoapServiceTests).Assembly.Location) });
                try
                {
                    // SoapCaller derives from MarshalByRefObject, so this returns a proxy. The
                    // call runs inside the child domain, against that domain's own static settings
                    // and service locator.
                    var caller = (SoapCaller)domain.CreateInstanceAndUnwrap(typeof(SoapCaller).Assembly.FullName, typeof(SoapCaller).FullName);

                    // Null user and password skip the header-token setup in SoapCaller. 2 and 3
                    // are sent as the operation's parameters.
                    Assert.Equal("5", caller.Invoke(server.Url + "calc.asmx", "Add", new object[] { 2, 3 }, null, null));
                }
                finally
                {
                    // Unloading in finally also drops whatever was loaded into the child domain
                    // when an assert or the call fails.
                    AppDomain.Unload(domain);
                }

                // Single fails unless exactly one POST was received, i.e. one operation call.
                var call = server.Requests.Single(r => r.Method == "POST");
                // The SOAPAction header is compared with its quotes, as the proxy sends it.
                Assert.Equal("\"urn:calc/Add\"", call.SoapAction);
                Assert.Contains("<a>2</a>", call.Body);
                Assert.Contains("<b>3</b>", call.Body);
                // Without a header token the envelope carries no security header at all.
                Assert.DoesNotContain("Security", call.Body);
            }
        }

        // An interface whose message security is a header token (set for the calling thread):
        // the call carries a WS-Security header with the user name token and its password
        // (decrypted from the key store), not required to be understood.
        [Fact]
        public void HeaderTokenSecurity_SendsTheUsernameToken()
        {
            LocalServer server = null;
            server = new LocalServer(r => r.Method == "GET"
                ? LocalServer.Answer(200, Wsdl.Replace("ADDRESS", server.Url + "calc.asmx"), "text/xml")
                : LocalServer.Answer(200, AddResponse, "text/xml; charset=utf-8"));
            using (server)
            {
                var domain = AppDomain.CreateDomain("soap", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(SoapServiceTests).Assembly.Location) });
                try
                {
                    var caller = (SoapCaller)domain.CreateInstanceAndUnwrap(typeof(SoapCaller).Assembly.FullName, typeof(SoapCaller).FullName);

                    // The password is passed with the "enc:" prefix; SoapCaller's decryption fake
                    // strips it before it is sent.
                    Assert.Equal("5", caller.Invoke(server.Url + "calc.asmx", "Add", new object[] { 2, 3 }, "svc-user", "enc:pa55"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }

                // Only the POST body is inspected here; the GET requests for the WSDL are ignored.
                var call = server.Requests.Single(r => r.Method == "POST").Body;
                Assert.Contains("<wsse:Username>svc-user</wsse:Username>", call);
                Assert.Contains("#PasswordText\">pa55</wsse:Password>", call);
                // The header must not carry a mustUnderstand attribute.
                Assert.DoesNotContain("mustUnderstand", call);
            }
        }
        // The SOAP call through the interface engine's invokator (the WCF path): the proxy generator the
        // program registers reads the WSDL from the endpoint, generates the client and its
        // configuration (the endpoint at the service's address) and keeps the metadata read in the
        // context. Mono has no ConfigurationChannelFactory, so there the call ends at the client.
        [Fact]
        public void IntegrationInvokator_GeneratesTheWcfClientOfTheService()
        {
            LocalServer server = null;
            server = new LocalServer(r => r.Method == "GET"
                ? LocalServer.Answer(200, Wsdl.Replace("ADDRESS", server.Url + "calc.asmx"), "text/xml")
                : LocalServer.Answer(200, AddResponse, "text/xml; charset=utf-8"));
            using (server)
            {
                // Settings are loaded before the injector is built for the named assemblies. The
                // injector is released in finally.
                Env.Settings();
                var injector = Env.Injector("PrireNor.Interop", "Vision.Web");
                injector.RegisterInstance<IBusinessEnvironmentService>(new Fake<IBusinessEnvironmentService>()
                    .On("GetCurrentEnvironment", a => new BusinessEnvironment(1, "Development", EnvironmentType.DEVELOPMENT, true)).Object);
                // GetValue returns null for every key.
                injector.RegisterInstance<Prirenor.Metadata.Configuration.IPrirenorInfoManager>(new Fake<Prirenor.Metadata.Configuration.IPrirenorInfoManager>().On("GetValue", a => null).Object);
                try
                {
                    // InputParamsJSON names the parameters as the WSDL does, a and b. The empty
                    // MessageSecuritySettings list means no message security is applied.
                    var context = new ServiceInvokatorContext
                    {
                        Url = server.Url + "calc.asmx", MethodName = "Add", ProjectName = "Calculator", TimeOut = 10,
                        InputParamsJSON = "{\"a\":2,\"b\":3}", MessageSecuritySettings = new List<MessageSecuritySettings>()
                    };
                    // The TypeLoadException is caught only on Mono and only when it names
                    // ConfigurationChannelFactory. The asserts after this block still run, so the
                    // client generation is checked on both runtimes.
                    try
                    {
                        var answer = ServiceLocatorInstance.Instance.GetInstance<IIntegrationServiceInvokator>().Invoke(context, false);
                        Assert.Equal("5", Convert.ToString(answer.Values.First()));
                    }
                    catch (TypeLoadException e) when (Type.GetType("Mono.Runtime") != null && e.Message.Contains("ConfigurationChannelFactory"))
                    {
                    }

                    // ResourceXml must hold the WSDL read from the server, recognised by its
                    // target namespace.
                    Assert.Contains("urn:calc", context.ResourceXml);
                    // The configuration file name contains the server port and the path, with the
                    // dot replaced by an underscore. Single fails if several files, or none, match
                    // under the working path.
                    var config = Directory.GetFiles(Env.WorkingPath, "WCF*_" + server.Port + "_calc_asmx.config", SearchOption.AllDirectories).Single();
                    Assert.Contains("address=\"" + server.Url + "calc.asmx\"", File.ReadAllText(config));
                    Assert.Contains("contract=\"CalcSoap\"", File.ReadAllText(config));
                }
                finally
                {
                    Env.Release(injector);
                }
            }
        }
    }

    /// <summary>Calls CWebService.invokeWS inside its own application domain, over the program's settings and seams there.</summary>
    public class SoapCaller : MarshalByRefObject
    {
        /// <summary>
        /// Runs in the child domain and sets up the settings, cache and injector there, because
        /// static state is not shared across application domains. Returns the result as a string so
        /// it crosses back by value.
        /// </summary>
        public string Invoke(string url, string method, object[] parameters, string headerTokenUser, string headerTokenPassword)
        {
            Env.Settings();
            // Deletes every SOA* file under the working path, so no file from an earlier call
            // remains when the proxy is written.
            foreach (var proxy in Directory.GetFiles(Env.WorkingPath, "SOA*", SearchOption.AllDirectories))
            {
                File.Delete(proxy);
            }

            var injector = Env.Injector("PrireNor.Interop.Utils");
            try
            {
                // The security keys carry the managed thread id, so they apply only to calls made
                // on this thread.
                if (headerTokenUser != null)
                {
                    var thread = System.Threading.Thread.CurrentThread.ManagedThreadId;
                    // The operation cache is registered before any entry is added to it.
                    CCacheManager.RegisterOperationCache();
                    CCacheManager.OperationCache.Add("APPLICDATA", "WSSecurityType" + thread, "SecureConversationHeaderToken");
                    CCacheManager.OperationCache.Add("APPLICDATA", "WSSecurityType" + thread + "_Username", headerTokenUser);
                    CCacheManager.OperationCache.Add("APPLICDATA", "WSSecurityType" + thread + "_Password", headerTokenPassword);
                    // The decryption fake is registered only when a token is set, because only
                    // that path decrypts a password.
                    injector.RegisterInstance<IEncryptionService>(new Fake<IEncryptionService>().On("DecryptData", a => ((string)a[0]).Replace("enc:", string.Empty)).Object);
                }

                // The WSDL tool's executable path is the working path, the same folder that was
                // cleared above.
                injector.RegisterInstance<IWsdlUtil>(new Fake<IWsdlUtil>().On("GetOrCreateWsdlExecutablePath", a => Env.WorkingPath).Object);
                // Any error the code logs is thrown with its text, so a failure surfaces in the
                // test instead of being written to a log.
                injector.RegisterInstance<IEventLogService>(new Fake<IEventLogService>().On("WriteErrorInEventLog", a => throw new InvalidOperationException((string)a[0])).Object);
                return Convert.ToString(CWebService.invokeWS(url, method, parameters));
            }
            finally
            {
                // The injector is released even when invokeWS throws.
                Env.Release(injector);
            }
        }
    }
}
