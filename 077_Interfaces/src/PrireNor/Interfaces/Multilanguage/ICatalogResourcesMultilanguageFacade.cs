using Prirenor.Catalog;
using Prirenor.Interfaces.Multilanguage.Model;
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Multilanguage
{

    /// <summary>
    /// Reads and writes translatable catalog resources, grouped by the parent object they belong
    /// to.
    /// </summary>
    public interface ICatalogResourcesMultilanguageFacade
    {
        /// <summary>
        /// Obtains all resources ignoring the prirenor general resource
        /// </summary>
        /// <returns>List of resources</returns>
        List<CatalogResource> GetAll();

        /// <summary>
        /// All catalog resources except those of the given resource types; null excludes none.
        /// </summary>
        List<CatalogResource> GetAllExcept(List<int> excludedTypes);

        /// <summary>
        /// The default resources, which every active language starts from.
        /// </summary>
        List<CatalogResource> GetDefaultResources();

        /// <summary>
        /// The kinds of metadata objects whose names can be localized.
        /// </summary>
        IEnumerable<LocalizableMetadata> GetLocalizableMetadata();
        /// <summary>
        /// Returns the resources owned by one parent object.
        /// </summary>
        List<CatalogResource> GetResources(Guid parentId);
        List<CatalogResource> GetExtendedResources();
        List<CatalogResource> GetInternalResources();
        List<CatalogResource> GetPrirenorObjectsResources(string prirenorTable);
        List<CatalogResource> GetDefaultPrirenorObject();
        /// <summary>
        /// Batch form of GetResources, keyed by parent id.
        /// </summary>
        IDictionary<Guid,IList<CatalogResource>> GetResources(IList<Guid> parentsIds);

        void SaveResources(List<CatalogResource> resources);
        void SaveResource(CatalogResource resource);
        /// <summary>
        /// Lists localizable properties of objects in the named table for the given object type.
        /// </summary>
        List<LocalizePropertyObjects> GetObjectsProperties(int idPrirenorTable, string prirenorTable, Objects type);
        /// <summary>
        /// Derives a resource category name from a table display name.
        /// </summary>
        string BuildCategoryName(string displayNameTable);
    }
}
