using System;
using System.Globalization;
using PrireNor.Cache;
using PrireNor.EntityManager.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Configuration.PrirenorInfo.Util;

namespace PrireNor.EntityManager.Util
{
    /// <summary>
    /// Values of the installation kept in the PrirenorInfo table (BaInfo key, BaValue value):
    /// environment, version, database build and service pack, and the maintenance window mode and
    /// state. Values are cached in the global cache; passing true re-reads the value.
    /// </summary>
    public static class PrirenorInfoUtil
    {
        private const string CacheRegion = "PrirenorInfo";

        // Keys of the maintenance window values: their names are not known from the tree.
        private const string MaintenanceWindowModeKey = "MaintenanceWindowMode";
        private const string MaintenanceWindowStateKey = "MaintenanceWindowState";

        /// <summary>The environment name ("Development", "Test", "Production").</summary>
        public static string GetEnvironment()
        {
            return GetValue("Environment", false);
        }

        public static string GetVersion()
        {
            return GetValue("Version", false);
        }

        public static int GetDataBaseBuild()
        {
            return Convert.ToInt32(GetValue("Build", false), CultureInfo.InvariantCulture);
        }

        public static int GetDataBaseServicePack()
        {
            return Convert.ToInt32(GetValue("SP", false), CultureInfo.InvariantCulture);
        }

        /// <summary>The maintenance window mode; a missing or unknown value is design mode.</summary>
        public static ModeMaintenanceWindow GetMaintenanceWindowMode(bool reload)
        {
            ModeMaintenanceWindow mode;
            return Enum.TryParse(GetValue(MaintenanceWindowModeKey, reload), out mode) ? mode : ModeMaintenanceWindow.mwmDesign;
        }

        /// <summary>The maintenance window state ("start", "finish"), or null when none is set.</summary>
        public static string GetMaintenanceWindowState(bool reload)
        {
            return GetValue(MaintenanceWindowStateKey, reload);
        }

        public static bool MaintenanceWindowStarting(bool reload)
        {
            return "start".Equals(GetMaintenanceWindowState(reload));
        }

        public static bool MaintenanceWindowFinish(bool reload)
        {
            return "finish".Equals(GetMaintenanceWindowState(reload));
        }

        /// <summary>Drops the cached scheduler version, so the next read goes to the database.</summary>
        public static void ResetSchedulerVersionKey()
        {
            CCacheManager.GlobalCache.Remove(CacheRegion, "SchedulerVersion");
        }

        /// <summary>The "DeleteTemporaryFiles" flag (017's CWorkflowManagerDA), read afresh each time.</summary>
        public static string GetDeleteTemporaryFiles()
        {
            return GetValue("DeleteTemporaryFiles", true);
        }

        private static string GetValue(string key, bool reload)
        {
            if (reload)
            {
                CCacheManager.GlobalCache.Remove(CacheRegion, key);
            }

            string value = (string)CCacheManager.GlobalCache.GetData(CacheRegion, key);
            if (value == null)
            {
                using (IDataProvider dataProvider = CEntityDA.getDataProvider())
                {
                    dataProvider.AddParameter("@key", EDataType.NVarChar, 50, key);
                    object result = dataProvider.RunQueryScalar("SELECT BaValue FROM PrirenorInfo WHERE BaInfo = @key");
                    value = result == null || result == DBNull.Value ? null : result.ToString();
                }

                if (value != null)
                {
                    CCacheManager.GlobalCache.Add(CacheRegion, key, value);
                }
            }

            return value;
        }
    }
}
