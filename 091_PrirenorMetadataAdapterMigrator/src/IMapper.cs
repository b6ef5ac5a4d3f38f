/*
 * Contract for turning one relational row into its catalog object, given a configuration.
 */
using Prirenor.DA;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Adapter.Migrator
{
    internal interface IMapper
    {
        MetadataObjectAdapter BuildCatalogObject( IMigratorObject relationalObject, CConfiguration configuration );
    }
}
