using System;
using System.Collections;
using System.Linq;
using PrireNor.Defs.HealthCheck.Elements;
using PrireNor.Web;
using PrireNor.Web.HealthCheck;
using Prirenor.Settings;
using Xunit;

// The settings, the service locator and the data provider factory are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Health check of the web application: its collector registers the SOA module, which reports
    /// the WS-Security and legacy-service flags and, with WS-Security on, whether its certificate
    /// settings parse and the certificate is in the store.
    /// </summary>
    public class HealthCheckSoaTests : IDisposable
    {
        public void Dispose() => SoaSettings.ForTheCache();

        private static HealthCheckSOAModule Prepared(Hashtable settings)
        {
            SoaSettings.ForTheCache(settings);
            var module = (HealthCheckSOAModule)new LorbeRiaHealthCheckCollector().RegisterModules().Single();
            module.PrepareModule();
            return module;
        }

        [Fact]
        public void TheSoaModuleReportsTheWebServiceFlags()
        {
            var module = Prepared(new Hashtable { { "WsSecurityEnabled", "TRUE" }, { "wsLegacyEnabled", "yes" } });

            var result = module.CheckSOAConfiguration(null);

            Assert.True(module.Prepared);
            Assert.Equal(true, result.TestResult["wsSecurityEnabled"]);
            Assert.Equal(false, result.TestResult["wsLegacyEnabled"]);
        }

        // Settings that do not parse are each reported and the certificate is not looked for; valid
        // ones look for it (no such certificate here); with WS-Security off nothing applies.
        [Theory]
        [InlineData("1", "Nowhere", "My", "FindBySubjectName", "None", "NotOk", "WsSecurityX509CertStoreLocation WsSecurityX509CertValidationMode")]
        [InlineData("1", "CurrentUser", "My", "FindBySubjectName", "None", "Ok", "CertificateValid CertificateValidError")]
        [InlineData("0", "CurrentUser", "My", "FindBySubjectName", "None", "NotApplicable", "")]
        public void TheWsSecurityCheckReportsItsSettingsAndCertificate(string enabled, string location, string store, string findType, string mode, string summary, string keys)
        {
            var module = Prepared(new Hashtable
            {
                { "WsSecurityEnabled", enabled }, { "WsSecurityX509CertFindValue", "CN=no-such-test-certificate" },
                { "WsSecurityX509CertStoreLocation", location }, { "WsSecurityX509CertStoreName", store },
                { "WsSecurityX509CertFindType", findType }, { "WsSecurityX509CertValidationMode", summary == "NotOk" ? "Strict" : mode }
            });

            HealthCheckResult result = module.CheckWsSecurityConfiguration(null);

            Assert.Null(result.FatalException);
            Assert.Equal(summary, result.TestResult["ConfigurationSummary"]);
            Assert.Equal((keys + " ConfigurationSummary").Trim().Split(' '), result.TestResult.Keys.ToArray());
            if (summary == "Ok")
                Assert.Equal(false, result.TestResult["CertificateValid"]);
        }
    }
}
