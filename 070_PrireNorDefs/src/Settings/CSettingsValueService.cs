using System;
using PrireNor.Defs.Extensions;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Defs.Settings
{
    /// <summary>
    /// Implementation of Account Settings Service
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CSettingsValueService : Prirenor.Interfaces.Settings.ISettingsValueService
    {
        /// <summary>
        /// Holds "True" and "False" as produced by bool.ToString(); matching is case-insensitive,
        /// so "true" also passes.
        /// </summary>
        private static readonly IEnumerable<string> BOOL_VALUES = new List<bool> { true, false }.Select(x => x.ToString());

        /// <summary>
        /// Accepts whole numbers 0 to 3600 inclusive; Range(0, 3601) yields 3601 values, so "3600"
        /// is valid and "3601" is not.
        /// </summary>
        private static readonly IEnumerable<string> INT_SECONDS_VALUES = Enumerable.Range(0, 3600 + 1).Select(x => x.ToString());

        /// <summary>
        /// Accepts whole numbers 0 to 60 inclusive.
        /// </summary>
        private static readonly IEnumerable<string> INT_MINUTES_VALUES = Enumerable.Range(0, 60 + 1).Select(x => x.ToString());

        /// <summary>
        /// A key mapped to null accepts any value; a key absent from this table is never valid, so
        /// GetValidValue always returns the default for it.
        /// </summary>
        private static readonly Dictionary<string, IEnumerable<string>> SETTING_VALUES = new Dictionary<string, IEnumerable<string>>
        {
            { "ExecutionEnvironmentType", Enum.GetValues(typeof(Environment.EExecutionEnvironmentSetting)).OfType<Environment.EExecutionEnvironmentSetting>().Select(x => x.GetDescription()) },
            { "EngineRunningInCloud", BOOL_VALUES },
            { "wsSecurityEnabled", BOOL_VALUES },
            { "wsLegacyEnabled", BOOL_VALUES },
            { "sameSiteOldBrowserSupport", BOOL_VALUES },
            { "REMOTE_CACHE_SYNCHRONIZATION_TYPE", Enum.GetValues(typeof(Environment.RemoteCacheSynchronization)).OfType<Environment.RemoteCacheSynchronization>().Select(x => x.GetDescription()) },
            { "DBSynchCacheInterval", INT_SECONDS_VALUES },
            { "CloudEndpointSettingsLoader", null },
            { "CloudEndpointSettingsLoaderBase", null },
            { "EnvironmentSettingsConnectionString", null },
            { "EnableScheduleAsWebApp", BOOL_VALUES },
            { "DiagnosticsEnabled", BOOL_VALUES },
            { "DefaultStorageType", null },
            { "OMSWorkspaceId", null },
            { "OMSSharedKey", null },
            { "CloudCustomerProjectName", null },
            { "MaxAgeHSTSHeader", null },
            { "DisableLoginWhenAuthenticationNotConfigured", BOOL_VALUES },
            { "CheckFederateRedirectRequest", BOOL_VALUES },
            { "IsTrialEnvironment", BOOL_VALUES },
            { "PROTOCOL", null },
            { "LPORT", null },
            { "APP_NAME", null },
            { "SERVER_NAME", null },
            { "SAPDllVersion", null },
            { "SortByTaskDueDate", BOOL_VALUES },
            { "machineKey:seed", null },
            { "PROVIDERTYPE", null },
            { "DSNDB", null },
        };

        /// <summary>
        /// Get a valid configuration value or a given default value
        /// It's based on a cache mechanism so it could return useless results when configuration was changed
        /// It uses our knowledge for possible values of a Configuration
        /// </summary>
        /// <typeparam name="T">The configuration setting type</typeparam>
        /// <param name="key">string</param>
        /// <param name="defaultValue">The default value if its no valid</param>
        /// <returns>The configuration setting</returns>
        public T GetValidValue<T>(string key, T defaultValue = default(T))
        {
            // Gets the value
            var result = GetSettingValue<T>(key, defaultValue);
            // The check is made on the string form of the typed value, so a bool must render as
            // "True"/"False" to match. A null result falls back to the default.
            if (result == null || !IsValidConfiguration(key, result.ToString()))
            {
                // An invalid or unknown value falls back to the caller's default, not to the
                // stored setting.
                return defaultValue;
            }

            return result;
        }

        public virtual T GetSettingValue<T>(string key, T defaultValue = default(T))
        {
            // Booleans go through the dedicated boolean reader; the boxing round trip through
            // object is needed because T cannot be cast to bool directly.
            if (defaultValue is bool)
            {
                return (T) (object) CSettingsFactory.GetBoolean(key, (bool) (object) defaultValue);
            }

            return CSettingsFactory.GetValue<T>(key, defaultValue);
        }

        private bool IsValidConfiguration(string key, string value)
        {
            // Unknown keys fail first, so the null check only applies to listed keys.
            return SETTING_VALUES.ContainsKey(key) && (SETTING_VALUES[key] == null || SETTING_VALUES[key].Contains(value, System.StringComparison.OrdinalIgnoreCase));
        }
    }
}
