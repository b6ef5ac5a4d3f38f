/*
 * Supplies server configuration to callers: business and environment parameters loaded through the
 * metadata manager, the project name, security and cache response headers, CORS and X-Frame
 * decisions, and the feature flags sent to clients. Environment parameters depend on the
 * environment type, which is read once from the info manager and kept in _currentEnvironmentType.
 * Response headers are built once under a lock into _requiredHeaders and rebuilt only after
 * CleanResponseHeadersDictionary clears them. The trusted sites, machine name and force-offline
 * flag are also kept once read. CORS and X-Frame decisions both compare request values against the
 * comma-separated CorsAllowOrigins environment parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.Services.Metadata;
using Prirenor.Settings;
using PrireNor.Configuration.Features;

namespace PrireNor.Configuration
{
    /// <summary>
    /// The attribute asks for a transient lifetime scope, so every lazily filled field below
    /// belongs to one instance rather than the process.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class ConfigurationManager : IConfigurationManager
    {
        /// <summary>
        /// Serves as the wildcard value of CorsAllowOrigins, the cached CORS answer, and the prefix
        /// and key that clear the header cache.
        /// </summary>
        public const string ALL_ACCESS = "*";
        public const string CORS_PREFIX = "*";
        /// <summary>
        /// Names the setting holding a ';'-separated list of absolute URIs; GetSitesTrustedDomains
        /// keeps only their hosts.
        /// </summary>
        public const string SITES_TRUSTED_SITES = "SitesDataOAuth2RedirectUri";
        public const string MOBILE_RESPONSE_HEADERS = "EnableMobileDiagnosticHeaders";
        public const string MOBILE_FORCE_OFFLINE = "ForceOffline";
        public const string HEADER_CLUSTER_SERVER_NAME = "PrirenorServerNode";
        public const string HEADER_MOBILE_FORCE_OFFLINE = "MobileForceOffline";
        /// <summary>
        /// Used only when the Content-Security-Policy setting is absent; the parts are joined with
        /// no separator beyond each trailing ';'.
        /// </summary>
        public const string DEFAULT_CONTENT_POLICY = "default-src 'self' data: blob:;" +
                                                         "script-src 'self' 'unsafe-inline' 'unsafe-eval';" +
                                                         "style-src 'self' 'unsafe-inline';" +
                                                         "img-src 'self' data: blob:;" +
                                                         "font-src * 'unsafe-inline' data: blob:;";
        public const string CSP_HEADER_NAME             = "Content-Security-Policy";
        /// <summary>
        /// These setting names are read through CSettingsFactory by the feature helpers at the end
        /// of the class.
        /// </summary>
        private const string MOBILE_INBOX_CARD_VIEW = "MobileInboxCardView";
        private const string MOBILE_INBOX_BY_PROCESS = "MobileInboxByProcess";
        private const string MAX_COLUMNS_ENABLED = "MaxColumnsEnabled";
        private const string OFFLINE_ERRORS_VIEW_ENABLED = "OfflineErrorsView";
        private const string MOBILE_ERROR_TRACES_ENABLED = "MobileErrorTraces";
        private const string MOBILE_SMART_INBOX_ENABLED = "MobileSmartInbox";
        private const string MOBILE_INBOX_REFRESH_BY_PN_ENABLED = "MobileInboxRefreshByPN";
        private const string MOBILE_LIVE_FILTERS = "MobileLiveFilters";
        private const string MOBILE_RETURN_TO_INBOX_WHEN_TASK_DONE = "MobileReturnToInboxWhenTaskDone";

        private readonly IMetadataManager _metadataManager;
        private readonly IMetadataRelationalFacade _relationalManager;
        private readonly IPrirenorInfoManager _infoManager;
        private readonly ICacheManager _cacheManager;
        private readonly IFeatureFacade _featureFacade;
        /// <summary>
        /// Holds the machine name, read on first use by IncludeMobileDiagnosticHeaders and kept for
        /// the instance.
        /// </summary>
        private string localServer;
        /// <summary>
        /// Null until first read; CleanResponseHeadersDictionary doesn't reset it, so a rebuilt
        /// header set reuses the first value.
        /// </summary>
        private bool? forceOffline;

        /// <summary>
        /// On first access, parses the info-manager text into EnvironmentType and caches it in the
        /// field shared with GetEnvironmentParams; Enum.Parse throws if the text is null or names
        /// no member.
        /// </summary>
        private EnvironmentType CurrentEnvironment
        {
            get
            {
                if (!_currentEnvironmentType.HasValue)
                {
                    _currentEnvironmentType = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), _infoManager.GetValue(PrirenorInfoKeys.EnvironmentType));
                }

                return _currentEnvironmentType.Value;
            }
        }


        public ConfigurationManager(IMetadataManager metadataManager, IPrirenorInfoManager infoManager, IMetadataRelationalFacade relationalManager, ICacheManager cacheManager, IFeatureFacade featureFacade)
        {
            _metadataManager = metadataManager;
            _infoManager = infoManager;
            _relationalManager = relationalManager;
            _cacheManager = cacheManager;
            _featureFacade = featureFacade;
        }

        /// <summary>
        /// Compares the enum member's name with each notification name, ignoring case, and returns
        /// null when none matches; the business configuration is fetched anew through
        /// GetBusinessParams on every call.
        /// </summary>
        public Notification GetNotification(NotificationType notificationType)
        {
            return GetBusinessParams().Notifications.FirstOrDefault(notification => notification.Name.Equals(notificationType.ToString(), StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Fills the shared environment-type field the same way as CurrentEnvironment, then asks
        /// the metadata manager for that environment's configuration, passing the cache manager
        /// along.
        /// </summary>
        public Prirenor.Metadata.Configuration.Environment.Environment GetEnvironmentParams()
        {
            if (!_currentEnvironmentType.HasValue)
            {
                _currentEnvironmentType = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), _infoManager.GetValue(PrirenorInfoKeys.EnvironmentType));
            }

            return _metadataManager.LoadEnvironmentConfiguration(_cacheManager, _currentEnvironmentType.Value);
        }

        public BusinessConfiguration GetBusinessParams()
        {
            return _metadataManager.LoadBusinessConfiguration(_cacheManager);
        }

        /// <summary>
        /// Returns the configured user-preferences form as text, or "0" when none is configured.
        /// </summary>
        public string GetUserPreferenceFormId()
        {
            var businessConfiguration = GetBusinessParams();
            int formId = 0;
            if (businessConfiguration.UserPreferencesForm.HasValue)
            {
                // Looks up the FORM row's numeric id for the configured value; a result of zero or
                // less falls back to the configured value's own string form.
                formId = _relationalManager.GetIdObject("FORM", "idForm", "guidForm", businessConfiguration.UserPreferencesForm.Value);
                if (formId <= 0)
                {
                    return businessConfiguration.UserPreferencesForm.Value.ToString();
                }

                return formId.ToString();
            }

            return "0";
        }

        /// <summary>
        /// Substitutes "Prirenor Project" when the stored name is null or empty.
        /// </summary>
        public string GetProjectName()
        {
            var projectName = _infoManager.GetValue(PrirenorInfoKeys.PROJECTNAME);
            return string.IsNullOrEmpty(projectName) ? "Prirenor Project" : projectName;
        }

        /// <summary>
        /// A null or empty name writes nothing and returns false, so the stored name can't be
        /// blanked through this method.
        /// </summary>
        public bool SetProjectName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            _infoManager.UpdateValue(PrirenorInfoKeys.PROJECTNAME, name);
            return true;
        }

        /// <summary>
        /// Builds the list only on the first call and ignores the settings passed to later calls
        /// for the rest of the instance's life.
        /// </summary>
        private List<string> GetSitesTrustedDomains(CAppSettings settings)
        {
            if (_sitesTrustedDomains == null)
            {
                _sitesTrustedDomains = new List<string>();
                var trustedSites = settings[SITES_TRUSTED_SITES];

                if (!string.IsNullOrWhiteSpace(trustedSites))
                {
                    foreach (var site in trustedSites.Split(';'))
                    {
                        try
                        {
                            _sitesTrustedDomains.Add(new Uri(site).Host);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            return _sitesTrustedDomains;
        }

        #region Headers

        /// <summary>
        /// A null value means the headers were never built or were cleared.
        /// </summary>
        private System.Collections.Generic.IReadOnlyDictionary<string, string> _requiredHeaders;
        private readonly object headersLock = new object();
        private List<string> _sitesTrustedDomains;
        private EnvironmentType? _currentEnvironmentType;

        /// <summary>
        /// Double-checked locking makes concurrent first callers build the dictionary once; the
        /// settings of whichever caller builds it decide its contents until the next clear.
        /// </summary>
        public System.Collections.Generic.IReadOnlyDictionary<string, string> GetRequiredHeaders(CAppSettings settings)
        {
            if (_requiredHeaders == null)
            {
                lock (headersLock)
                {
                    if (_requiredHeaders == null)
                    {
                        _requiredHeaders = LoadRequiredHeaders(settings);
                    }
                }
            }
            return _requiredHeaders;
        }

        /// <summary>
        /// Clears the header cache only when the prefix is "*" or "Environment" and the key is "*";
        /// the next GetRequiredHeaders call rebuilds it.
        /// </summary>
        public void CleanResponseHeadersDictionary(string command, string prefix, string key)
        {
            if (prefix == ALL_ACCESS || prefix == "Environment")
            {
                if (key == ALL_ACCESS)
                {
                    _requiredHeaders = null;
                }
            }
        }

        /// <summary>
        /// The same list instance is returned on every call.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<string> _blockedHeaders = new List<string> {
            "Server",
            "X-AspNet-Version",
            "X-Powered-By"
        };

        public System.Collections.Generic.IReadOnlyList<string> GetBlockedHeaders()
        {
            return _blockedHeaders;
        }

        /// <summary>
        /// Starts from four fixed headers, taking the CSP value from settings; Permissions-Policy
        /// and the two mobile diagnostic headers are added only when their settings ask for them.
        /// </summary>
        private System.Collections.Generic.IReadOnlyDictionary<string, string> LoadRequiredHeaders(CAppSettings settings)
        {
            var headers = new Dictionary<string, string>
            {
                {"X-Content-Type-Options", "nosniff"},
                {"X-XSS-Protection", "1; mode=block"},
                {CSP_HEADER_NAME, settings.GetValue(CSP_HEADER_NAME, DEFAULT_CONTENT_POLICY)},
                {"Referrer-Policy", "no-referrer"},
            };

            AddHeaderPermissionPolicy(settings, headers);

            if (IsSettingEnabled(settings, MOBILE_RESPONSE_HEADERS, false))
            {
                IncludeMobileDiagnosticHeaders(settings, headers);
            }

            return headers;
        }

        /// <summary>
        /// An empty or missing PermissionsPolicy setting leaves the header out entirely.
        /// </summary>
        private static void AddHeaderPermissionPolicy(CAppSettings settings, Dictionary<string, string> headers)
        {
            if (!string.IsNullOrEmpty(settings["PermissionsPolicy"]))
            {
                headers.Add("Permissions-Policy", settings["PermissionsPolicy"]);
            }
        }

        private void IncludeMobileDiagnosticHeaders(CAppSettings settings, Dictionary<string, string> headers)
        {
            if (localServer == null)
            {
                localServer = global::System.Environment.MachineName;
            }

            if (!forceOffline.HasValue)
            {
                forceOffline = IsSettingEnabled(settings, MOBILE_FORCE_OFFLINE, false);
            }

            headers.Add(HEADER_CLUSTER_SERVER_NAME, localServer);
            // A bool? holding a value formats as "True" or "False".
            headers.Add(HEADER_MOBILE_FORCE_OFFLINE, forceOffline.ToString());
        }

        private static bool IsSettingEnabled(CAppSettings settings, string settingName, bool defaultValue)
        {
            return settings.GetValue<bool>(settingName, defaultValue);
        }

        /// <summary>
        /// Creates a new dictionary on every call, so callers may change it freely.
        /// </summary>
        public void IncludeCacheControlHeaders(out System.Collections.Generic.Dictionary<string, string> cacheHeaders)
        {
            cacheHeaders = new Dictionary<string, string> {
                {
                    "Cache-Control",
                    "no-cache, no-store"
                },
                {
                    "Pragma",
                    "no-cache"
                }
            };
        }

        #endregion

        /// <summary>
        /// Returns whether the X-Frame header should be sent. It returns false when the referrer
        /// equals a trusted-site host, when CorsAllowOrigins is "*", or when the referrer is listed
        /// there. It returns true when CorsAllowOrigins is blank or doesn't list the referrer.
        /// </summary>
        public bool IncludeXFrameHeader(string referrer, CAppSettings settings)
        {
            if (GetSitesTrustedDomains(settings).Contains(referrer))
            {
                return false;
            }

            string corsProperty = GetEnvironmentParams().Params.CorsAllowOrigins;
            if (string.IsNullOrWhiteSpace(corsProperty))
            {
                return true;
            }

            if (corsProperty.Equals(ALL_ACCESS))
            {
                return false;
            }

            List<string> currentUrls = new List<string>(corsProperty.Split(','));
            if (currentUrls.Contains(referrer))
            {
                return false;
            }

            if (currentUrls.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a "*" result is cached, so origin-specific answers are recomputed on every call
        /// while the cache is empty.
        /// </summary>
        public string GetCORSHeaders(string origin, string server)
        {
            var headerCORS = _cacheManager.GetData<string>("CORS", ALL_ACCESS);
            if (headerCORS == null)
            {
                headerCORS = CalculateCORSHeader(origin, server);

                // To avoid the case when some other domain creates the cache and prevents the valid domain to get the correct redirect.
                if (ALL_ACCESS.Equals(headerCORS))
                {
                    _cacheManager.Add("CORS", ALL_ACCESS, headerCORS);
                }
            }

            return headerCORS;
        }

        /// <summary>
        /// Authority holds the host plus the port when it isn't the scheme's default; text that
        /// doesn't parse as an absolute URI is returned unchanged.
        /// </summary>
        private string GetDomain(string origin)
        {
            Uri myUri;
            if (Uri.TryCreate(origin, UriKind.Absolute, out myUri))
            {
                return myUri.Authority;
            }
            return origin;
        }

        public string CalculateCORSHeader(string origin, string server)
        {
            string headerCORS;
            string corsProperty = GetEnvironmentParams().Params.CorsAllowOrigins;
            if (string.IsNullOrWhiteSpace(corsProperty) || corsProperty.Equals(ALL_ACCESS))
            {
                headerCORS = ALL_ACCESS;
            }
            else
            {
                List<string> acceptedUris = new List<string>(corsProperty.Split(','));
                string originHost = GetDomain(origin);
                if (acceptedUris.Contains(origin))
                {
                    headerCORS = origin;
                }
                else if (acceptedUris.Contains(originHost))
                {
                    headerCORS = origin;
                }
                else if (acceptedUris.Count > 0)
                {
                    headerCORS = server;
                }
                else
                {
                    headerCORS = ALL_ACCESS;
                }
            }
            return headerCORS;
        }

        /// <summary>
        /// Reads each flag from settings, then builds a dictionary keyed by EFeatures member names.
        /// Each entry holds a nested dictionary with an "enabled" value; userService is always
        /// reported as enabled under "v1".
        /// </summary>
        public IReadOnlyDictionary<string, object> GetPrirenorFeatures()
        {
            int maxcolumnsValue = GetMaxColumnsValue();
            bool offlineErrorsValue = GetOfflineErrorsViewValue();
            bool mobileSmartInbox = GetMobileSmartInboxValue();
            bool mobileErrorTracesEnabled = GetMobileErrorTracesValue();
            bool mobileInboxRefreshByPN = GetMobileInboxRefreshByPNValue();
            bool mobileLiveFilters = GetMobileLiveFilterValue();
            bool mobileReturnToInboxWhenTaskDone = GetMobileReturnToInboxWhenTaskDoneValue();
            var biService = new Dictionary<string, object>();
            biService.Add(EFeatures.mobileAnalyticsSolution.ToString(), _featureFacade.MobileAnalyticsSolution.Properties);
            biService.Add(EFeatures.pushNotifications.ToString(), _featureFacade.PushNotifications.Properties);

            biService.Add(EFeatures.userService.ToString(), new Dictionary<string, object>()
            {
                {
                    "v1", new Dictionary<string, object>()
                    {
                        {
                            "enabled",
                            true
                        }
                    }
                }
            });

            // With a setting of 5, this gives enabled true and value 5; a setting of 0, the
            // default, or any negative number reports enabled false.
            biService.Add(EFeatures.maxColumnsEnabled.ToString(), new Dictionary<string, object>()
            {
                {
                    "enabled",
                    (maxcolumnsValue > 0)
                },
                {
                    "value",
                    maxcolumnsValue
                }
            });

            biService.Add(EFeatures.offlineErrorsView.ToString(), new Dictionary<string, object> {
                {
                    "enabled",
                    offlineErrorsValue
                }
            });

            biService.Add(EFeatures.mobileErrorTraces.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    mobileErrorTracesEnabled
                }
            });
            biService.Add(EFeatures.mobileInboxCardView.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    GetMobileInboxCardViewValue()
                }
            });
            biService.Add(EFeatures.mobileInboxByProcess.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    GetMobileInboxByProcessValue()
                }
            });

            biService.Add(EFeatures.mobileSmartInbox.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    mobileSmartInbox
                }
            });

            biService.Add(EFeatures.mobileInboxRefreshByPN.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    mobileInboxRefreshByPN
                }
            });

            biService.Add(EFeatures.mobileLiveFilters.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    mobileLiveFilters
                }
            });

            biService.Add(EFeatures.mobileReturnToInboxWhenTaskDone.ToString(), new Dictionary<string, object>
            {
                {
                    "enabled",
                    mobileReturnToInboxWhenTaskDone
                }
            });
            
            return biService;
        }

        private bool GetMobileInboxCardViewValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_INBOX_CARD_VIEW, false);
        }

        private bool GetMobileInboxByProcessValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_INBOX_BY_PROCESS, false);
        }

        private bool GetMobileSmartInboxValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_SMART_INBOX_ENABLED, false);
        }

        private bool GetMobileInboxRefreshByPNValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_INBOX_REFRESH_BY_PN_ENABLED, false);
        }

        /// <summary>
        /// Unlike most flags here, live filters default to true when the setting is absent;
        /// return-to-inbox below does the same.
        /// </summary>
        private bool GetMobileLiveFilterValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_LIVE_FILTERS,true);
        }

        private bool GetMobileReturnToInboxWhenTaskDoneValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<bool>(MOBILE_RETURN_TO_INBOX_WHEN_TASK_DONE, true);
        }

        private int GetMaxColumnsValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue<int>(MAX_COLUMNS_ENABLED, 0);
        }

        private bool GetOfflineErrorsViewValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue(OFFLINE_ERRORS_VIEW_ENABLED, false);
        }

        private bool GetMobileErrorTracesValue()
        {
            return Prirenor.Settings.CSettingsFactory.GetValue(MOBILE_ERROR_TRACES_ENABLED, false);
        }
    }
}
