/*
 * Forwards label and catalog text lookups to the resource catalog service reached through its
 * locator, keeping no state of its own, so the single shared instance holds nothing between calls.
 */
using System;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection.Attributes;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Labels and catalog texts of the reports, read from the resource catalog.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class LocalizationManager : ILocalizationManager
    {
        public string GetLabelResource(string p)
        {
            return ResourceCatalogServiceLocator.Service.GetResource(p);
        }

        /// <summary>
        /// The guid, field name and default value go to the catalog service unchanged, so the
        /// service decides what is returned.
        /// </summary>
        public string GetResourceCatalog(Guid guid, string fieldName, string defaultValue)
        {
            return ResourceCatalogServiceLocator.Service.GetStringMetadata(guid, fieldName, defaultValue);
        }
    }
}
