using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using PrireNor.Defs.BL;
using PrireNor.Web.Services.WCF;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The .svc host factories expose their contract on one WSHttp endpoint that takes a
    /// UserName credential in the message (over TLS when the base address is https), with the
    /// message size limits of the application settings.
    /// </summary>
    public class SoaServiceHostTests : IDisposable
    {
        private readonly Fake<IBLApplicationSettings> _settings = new Fake<IBLApplicationSettings>();

        public SoaServiceHostTests()
        {
            var db = FakeDatabase.Instance;
            db.Reset();
            SoaSettings.ForTheCache();
            db.Locate();
            db.Services[typeof(IBLApplicationSettings)] = _settings.Object;
            _settings.On("GetAppSetting", a => (string)a[0] == "MaxReceivedMessageSize" ? "2048" : a[1]);
        }

        public void Dispose() => SoaSettings.ForTheCache();

        private static void Settings(string storeLocation)
        {
            SoaSettings.ForTheCache(new Hashtable
            {
                { "WsSecurityX509CertFindValue", "CN=no-such-test-certificate" }, { "WsSecurityX509CertStoreLocation", storeLocation },
                { "WsSecurityX509CertStoreName", "My" }, { "WsSecurityX509CertFindType", "FindBySubjectDistinguishedName" },
                { "WsSecurityX509CertValidationMode", "ChainTrust" }
            });
        }

        private sealed class CacheHostFactory : PrirenorServiceHostFactoryBase<ISecureCacheSOA>
        {
            public System.ServiceModel.ServiceHost Create(string address) => CreateServiceHost(typeof(CWSCache), new[] { new Uri(address) });
        }

        // The factory's own binding (the host around it needs the service certificate, which no
        // store here holds, and its metadata behaviour a policy version Mono lacks).
        [Theory]
        [InlineData(true, SecurityMode.TransportWithMessageCredential)]
        [InlineData(false, SecurityMode.Message)]
        public void TheEndpointTakesAUserNameInTheMessage(bool useSsl, SecurityMode mode)
        {
            var binding = (WSHttpBinding)Private("getWSBinding", useSsl);

            Assert.Equal(mode, binding.Security.Mode);
            Assert.Equal(MessageCredentialType.UserName, binding.Security.Message.ClientCredentialType);
            Assert.False(binding.Security.Message.EstablishSecurityContext);
            Assert.False(binding.Security.Message.NegotiateServiceCredential);
            Assert.Equal(2048, binding.MaxReceivedMessageSize);
            Assert.Equal(100000000, binding.ReaderQuotas.MaxStringContentLength);
        }

        // No host is made without its WS-Security settings and certificate.
        [Theory]
        [InlineData("Nowhere", typeof(ArgumentException))]
        [InlineData("CurrentUser", typeof(InvalidOperationException))]
        public void NoHostIsMadeWithoutItsSettingsAndCertificate(string storeLocation, Type error)
        {
            Settings(storeLocation);
            EmptyUserStore();

            Assert.IsType(error, Record.Exception(() => new CacheHostFactory().Create("https://host/app/WebServices/secureCacheSOA.svc")));
        }

        // The user's "My" store, empty, in the test's output folder: on .NET it always opens; Mono keeps
        // it under the user's configuration folder, which a new machine does not have yet.
        private static void EmptyUserStore()
        {
            if (Type.GetType("Mono.Runtime") == null) return;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config"));
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser)) store.Open(OpenFlags.ReadWrite);
        }

        private static object Private(string method, bool useSsl) => typeof(PrirenorServiceHostFactoryBase<ISecureCacheSOA>)
            .GetMethod(method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { useSsl });
    }
}
