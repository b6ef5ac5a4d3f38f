/*
 * Reads settings through CSettingsFactory and, for a fixed set of keys, accepts a stored value
 * only if its text is in that key's list of allowed strings. GetValidValue fetches through the
 * overridable GetSettingValue and then checks with IsValidConfiguration. A null value, an unlisted
 * key, or text outside the list yields the caller's default. The service is registered as a
 * singleton, and its lookup tables are static and built once when the type initializes.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using PrireNor.Defs.Extensions;
using PrireNor.Defs.Settings.Environment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Defs.Settings
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class CSettingValueService : ISettingValueService
    {
        /// <summary>
        /// bool.ToString gives True and False. The check ignores case, so a stored true also
        /// matches.
        /// </summary>
        private static readonly IEnumerable<string> BOOL_VALUES = new List<bool>() { true, false }.Select(x => x.ToString());

        /// <summary>
        /// Range(0, 3601) yields 0 through 3600 inclusive.
        /// </summary>
        private static readonly IEnumerable<string> INT_SECONDS_VALUES = Enumerable.Range(0, 3601).Select(x => x.ToString());

        private static readonly IEnumerable<string> INT_MINUTES_VALUES = Enumerable.Range(0, 61).Select(x => x.ToString());

        private static readonly Dictionary<string, IEnumerable<string>> SETTING_VALUES = new Dictionary<string, IEnumerable<string>>()
        {
            { nameof(CPrirenorSettings.ExecutionEnvironmentType), Enum.GetValues(typeof(EExecutionEnvironmentSetting)).OfType<EExecutionEnvironmentSetting>().Select(x => x.GetDescription()) },
            { nameof(CPrirenorSettings.EngineRunningInCloud), BOOL_VALUES },
            { nameof(CPrirenorSettings.wsSecurityEnabled), BOOL_VALUES },
            { nameof(CPrirenorSettings.wsLegacyEnabled), BOOL_VALUES },
            { nameof(CPrirenorSettings.sameSiteOldBrowserSupport), BOOL_VALUES },
            { nameof(CPrirenorSettings.REMOTE_CACHE_SYNCHRONIZATION_TYPE), Enum.GetValues(typeof(RemoteCacheSynchronization)).OfType<RemoteCacheSynchronization>().Select(x => x.GetDescription()) },
            { nameof(CPrirenorSettings.DBSynchCacheInterval), INT_SECONDS_VALUES },
        };

        /// <summary>
        /// For any key missing from SETTING_VALUES, this always returns defaultValue, even when a
        /// value is stored. Example: DBSynchCacheInterval stored as 30 passes, while 4000 falls
        /// back to the default.
        /// </summary>
        public T GetValidValue<T>(string key, T defaultValue = default)
        {
            var value = GetSettingValue(key, defaultValue);
            // value == null can only be true for a reference or nullable T. For bool or int, only
            // the allowed-text test applies.
            if (value == null || !IsValidConfiguration(key, value.ToString()))
            {
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Virtual so that a subclass can supply values from another source, and GetValidValue then
        /// validates those values too.
        /// </summary>
        public virtual T GetSettingValue<T>(string key, T defaultValue = default)
        {
            return CSettingsFactory.GetValue<T>(key, defaultValue);
        }

        private bool IsValidConfiguration(string key, string value)
        {
            // ContainsKey is tested first, so an unlisted key returns false instead of the indexer
            // throwing KeyNotFoundException.
            return SETTING_VALUES.ContainsKey(key) && SETTING_VALUES[key].Contains(value, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Exposes ISettingValueService through the GlobalLazyComponentForLegacyCode base and adds no
    /// members of its own.
    /// </summary>
    public class SettingValueServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingValueService> { }
}
