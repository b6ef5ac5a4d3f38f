using Prirenor.DA.Defs;
using Prirenor.Injection.Factories;

namespace Prirenor.MD.PersistenceServices.Catalog.SystemMetadata.ConverterCatalogObjects
{
    /// <summary>
    /// Gives the DataTable converter bound to each database provider.
    /// </summary>
    internal interface IConverterCatalogObjectsToDataTableFactory : IFactory<EProviderType, IConverterCatalogObjectsToDataTable>
    {
    }
}
