/*
 * Saves and reads per-user preferences, keyed by the credential's user guid and a setting name, by
 * handing both calls to the injected data catalog manager.
 */
using PrireNor.Defs;
using PrireNor.Organization.DataCatalog;
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.PreferenceHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PreferenceHandlerFacade : IPreferenceHandlerFacade
    {
        private readonly IDataCatalogManager _dataCatalogManager;

        public PreferenceHandlerFacade(IDataCatalogManager dataCatalogManager)
        {
            _dataCatalogManager = dataCatalogManager;
        }

        public void CreateOrUpdatePortalPreference(ICredential credential, EDataCatalogSetting SettingName, string Content)
        {
            // Only GuidUser is taken from the credential, so the setting is stored for that user
            // alone.
            _dataCatalogManager.CreateOrUpdateUserDataCatalog(credential.GuidUser, SettingName, Content);
        }

        public string GetWorkPortalPreference(ICredential credential, EDataCatalogSetting SettingName)
        {
            return _dataCatalogManager.GetUserDataCatalog(credential.GuidUser, SettingName);
        }
    }
}
