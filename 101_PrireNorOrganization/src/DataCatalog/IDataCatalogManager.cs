/*
 * Declares get, create-or-update and delete of string content stored per user Guid and setting
 * name.
 */
using System;
using Prirenor.Util.Rest;
using Newtonsoft.Json.Linq;

namespace PrireNor.Organization.DataCatalog
{
    /// <summary>
    /// Setting names that select which stored entry a call reads or writes.
    /// </summary>
    public enum EDataCatalogSetting
    {
        WindowPreferences,
        SmartInbox_User,
        SmartInbox_Default
    };

    public interface IDataCatalogManager
    {
        string GetUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName);
        void CreateOrUpdateUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName, string Content);
        void DeleteUserDataCatalog(Guid GuidUser, EDataCatalogSetting SettingName);
    }
}
