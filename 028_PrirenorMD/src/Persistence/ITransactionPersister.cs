using Prirenor.MD.Deployment;

namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Contract for a Transaction Persister.
    /// </summary>
    public interface ITransactionPersister : ICatalogPersister
    {
        /// <summary>
        /// Gets the catalog.
        /// </summary>
        /// <returns></returns>
        Deployment.Catalog GetCatalog();

        /// <summary>
        /// Resets this instance.
        /// </summary>
        void Reset();
    }
}
