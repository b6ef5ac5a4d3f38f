namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Persister over a temporary repository that can hand out its deployment catalog and be
    /// emptied.
    /// </summary>
    public interface ITransactionPersister : ICatalogPersister
    {
        /// <summary>
        /// Return the deployment Catalog 
        /// </summary>
        Deployment.Catalog GetCatalog();

        /// <summary>
        /// Reset the target repository
        /// </summary>
        void Reset();
    }
}
