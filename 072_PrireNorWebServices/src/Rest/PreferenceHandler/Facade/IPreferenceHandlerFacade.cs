using PrireNor.Defs;
using PrireNor.Organization.DataCatalog;

namespace PrireNor.Web.Services.Rest.PreferenceHandler.Facade
{
    /// <summary>
    /// Work portal preferences, stored per credential for each EDataCatalogSetting.
    /// </summary>
    public interface IPreferenceHandlerFacade
    {
        /// <summary>
        /// Gets the workportal settings from the database
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="SettingName"></param>
        /// <returns></returns>
        string GetWorkPortalPreference(ICredential credential, EDataCatalogSetting SettingName);

        /// <summary>
        /// Saves or updates a workportal preference
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="SettingName"></param>
        /// <param name="Content"></param>
        void CreateOrUpdatePortalPreference(ICredential credential,EDataCatalogSetting SettingName,string Content);
    }
}
