/*
 * Reads named settings from CSettingsFactory.Settings and keeps no state of its own. The second
 * overload falls back to defaultValue only when the lookup yields null.
 */
using PrireNor.Defs.BL;
using Prirenor.Settings;

namespace PrireNor.BL
{
    /// <summary>
    /// Reads the application settings (051's <see cref="CSettingsFactory"/>).
    /// </summary>
    public class CBLApplicationSettings : IBLApplicationSettings
    {
        public string GetAppSetting(string key)
        {
            return CSettingsFactory.Settings[key];
        }

        public string GetAppSetting(string key, string defaultValue)
        {
            return CSettingsFactory.Settings[key] ?? defaultValue;
        }
    }
}
