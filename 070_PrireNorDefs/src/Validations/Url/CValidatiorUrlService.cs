/*
 * Decides from substrings of a request URL, and from settings read through ISettingValueService,
 * whether a web-service request may proceed. IsAllowedWSSecurityService refuses the listed
 * services unless wsSecurityEnabled holds a valid true. IsAllowedLegacyService gates the legacy
 * and cache endpoints on wsLegacyEnabled, ExecutionEnvironmentType and EngineRunningInCloud. Most
 * matching uses case-insensitive Contains.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs.Extensions;
using PrireNor.Defs.Settings;
using PrireNor.Defs.Settings.Environment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Defs.Validations.Url
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CValidatiorUrlService : IValidatiorUrlService
    {
        private const string ENDPOINT_CACHE_SERVICE = "webservices/cache";
        private const string SVC_EXTENSION = ".svc";
        private readonly ISettingValueService _settingValueService;

        #region Fields

        private static readonly IEnumerable<string> URI_PART_WS_SECURITY_SERVICES = new List<string>()
        {
            "workflowenginesoa.svc",
            "entitymanagersoa.svc",
            "querysoa.svc",
            "cache.svc"
            
        };

        private static readonly IEnumerable<string> URI_PART_LEGACY_SERVICES = new List<string>()
        {
            "webservices/workflowenginesoa",
            "webservices/entitymanagersoa",
            "webservices/querysoa"
        };

        #endregion

        public CValidatiorUrlService(ISettingValueService settingValueService)
        {
            _settingValueService = settingValueService;
        }

        /// Validate if the current access is valid in the environment.
        public bool IsAllowedWSSecurityService(string requestUrl)
        {
            // A substring match, so the listed name counts wherever it appears in the URL,
            // including its path or query.
            var isWsSecurityService = URI_PART_WS_SECURITY_SERVICES.Exists(x => requestUrl.Contains(x, StringComparison.OrdinalIgnoreCase));
            // A missing or invalid setting falls back to false, so the listed services are refused
            // unless the setting is explicitly true.
            var wsSecurityEnabled = _settingValueService.GetValidValue<bool>(nameof(Prirenor.Settings.CPrirenorSettings.wsSecurityEnabled));

            return !isWsSecurityService || wsSecurityEnabled;
        }

        /// Validate if the current access is valid in the environment for use the legacy WS.
        public bool IsAllowedLegacyService(string requestUrl)
        {
            var wsLegacyEnabled = _settingValueService.GetValidValue<bool>(nameof(Prirenor.Settings.CPrirenorSettings.wsLegacyEnabled));
            var isLegacyService = URI_PART_LEGACY_SERVICES.Exists(x => requestUrl.Contains(x, StringComparison.OrdinalIgnoreCase));
            var isCacheService = requestUrl.Contains(ENDPOINT_CACHE_SERVICE, StringComparison.OrdinalIgnoreCase);
            // Case-sensitive, unlike the other tests, so an upper-case .SVC does not count.
            var isNetFrameworkService = requestUrl.Contains(SVC_EXTENSION);

            // The empty-string default never equals the CloudFedramp description, so a missing
            // setting counts as not cloud.
            var isEngineRunningCloudSettingEnabled = _settingValueService.GetValidValue<string>(nameof(Prirenor.Settings.CPrirenorSettings.ExecutionEnvironmentType), string.Empty)
                .Equals(EExecutionEnvironmentSetting.CloudFedramp.GetDescription(), StringComparison.OrdinalIgnoreCase);

            var isEngineRunningCloudSettingDefined = _settingValueService.GetValidValue<bool>(nameof(Prirenor.Settings.CPrirenorSettings.EngineRunningInCloud));

            // Legacy service URLs pass only outside CloudFedramp and with wsLegacyEnabled true.
            var isAllowedToLegacyService = isLegacyService && !isEngineRunningCloudSettingEnabled && wsLegacyEnabled;

            // Example: a URL containing webservices/cache, not CloudFedramp, with wsLegacyEnabled
            // false and EngineRunningInCloud false, passes here. With EngineRunningInCloud true,
            // it is refused unless wsLegacyEnabled is true.
            var isLegacyCacheService = isCacheService && !isEngineRunningCloudSettingEnabled && (wsLegacyEnabled || !isEngineRunningCloudSettingDefined);

            // Any URL containing .svc returns true here, and any URL that is neither legacy nor
            // cache also passes. Only the legacy and cache endpoints are blocked.
            return isNetFrameworkService || !(isLegacyService || isCacheService) || isAllowedToLegacyService || isLegacyCacheService;
        }
    }
}
