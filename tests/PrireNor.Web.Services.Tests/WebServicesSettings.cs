using System;
using System.Collections;
using Prirenor.Settings;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// The settings the global cache reads, set once; and the 072 classes the container builds
    /// (internal), made the way it makes them: through their constructor seams.
    /// </summary>
    internal static class WebServices
    {
        private static readonly object Gate = new object();
        private static bool _done;

        public static void EnsureSettings()
        {
            lock (Gate)
            {
                if (_done) return;
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
                CSettingsFactory.Initialize(new Hashtable { { "CacheExpirationCheckInterval", "1" } });
                _done = true;
            }
        }

        public static T Create<T>(string typeName, params object[] seams)
        {
            Type type = typeof(PrireNor.Web.Services.Util.SOAAuthorization.ISoaAuthorizationManager).Assembly.GetType(typeName, true);
            return (T)Activator.CreateInstance(type, seams);
        }
    }
}
