/*
 * Declares one internal boolean check for whether a CatalogQL setting is enabled.
 */
namespace PrireNor.Web.Services.Rest.CatalogQLHandler.Util
{
    internal interface ISettingsService
    {
        bool IsCatalogQLSettingEnabled();
    }
}
