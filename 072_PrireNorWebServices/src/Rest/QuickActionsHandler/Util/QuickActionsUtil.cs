/*
 * Reads the QUICKACTIONWITHOUTCACHE setting as a flag, treating an unset or empty value as false.
 */
using System;
using Prirenor.Settings;

namespace PrireNor.Web.Services.Rest.QuickActionsHandler.Util
{
    internal class QuickActionsUtil
    {
        public static bool GetSettingQuickActionFromCache()
        {
            if (string.IsNullOrEmpty(CSettingsFactory.Settings["QUICKACTIONWITHOUTCACHE"]))
                return false;

            // Boolean.Parse throws on any text other than true or false.
            return Boolean.Parse(CSettingsFactory.Settings["QUICKACTIONWITHOUTCACHE"]);
        }
    }
}
