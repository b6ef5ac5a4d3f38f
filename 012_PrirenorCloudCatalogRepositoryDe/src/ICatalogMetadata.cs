/*
 * Contract for getting Metadata; CatalogMetadata fills it from an embedded resource.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    public interface ICatalogMetadata
    {
        Metadata GetMetadata();
    }
}
