/*
 * Decides, from the request URL and settings, whether a request may reach a web service, whether
 * it counts toward availability checks, and which error page to send. The URL tests are substring,
 * suffix or regex checks against fixed lists. Settings are read through ISettingsValueService
 * using literal keys that equal CSetting values, so renaming a key means changing both places.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Interfaces.Settings;
using Prirenor.Injection.Attributes;

using PrireNor.Defs.Extensions;
using PrireNor.Defs.Settings.Environment;

namespace PrireNor.Defs.Validations.Url
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CUrlServiceValidatior : IUrlServiceValidatior
    {
        #region Atts

        /// <summary>
        /// Paths that stay reachable during a maintenance window. Any URL that contains one of
        /// them, ignoring case, is excluded from availability.
        /// </summary>
        private static readonly IEnumerable<string> URI_REQUIRED_MAINTENANCE_WINDOW =
            new List<string>
            {
                "Rest/MaintenanceWindow/CustomizeMessage",
                "new-workportal",
                "Api/Authentication/PrirenorConfig",
                "Rest/Util/Features",
                "Rest/Multilanguage/Client",
                "Api/Authentication/ReadUserCookies",
                "Api/Theme/Current/Logo"
            };

        private static readonly IEnumerable<string> URI_PART_WS_SECURITY_SERVICES =
            new List<string>
            {
                "workflowenginesoa.svc",
                "entitymanagersoa.svc",
                "querysoa.svc",
                "cache.svc"
            };

        private static readonly IEnumerable<string> URI_PART_LEGACY_SERVICES =
            new List<string>
            {
                "webservices/workflowenginesoa",
                "webservices/entitymanagersoa",
                "webservices/querysoa"
            };

        private static readonly IEnumerable<string> URI_END_WITH_LEGACY_SERVICES =
            new List<string>
            {
                "webservices/",
                "webservices"
            };

        private const string ENDPOINT_CACHE_SERVICE = "webservices/cache";

        private const string SVC_EXTENSION = ".svc";

        /// <summary>
        /// The folder group may repeat zero times and the dot matches any character. As a result, a
        /// match only needs the URL to end in some character followed by "asm" or "asmx", as in
        /// "/app/Service.asmx".
        /// </summary>
        private const string REGEX_ASMX = "(/SOAPservices/|/WebServices/)*.asmx?$";

        /// <summary>
        /// Matches a URL that contains a dot plus one of these extensions anywhere, so
        /// "main.js?v=1" and ".json" both match. It also matches a URL ending in "~/".
        /// </summary>
        private const string REGEX_FILTER_STATIC_FILES =
            "^(.*?\\.(js|css|svg|woff|jpg|ttf|png|html|ico).*)|~\\/$";

        private const string STATIC_ERROR_PAGE = "error.html";
        private const string HTTP_PROTOCOL = "http";

        private readonly ISettingsValueService _settingValueService;
        #endregion

        public CUrlServiceValidatior(ISettingsValueService settingValueService)
        {
            _settingValueService = settingValueService;
        }

        public bool IsAllowedWSSecurityService(string requestUrl)
        {
            var isDisableService =
                URI_PART_WS_SECURITY_SERVICES.Exists(
                    x => requestUrl.Contains(x, System.StringComparison.OrdinalIgnoreCase));

            var isEnableService = _settingValueService.GetValidValue("wsSecurityEnabled", false);

            // The request is blocked only when the URL names one of the .svc services and
            // wsSecurityEnabled is false. For example, "/app/QuerySOA.svc" with the setting off
            // returns false.
            return (!isDisableService || isEnableService);
        }

        /// <summary>
        /// Determines whether [is allowed legacy service] [the specified request URI].
        /// </summary>
        /// <param name="requestUrl">The request URI.</param>
        public bool IsAllowedLegacyService(string requestUrl)
        {
            var isEnableService = _settingValueService.GetValidValue("wsLegacyEnabled", false);
            var isDisableLegacyService =
                URI_PART_LEGACY_SERVICES.Exists(
                    x => requestUrl.Contains(x, System.StringComparison.OrdinalIgnoreCase)) ||
                URI_END_WITH_LEGACY_SERVICES.Exists(
                    x => requestUrl.EndsWith(x, System.StringComparison.OrdinalIgnoreCase));
            var endPointExist = requestUrl.Contains(ENDPOINT_CACHE_SERVICE, System.StringComparison.OrdinalIgnoreCase);

            // Unlike the other tests, this Contains call takes no comparison, so an upper-case
            // ".SVC" is not treated as a service URL.
            var isWSService = requestUrl.Contains(SVC_EXTENSION);

            var environment = _settingValueService.GetValidValue("ExecutionEnvironmentType", string.Empty);
            var isCloudFedramp = environment.Equals(EExecutionEnvironmentSetting.CloudFedramp.GetDescription(),
                StringComparison.OrdinalIgnoreCase);

            var isInCloud = _settingValueService.GetValidValue("EngineRunningInCloud", false);
            // Worked cases: "/app/webservices/querysoa" is a legacy path, so it passes only when
            // wsLegacyEnabled is true outside CloudFedramp. "/app/webservices/cache" is the cache
            // endpoint, and it passes outside CloudFedramp when the setting is on or the engine is
            // not in the cloud. A URL that matches neither list always passes.
            return isWSService ||
                (!isDisableLegacyService && !endPointExist) ||
                (isDisableLegacyService && isEnableService && !isCloudFedramp) ||
                (endPointExist && !isCloudFedramp && (isEnableService || !isInCloud));
        }

        public bool IsRequestWSSecurityService(string applicationUrl)
        {
            var match = new Regex(REGEX_ASMX).Match(applicationUrl);
            return match.Success;
        }

        public bool IsValidRequestToAvailability(string requestUrl)
        {
            var matchStaticFile = Regex.Match(requestUrl, REGEX_FILTER_STATIC_FILES,
                RegexOptions.IgnoreCase);

            var requiredMaintenanceWindow = URI_REQUIRED_MAINTENANCE_WINDOW.Exists(
                        x => requestUrl.Contains(x, System.StringComparison.OrdinalIgnoreCase));
            // True only for URLs that are not static files and are outside the maintenance list.
            // For example, "/app/main.js" gives false.
            var result = (!matchStaticFile.Success && !requiredMaintenanceWindow);

            return result;
        }

        public string GetErrorPageUrl(bool isRequestWSSecurityService)
        {
            string result = "~/" + STATIC_ERROR_PAGE;
            if (isRequestWSSecurityService)
            {
                // Service requests get a path one level up instead of the app-root "~/" form.
                result = "../" + STATIC_ERROR_PAGE;
            }
            else if (_settingValueService.GetValidValue("IsTrialEnvironment", false))
            {
                string protocol = _settingValueService.GetValidValue("PROTOCOL", HTTP_PROTOCOL);
                string port = _settingValueService.GetValidValue("LPORT", string.Empty);
                string appName = _settingValueService.GetValidValue("APP_NAME", string.Empty);
                string serverName = _settingValueService.GetValidValue("SERVER_NAME", string.Empty);
                port = string.IsNullOrEmpty(port) ? string.Empty : ":" + port;
                result = protocol + "://" + serverName + port + appName + "/" + STATIC_ERROR_PAGE;
            }
            return result;
        }
    }
}
