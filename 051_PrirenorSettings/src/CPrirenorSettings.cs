namespace Prirenor.Settings
{
    /// <summary>
    /// Named settings of the engine. Each member's name is the key of its setting in the application
    /// settings (callers use nameof(CPrirenorSettings.X) as the key).
    /// </summary>
    public static class CPrirenorSettings
    {
        public static string ExecutionEnvironmentType
        {
            get { return CSettingsFactory.Settings[nameof(ExecutionEnvironmentType)]; }
        }

        public static bool EngineRunningInCloud
        {
            get { return CSettingsFactory.GetBoolean(nameof(EngineRunningInCloud)); }
        }

        public static bool wsSecurityEnabled
        {
            get { return CSettingsFactory.GetBoolean(nameof(wsSecurityEnabled)); }
        }

        public static bool wsLegacyEnabled
        {
            get { return CSettingsFactory.GetBoolean(nameof(wsLegacyEnabled)); }
        }

        public static bool sameSiteOldBrowserSupport
        {
            get { return CSettingsFactory.GetBoolean(nameof(sameSiteOldBrowserSupport)); }
        }

        public static string REMOTE_CACHE_SYNCHRONIZATION_TYPE
        {
            get { return CSettingsFactory.Settings[nameof(REMOTE_CACHE_SYNCHRONIZATION_TYPE)]; }
        }

        public static int DBSynchCacheInterval
        {
            get { return CSettingsFactory.GetValue<int>(nameof(DBSynchCacheInterval)); }
        }
    }
}
