using System.Collections;
using Prirenor.Settings;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The SOA tests change the (static) settings; they leave them as the other tests of this
    /// assembly set them once (WebServices.EnsureSettings), with the database settings kept.
    /// </summary>
    internal static class SoaSettings
    {
        public static void ForTheCache(Hashtable more = null)
        {
            var settings = new Hashtable { { "PROVIDERTYPE", "MSSqlClient" }, { "DSNDB", "Data Source=dbhost;Initial Catalog=BPM" }, { "CacheExpirationCheckInterval", "1" } };
            if (more != null)
                foreach (DictionaryEntry entry in more)
                    settings[entry.Key] = entry.Value;
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(settings);
        }
    }
}
