using System;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using Prirenor.Settings;

namespace PrireNor.EntityManager.MaintenanceWindow
{
    /// <summary>
    /// Members of the maintenance window poll that 075's MaintenanceWindowManager and
    /// ReloadApplication call.
    /// </summary>
    public partial class PollFunctionVerifyMaintenanceWindow
    {
        /// <summary>
        /// As the callback-only constructor, with the poll interval's default taken from the given
        /// environment (1 second in development, 30 elsewhere) unless the app setting overrides it.
        /// </summary>
        public PollFunctionVerifyMaintenanceWindow(BusinessEnvironment environment, Action functionsToReload)
            : base(CSettingsFactory.GetValue<int>(APP_SETTING_NAME_INTERVAL_VERIFY_MAINTENANCE_WINDOW, environment.EnvType == EnvironmentType.DEVELOPMENT ? 1 : 30), _setMaintenanceWindow)
        {
            _functionsToReload = functionsToReload;
            CRemoteCache.ApplicationRefreshEvent += ReloadApplication;
        }

        /// <summary>Empties the global cache, so the reloaded settings are read again.</summary>
        internal static void CleanCache()
        {
            CCacheManager.GlobalCache.Flush();
        }
    }
}
