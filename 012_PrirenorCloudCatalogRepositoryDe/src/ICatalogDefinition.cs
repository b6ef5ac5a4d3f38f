/*
 * Contract for getting a Definition; CatalogDefinition fills it from embedded resources.
 */
namespace Prirenor.Cloud.Catalog.RepositoryDefinition
{
    public interface ICatalogDefinition
    {
        Definition GetDefinition();
    }
}
