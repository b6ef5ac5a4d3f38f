using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.MetadataManager;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Catalog queries (CatalogQL JSON) that give metadata objects.
    /// </summary>
    public static class MetadataManagerQueryExtensions
    {
        /// <summary>
        /// Runs the query on the catalog and loads each object it finds through the manager, in
        /// the order the catalog returns them.
        /// </summary>
        public static List<T> GetByQuery<T>(this IMetadataManager metadataManager, string jsonQuery) where T : MetadataObjectAdapter
        {
            var catalog = ServiceLocator.GlobalLazyComponentForLegacyCode<ICatalogQLClientServices>.Service;
            return catalog.Query(jsonQuery)
                .Select(catalogObject => metadataManager.GetById<T>(catalogObject.Id))
                .Where(metadataObject => metadataObject != null)
                .ToList();
        }
    }
}
