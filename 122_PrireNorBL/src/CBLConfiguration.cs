using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using PrireNor.Authentication.Service;
using PrireNor.Configuration;
using PrireNor.Defs;
using Prirenor.MD.PersistenceServices.Util;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the configuration: loads the business and environment options
    /// (066's configuration manager) into the application settings (051); keeps the remote user and
    /// the single-user login that 100's authentication reads from those settings.
    /// </summary>
    public class CBLConfiguration : IBLConfiguration
    {
        /// <summary>
        /// Reads the business and environment options and hands them to the settings
        /// (the same steps as 050's CGlobalCacheManager.ReloadSettings).
        /// </summary>
        private void LoadSettings()
        {
            IConfigurationManager configurationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IConfigurationManager>.Service;
            SetParametersToHashTable(configurationManager.GetBusinessParams(), configurationManager.GetEnvironmentParams());
        }

        private static void AddParameter(Hashtable htParameters, string key, string value)
        {
            if (!string.IsNullOrEmpty(key) && value != null)
            {
                htParameters[key] = value;
            }
        }

        public string GetPrirenorInfoValue(PrireNorInfoKey cInfoKey)
        {
            // The PrirenorInfo table is read (and cached) by 095's environment services.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IEnvironmentServices>.Service.GetPrirenorInfoValue(cInfoKey.ToString());
        }

        public bool UseDefaultRemoteUserParam()
        {
            return !_remoteUserForced;
        }

        public bool CanUseRemoteUserInternalParam()
        {
            // Only users kept by the product itself (its own authentication, 100) can be signed in as the remote user.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentAuthenticationType() == Prirenor.MD.Services.Forms.EAuthenticationType.PrireNor;
        }

        public void LoadSettingsForAppWeb(System.Web.HttpServerUtility oServer)
        {
            LoadSettings();
        }

        public void LoadSettingsForAppWeb(string machineName)
        {
            LoadSettings();
        }

        public void LoadSettingsForScheduler(string sSchedulerServiceName)
        {
            LoadSettings();
        }

        public void CheckDefaultRemoteUserParam(System.Web.HttpServerUtility oServer)
        {
            // Remembers the configured remote user; unless another one is forced, the settings hold it.
            RememberDefaultRemoteUser();
            if (!_remoteUserForced)
            {
                CSettingsFactory.Settings[RemoteUserKey] = _defaultRemoteUser;
            }
        }

        public void OverrideDefaultRemoteUserParam(string fullUserName, System.Web.HttpServerUtility oServer)
        {
            // The user ("domain\\name", or empty for none) 100's authentication signs in from now on.
            RememberDefaultRemoteUser();
            CSettingsFactory.Settings[RemoteUserKey] = fullUserName;
            _remoteUserForced = true;
        }

        public void RemoveRemoteUserForced()
        {
            RememberDefaultRemoteUser();
            CSettingsFactory.Settings[RemoteUserKey] = _defaultRemoteUser;
            _remoteUserForced = false;
        }

        public Hashtable SetParametersToHashTable(BusinessConfiguration businessOptions, Prirenor.Metadata.Configuration.Environment.Environment environmentOptions)
        {
            // The business options are added to the application settings under their own names
            // ("GlobalCulture", "GroupByCaseNumber", ... as CSettingsFactory.Settings is read), followed
            // by the environment's custom values.
            Hashtable htParameters = new Hashtable();
            if (businessOptions != null)
            {
                AddParameter(htParameters, "GlobalCulture", businessOptions.GlobalCulture);
                AddParameter(htParameters, "DefaultLanguage", businessOptions.DefaultLanguage);
                AddParameter(htParameters, "GroupByCaseNumber", businessOptions.GroupByCaseNumber.ToString());
                AddParameter(htParameters, "EnableReadOnlyModeForAssignationTypeEveryone", businessOptions.EnableReadOnlyModeForAssignationTypeEveryone.ToString());
                AddParameter(htParameters, "AlwaysEnableReleaseButtonOnReadOnlyMode", businessOptions.AlwaysEnableReleaseButtonOnReadOnlyMode.ToString());
                AddParameter(htParameters, "UserPreferencesForm", businessOptions.UserPreferencesForm?.ToString());
            }
            if (environmentOptions != null && environmentOptions.Customs != null)
            {
                foreach (KeyValuePair<string, string> custom in environmentOptions.Customs)
                {
                    AddParameter(htParameters, custom.Key, custom.Value);
                }
            }
            CSettingsFactory.Initialize(htParameters);
            return htParameters;
        }

        public void ReloadApplicationSettings(string command, string prefix, string key)
        {
            // Handler of CRemoteCache.ApplicationRefreshEvent: a full refresh ("*") or one of the
            // environment settings (prefix "Environment", as 066's ConfigurationManager listens to) reloads them.
            if (prefix == "*" || prefix == "Environment")
            {
                if (key == "*")
                {
                    CSettingsFactory.Clean();
                    LoadSettings();
                }
            }
        }

        public void UpdateByPassLogin()
        {
            // With a single enabled user the login is skipped (100 reads ONE_USER_IN_DATABASE).
            int enabledUsers = BLData.Int("SELECT COUNT(*) FROM WFUSER WHERE enabled = @enabled", "@enabled", 1);
            CSettingsFactory.Settings["ONE_USER_IN_DATABASE"] = (enabledUsers == 1).ToString().ToLowerInvariant();
        }

        public void Dispose()
        {
        }

        /// <summary>The application setting 100's authentication signs the remote user in from.</summary>
        private const string RemoteUserKey = "REMOTE_USER";

        private static string _defaultRemoteUser;

        private static bool _remoteUserForced;

        private static void RememberDefaultRemoteUser()
        {
            if (_defaultRemoteUser == null)
            {
                _defaultRemoteUser = CSettingsFactory.Settings[RemoteUserKey] ?? string.Empty;
            }
        }
    }
}
