/*
 * Supplies configuration values to the catalog layer by returning the entry stored under the given
 * key in CSettingsFactory.Settings.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Vision.Settings;

namespace Prirenor.MD.Services.CatalogQL.Proxy
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class AppSettingsProviderService : IAppSettingsProviderService
    {
        public string GetSetting(string key)
        {
            return CSettingsFactory.Settings[key]; 
        }
    }
}
