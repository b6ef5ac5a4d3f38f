using Prirenor.Metadata.Process.Catalog;
using Prirenor.Catalog;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Process
{
    /// <summary>
    /// Converts <see cref="CatalogObject"/> to metadata catalog object.
    /// </summary>
    internal interface IProcessCatalogObjectConverter
    {
        /// <summary>
        /// Converts the <see cref="CatalogObject"/> to <see cref="MetaDataCatalogObject"/>.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <returns><see cref="MetaDataCatalogObject"/></returns>
        MetaDataCatalogObject ToMetadataCatalogObject(CatalogObject catalogObject);
    }
}
