/*
 * Reads the EnableCatalogQL setting and returns true only when it is present and equal to "true".
 * A missing value or any other value yields false.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Web.Services.Rest.CatalogQLHandler.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class SettingsService : ISettingsService
    {
        public bool IsCatalogQLSettingEnabled()
        {
            return Prirenor.Settings.CSettingsFactory.Settings["EnableCatalogQL"] != null && Prirenor.Settings.CSettingsFactory.Settings["EnableCatalogQL"] == "true";
        }
    }
}
