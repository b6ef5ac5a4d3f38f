/*
 * Contract that reads the resources of one language and category, or returns all resources with
 * categories merged into CatalogResource items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;

namespace PrireNor.Resources.Multilanguage
{
    internal interface IResourceHelper
    {
        ReadOnlyCollection<Resource> GetResources(string languageName, string category);

        /// <summary>
        /// get all resources and unify categories and resources
        /// </summary>
        List<CatalogResource> GetAllResources();
    }
}
