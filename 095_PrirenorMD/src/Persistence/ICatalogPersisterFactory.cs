using Prirenor.Injection.Factories;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Gives the catalog persister bound to each persister type.
    /// </summary>
    public interface ICatalogPersisterFactory : IFactory<CatalogPersisterType, ICatalogPersister>
    {
    }
}
