/*
 * Checks the allow and block decisions CUrlServiceValidatior makes for URLs against settings read
 * through ISettingsValueService. The nested Settings class answers from a dictionary and returns
 * the given default for any key that is not set. Because of that, Validator() with no pairs runs
 * every decision on default values. Each test builds a fresh validator from (key, value) pairs.
 */
using System.Collections.Generic;
using Prirenor.Interfaces.Settings;
using PrireNor.Defs.Validations.Url;
using Xunit;

namespace PrireNor.Defs.Tests
{
    public class UrlServiceValidatorTests
    {
        /// <summary>
        /// GetSettingValue forwards to GetValidValue. A stored value whose type is not T fails the
        /// cast.
        /// </summary>
        private class Settings : ISettingsValueService
        {
            private readonly Dictionary<string, object> _values;
            public Settings(Dictionary<string, object> values) { _values = values; }
            public T GetValidValue<T>(string key, T defaultValue = default(T))
                => _values.TryGetValue(key, out var v) ? (T)v : defaultValue;
            public T GetSettingValue<T>(string key, T defaultValue = default) => GetValidValue(key, defaultValue);
        }

        /// <summary>
        /// A later pair with the same key overwrites an earlier one.
        /// </summary>
        private static CUrlServiceValidatior Validator(params (string, object)[] values)
        {
            var d = new Dictionary<string, object>();
            foreach (var (k, v) in values) d[k] = v;
            return new CUrlServiceValidatior(new Settings(d));
        }

        // The URL validation of 070 (SOAP/WCF whitelist).
        [Fact]
        public void WsSecurityServiceIsServedOnlyWhenEnabled()
        {
            // With wsSecurityEnabled set to true, a .svc address is allowed. A REST path passes
            // even with no settings at all.
            Assert.True(Validator(("wsSecurityEnabled", true)).IsAllowedWSSecurityService("https://host/app/QuerySOA.svc"));
            Assert.True(Validator().IsAllowedWSSecurityService("https://host/app/Rest/Cases"));
        }

        // Error path: a disabled service is refused, and the error page is chosen by the request kind.
        [Fact]
        public void DisabledServicesAreRefused()
        {
            var v = Validator();
            Assert.False(v.IsAllowedWSSecurityService("https://host/app/cache.svc"));
            Assert.False(v.IsAllowedLegacyService("https://host/app/webservices/querysoa.asmx"));
            // Passing true picks the relative "../error.html", and false picks the app-root
            // "~/error.html".
            Assert.Equal("../error.html", v.GetErrorPageUrl(true));
            Assert.Equal("~/error.html", v.GetErrorPageUrl(false));
        }

        [Theory]
        [InlineData("https://host/app/scripts/app.js?v=1", false)]
        [InlineData("https://host/app/Rest/MaintenanceWindow/CustomizeMessage", false)]
        [InlineData("https://host/app/Rest/Cases", true)]
        public void MaintenanceWindowLetsThroughOnlyStaticFilesAndItsOwnPaths(string url, bool blocked)
        {
            // A result of true means blocked. A script file and the maintenance window's own path
            // pass, while another REST path is blocked.
            Assert.Equal(blocked, Validator().IsValidRequestToAvailability(url));
        }

        // Legacy cache endpoint: allowed on premises with the legacy flag off, refused in the cloud
        // unless the flag is on, and always refused under CloudFedramp.
        [Theory]
        [InlineData(false, false, "", true)]
        [InlineData(true, false, "", false)]
        [InlineData(true, true, "", true)]
        [InlineData(false, true, "CloudFedramp", false)]
        public void LegacyCacheEndpointFollowsCloudAndFlag(bool inCloud, bool legacyEnabled, string environment, bool allowed)
        {
            // Uses the keys EngineRunningInCloud, wsLegacyEnabled and ExecutionEnvironmentType.
            // For example, the second row, in the cloud with the flag off, refuses the cache URL.
            var v = Validator(("EngineRunningInCloud", inCloud), ("wsLegacyEnabled", legacyEnabled), ("ExecutionEnvironmentType", environment));
            Assert.Equal(allowed, v.IsAllowedLegacyService("https://host/app/webservices/cache"));
        }
    }
}
