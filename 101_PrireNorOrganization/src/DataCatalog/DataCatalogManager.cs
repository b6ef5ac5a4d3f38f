/*
 * Stores per-user JSON settings in the global cache, backed by the database through DataCatalogDA.
 * Every method uses region DATA_CATALOG with the key "setting-userGuid", so reads, writes and
 * deletes all reach the same entry.
 */
using System;

using Prirenor.Injection.ServiceLocator;

using Newtonsoft.Json.Linq;

using PrireNor.Cache;
using PrireNor.Organization.DA;
using Prirenor.Injection.Attributes;

namespace PrireNor.Organization.DataCatalog
{
    /// <summary>
    /// A transient scope creates a new instance for each resolution, which is harmless because all
    /// shared state is in the global cache.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class DataCatalogManager : IDataCatalogManager
    {
        /// <summary>
        /// Returned and cached when the database has no content, so later reads of that key are
        /// served from the cache.
        /// </summary>
        const string CATALOG_DEFAULT_VALUE = "{\"workportal\":{\"version\":5,\"maintenanceGuid\":\"00000000-0000-0000-0000-000000000000\",\"maintenanceModifiedDate\":\"0001-01-01T00:00:00\",\"inboxViewType\":\"TABLE\",\"defaultOpenInboxSmartInboxId\":\"00000000-0000-0000-0000-000000000000\"}}";


        #region IDataCatalogManager Implementation
        public string GetUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName)
        {
            var cachedValue = (string)CCacheManager.GlobalCache.GetData("DATA_CATALOG", string.Format("{0}-{1}", SettingName, GuidUser));
            // An empty cached string is treated as a miss, the same as an absent entry.
            if (string.IsNullOrEmpty(cachedValue))
            {
                DataCatalogDA dataCatalogDA = new DataCatalogDA();
                cachedValue = dataCatalogDA.GetUserDataCatalog(GuidUser, SettingName.ToString());

                if(string.IsNullOrEmpty(cachedValue))
                    cachedValue = CATALOG_DEFAULT_VALUE;

                CCacheManager.GlobalCache.Add("DATA_CATALOG", string.Format("{0}-{1}", SettingName, GuidUser), cachedValue);
                dataCatalogDA.Dispose();
            }

            return cachedValue;
        }

        public void CreateOrUpdateUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName, string Content)
        {
            // Null, empty or non-object JSON is dropped without any error, leaving both the
            // database and the cache unchanged.
            if (!IsValidString(Content))
                return;

            var cachedValue = (string)CCacheManager.GlobalCache.GetData("DATA_CATALOG", string.Format("{0}-{1}", SettingName, GuidUser));
            // Both skip checks run only when the key is already cached, so with a cold cache even
            // content equal to the default is written.
            if (!string.IsNullOrEmpty(cachedValue))
            {
                var contentCode = Content.GetHashCode();

                if (contentCode == CATALOG_DEFAULT_VALUE.GetHashCode())
                    return;

                if (cachedValue.GetHashCode() == contentCode)
                    return;
            }

            DataCatalogDA dataCatalogDA = new DataCatalogDA();
            dataCatalogDA.MergeUserDataCatalog(GuidUser, SettingName.ToString(), Content);
            // The cache receives the submitted text, not a value read back after the merge.
            CCacheManager.GlobalCache.Add("DATA_CATALOG", string.Format("{0}-{1}", SettingName, GuidUser), Content);
            dataCatalogDA.Dispose();
        }

        public void DeleteUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName)
        { 
            DataCatalogDA dataCatalogDA = new DataCatalogDA();
            dataCatalogDA.DeleteUserDataCatalog(GuidUser, SettingName.ToString());
            CCacheManager.GlobalCache.Remove("DATA_CATALOG", string.Format("{0}-{1}", SettingName, GuidUser));
            dataCatalogDA.Dispose();
        }

        /// <summary>
        /// IsValidString - test a string to determine if it is well-formed JSON or not
        /// </summary>
        /// <param name="Content"></param>
        /// <returns>True if the string is a valid JSON, false if not</returns>
        private bool IsValidString(string Content)
        {
            if (string.IsNullOrEmpty(Content))
                return false;

            try
            {
                // JObject.Parse also rejects arrays and plain values, so "[1]" returns false.
                JObject test = JObject.Parse(Content);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
