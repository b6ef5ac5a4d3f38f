using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;

namespace Prirenor.Metadata.Adapter.MigratorForStudio
{
    /// <summary>
    /// Maps a stored relational object back to a metadata object for the design tool, which is the
    /// reverse of deployment.
    /// </summary>
    internal interface IMapper
    {
        /// <summary>
        /// Build the catalog object.
        /// </summary>
        /// <param name="relationalObject">The relational object.</param>
        /// <returns></returns>
        MetadataObjectAdapter BuildCatalogObject(IRelationalObject relationalObject, CConfiguration configuration);
    }
}
