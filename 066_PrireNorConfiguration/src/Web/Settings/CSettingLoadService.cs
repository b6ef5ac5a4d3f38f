/*
 * Loads remote settings as an injectable instance, reading its own configuration through the
 * settings value service instead of the app settings collection, and adds two startup helpers.
 * LoadRemoteSettings tries the REST endpoint first and then the Azure table, logging a REST
 * failure and going on, but logging and throwing on a table failure.
 * LoadPrirenorDiagnosticsSettings copies diagnostics values into the static DiagnosticsSettings.
 * SetMachineKeyConfiguration derives validation and decryption keys from a seed and writes them
 * into the running application's machineKey section through reflection. Virtual getters wrap every
 * access to the environment, the network and storage, so a subclass can replace them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Defs;
using PrivaTo.Cloud;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Workspace;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection.Attributes;

namespace PrireNor.Configuration.Web.Settings
{
    // The sibling namespace PrireNor.Configuration.Web.Uri and the class PrireNor.Configuration.ConfigurationManager hide these two.
    using ConfigurationManager = System.Configuration.ConfigurationManager;
    using Uri = System.Uri;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CSettingLoadService : ISettingLoadService
    {
        /// <summary>
        /// This setting's value is rewritten by StringConnectionUtil; unlike the static loader, the
        /// name comparisons here are ordinal and case-sensitive.
        /// </summary>
        private const string CONNECTION_STRING_SETTING_NAME = "DSNDB";
        private const string PARTITION_KEY_PROPERTY_NAME = "PartitionKey";
        private const string CONFIG_KEY_PROPERTY = "configKey";
        private const string CONFIG_VALUE_PROPERTY = "configValue";
        private const string LOCALHOST_SERVER_NAME = "localhost";
        private const string PRIRENOR_LB_VARIABLE_NAME = "PrirenorLBCloud";
        private const string PRIRENOR_SECRET_KEY_VARIABLE_NAME = "PrirenorCloudSecretKey";
        private const string BASIC_AUTHENTICATION_HEADER = "Basic";
        private const string ENVIRONMENT_SETTINGS_NAME = "EnvironmentSettings";

        private readonly ISettingsValueService _settingValue;
        private readonly IEventLogService _eventLogService;
        private readonly ICacheManager _cacheManager;
        private readonly IMetadataManager _metadataManager; 
        /// <summary>
        /// This instance is created once per object and used by the table loader; the REST loader
        /// builds a fresh one for each match.
        /// </summary>
        private readonly StringConnectionUtil _stringConnectionUtil;

        public CSettingLoadService(ISettingsValueService settingValue, IEventLogService eventLogService, ICacheManager cacheManager, IMetadataManager metadataManager)
        {
            _settingValue = settingValue;
            _eventLogService = eventLogService;
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
            _stringConnectionUtil = new StringConnectionUtil();
        }
        /// <summary>
        /// Loads the remote settings.
        /// </summary>
        public Dictionary<string, string> LoadRemoteSettings()
        {
            var settings = new Dictionary<string, string>();
            Exception exception = null;

            // An empty string is passed as the fallback, so an unset base address skips the REST
            // load entirely.
            if (!string.IsNullOrEmpty(_settingValue.GetValidValue("CloudEndpointSettingsLoaderBase", string.Empty)))
            {
                exception = LoadSettingsFromRunWebApp(settings);
            }

            // A REST failure is logged and cleared, so the table load still runs and keeps any
            // entries added before the failure.
            if (exception != null)
            {
                _eventLogService.WriteErrorInEventLog("Error loading CloudRun settings for the BPM engine. Caused by " + exception.Message + "\n\n" + exception.StackTrace);
                exception = null;
            }

            var settingsConnectionString = _settingValue.GetValidValue("EnvironmentSettingsConnectionString", string.Empty);

            if (!string.IsNullOrEmpty(settingsConnectionString))
            {
                exception = LoadSettingsFromTableStorage(settingsConnectionString, settings);
            }


            // A table failure is fatal: the details go to the event log, and the thrown exception
            // carries no inner exception.
            if (exception != null)
            {
                _eventLogService.WriteErrorInEventLog("Error loading TableStorage settings for the BPM engine. Caused by " + exception.Message + "\n\n" + exception.StackTrace);
                throw new Exception("Unable to load environment configuration settings, please contact your environment's manager");
            }

            return settings;
        }

        /// <summary>
        /// Loads the settings from the web app CloudRun from rest.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public Exception LoadSettingsFromRunWebApp(Dictionary<string, string> settings)
        {
            // Errors from the HTTP call, JSON parsing or missing properties are returned to
            // LoadRemoteSettings rather than thrown.
            try
            {              

                var client = GetWebAppClientSettings();
                var lbSettingValue = GetPrirenorLBCloudEnvironmentVariable();
                var secretKey = GetPrirenorCloudSecretKeyEnvironmentVariable();

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(BASIC_AUTHENTICATION_HEADER, secretKey);

                // The {0} slot receives the first virtual path segment and {1} the PrirenorLBCloud
                // value, or localhost when that value is empty.
                var url = string.Format(_settingValue.GetValidValue("CloudEndpointSettingsLoader", string.Empty), GetApplicationVirtualPath().Split('/')[1], string.IsNullOrEmpty(lbSettingValue) ? LOCALHOST_SERVER_NAME : lbSettingValue);
                
                var jsonArraySettings = JsonConvert.DeserializeObject<JArray>(client.GetAsync(url).Result.Content.ReadAsStringAsync().Result);

                foreach (JToken jsonSetting in jsonArraySettings)
                {
                    var setting = (JObject)jsonSetting;

                    var settingName = setting[CONFIG_KEY_PROPERTY].Value<string>();
                    var settingValue = setting[CONFIG_VALUE_PROPERTY].Value<string>();

                    // Only the exact name DSNDB is converted; a differently cased name is stored
                    // unchanged.
                    if (settingName.Equals(CONNECTION_STRING_SETTING_NAME))
                    {
                        settingValue = new StringConnectionUtil().ConnectionFromDataSource(settingValue);
                    }

                    settings[settingName] = settingValue;
                }
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        /// <summary>
        /// Loads the settings from the azure storage table.
        /// </summary>
        /// <param name="applicationVirtualPath">The app virtual path.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        public Exception LoadSettingsFromTableStorage(string applicationVirtualPath, IDictionary<string, string> settings)
        {
            try
            {
                // For /Engine/Sub, index 1 is Engine, which becomes the partition key filtered on
                // below.
                var appPath = GetApplicationVirtualPath().Split('/')[1];
                 
                var table = GetSettingsTableStorage();
                
                TableContinuationToken token = null;

                var query = new TableQuery<TableStorageSetting>().Where(TableQuery.GenerateFilterCondition(PARTITION_KEY_PROPERTY_NAME, "eq", appPath)); //Instance of the application

                // Segments are read until the service returns no continuation token, so all rows
                // in the partition end up in the dictionary, with later rows overwriting
                // same-named earlier ones.
                do
                {
                    var prev = table.ExecuteQuerySegmented(query, token);

                    token = prev.ContinuationToken;

                    foreach (var setting in prev.Results)
                    {
                        var settingValue = setting.SettingValue;

                        if (setting.RowKey.Equals(CONNECTION_STRING_SETTING_NAME))
                        {
                            settingValue = _stringConnectionUtil.ConnectionFromDataSource(settingValue);
                        }

                        settings[setting.RowKey] = settingValue;
                    }

                } while (token != null);
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        /// <summary>
        /// Both loaders take the segment after the first '/' from this value, so an override
        /// changes the endpoint URL and the table partition together.
        /// </summary>
        public virtual string GetApplicationVirtualPath()
        {
            return HostingEnvironment.ApplicationVirtualPath;
        }

        /// <summary>
        /// The base address comes from the same setting that gates the REST load, and the 10000
        /// millisecond timeout means ten seconds.
        /// </summary>
        public virtual HttpClient GetWebAppClientSettings()
        {
            return new HttpClient()
            {
                BaseAddress = new Uri(_settingValue.GetValidValue("CloudEndpointSettingsLoaderBase", string.Empty)),
                Timeout = new TimeSpan(0, 0, 0, 0, 10000)
            };
        }

        /// <summary>
        /// A malformed connection string makes Parse throw; inside the table loader that error
        /// comes back as its returned exception.
        /// </summary>
        public virtual CloudTable GetSettingsTableStorage()
        {
            return CloudStorageAccount.Parse(_settingValue.GetValidValue("EnvironmentSettingsConnectionString", string.Empty)).CreateCloudTableClient().GetTableReference(ENVIRONMENT_SETTINGS_NAME);
        }

        public virtual string GetPrirenorLBCloudEnvironmentVariable()
        {
            return Environment.GetEnvironmentVariable(PRIRENOR_LB_VARIABLE_NAME);
        }

        public virtual string GetPrirenorCloudSecretKeyEnvironmentVariable()
        {
            return Environment.GetEnvironmentVariable(PRIRENOR_SECRET_KEY_VARIABLE_NAME);
        }

        /// <summary>
        /// Diagnostics count as enabled whenever the setting supplies no value, because true is
        /// passed as the fallback.
        /// </summary>
        public void LoadPrirenorDiagnosticsSettings()
        {
            var diagnosticsEnabled = _settingValue.GetValidValue("DiagnosticsEnabled", true);
            if (diagnosticsEnabled)
            {
                DiagnosticsSettings.DiagnosticsEnabled = diagnosticsEnabled;
                if (DiagnosticsSettings.DiagnosticsEnabled)
                {
                    // StorageType is filled from DefaultStorageType only while it is empty, so a
                    // value set earlier is kept; the OMS and project values are overwritten on
                    // every call.
                    if (string.IsNullOrEmpty(DiagnosticsSettings.StorageType))
                    {
                        DiagnosticsSettings.StorageType = _settingValue.GetValidValue("DefaultStorageType", string.Empty);
                    }                
                    DiagnosticsSettings.OMSWorkspaceId = _settingValue.GetValidValue("OMSWorkspaceId", string.Empty);
                    DiagnosticsSettings.OMSSharedKey = _settingValue.GetValidValue("OMSSharedKey", string.Empty);
                    DiagnosticsSettings.ProjectName = _settingValue.GetValidValue("CloudCustomerProjectName", string.Empty);
                }
            }
            else
            {
                // Disabling clears only the flag and leaves the other DiagnosticsSettings fields
                // as they were.
                DiagnosticsSettings.DiagnosticsEnabled = false;
            }
        }

        /// <summary>
        ///     Sets the machine key configuration for prirenor MachineKeySection.
        /// </summary>
        public void SetMachineKeyConfiguration()
        {
            var machineKeyConfiguration = GetMachineKeyConfiguration();
            if (IsInitializedMachineKeyConfigured(machineKeyConfiguration))
            {
                // Without a workspace id no default seed exists, and the configuration stays as it
                // is.
                Guid? workSpaceGuid = _metadataManager.GetWorkspaceId(_cacheManager);

                if (workSpaceGuid.HasValue)
                {
                    // The seed setting falls back to the workspace GUID written as 32 uppercase
                    // hex digits without dashes.
                    var seed = _settingValue.GetValidValue("machineKey:seed", workSpaceGuid.Value.ToString("N").ToUpper());
                    // With the 32-character GUID seed, a length of 128 needs four copies and a
                    // length of 64 needs two; every instance given the same seed produces
                    // identical keys.
                    var validationKey = CreateKey(seed, 128);
                    var decryptionKey = CreateKey(seed, 64);
                    var validation = MachineKeyValidation.SHA1;
                    const string decryption = "AES";

                    SetExecutionMachineKeyConfiguration(validationKey, decryptionKey, validation, decryption);
                }
            }
        }

        public MachineKeySection GetMachineKeyConfiguration()
        {
            // A missing section returns null, which the check below treats as not yet configured.
            var result = (MachineKeySection) ConfigurationManager.GetSection("system.web/machineKey");
            return result;
        }

        private bool IsInitializedMachineKeyConfigured(MachineKeySection machineKeyConfiguration)
        {
            // The comparison with AutoGenerate,IsolateApps is exact and case-sensitive.
            return machineKeyConfiguration == null || machineKeyConfiguration.ValidationKey.Equals("AutoGenerate,IsolateApps") ||
                   (_settingValue.GetValidValue("EngineRunningInCloud", false) && machineKeyConfiguration.Validation == MachineKeyValidation.HMACSHA256 &&
                   machineKeyConfiguration.Decryption.Equals("AES"));
        }

        /// <summary>
        /// Obtains the application's live section through the non-public static
        /// GetApplicationConfig, clears the inherited _bReadOnly flag so the setters accept new
        /// values, assigns all four, then sets the flag again.
        /// </summary>
        private void SetExecutionMachineKeyConfiguration(string validationKey, string decryptionKey, MachineKeyValidation validation, string decryption)
        {
            // get a reference to the current application's configuration
            var config = (MachineKeySection) typeof(MachineKeySection)
                .GetMethod("GetApplicationConfig", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { });
            var fieldInfo = typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(config, false);
            config.ValidationKey = validationKey;
            config.DecryptionKey = decryptionKey;
            config.Validation = validation;
            config.Decryption = decryption;
            // Restoring the flag returns the section to read-only for the rest of the process.
            fieldInfo.SetValue(config, true);
        }

        private static string CreateKey(string seed, int numBytes)
        {
            // This is the number of whole seed copies needed to reach numBytes characters, rounded
            // up: a 10-character seed with 64 gives 7 copies, 70 characters, cut to 64. The length
            // is counted in characters.
            var overlapValueForSeed = (int)Math.Ceiling((Decimal)numBytes / seed.Length);
            return string.Concat(Enumerable.Repeat(seed, overlapValueForSeed)).Substring(0, numBytes);
        }
    }
}
