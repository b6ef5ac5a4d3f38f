namespace Prirenor.Cloud.Catalog.Server
{
    /// <summary>
    /// State of a changeset transaction kept in the cache under its transaction id
    /// (see CatalogServiceImpl.ExecuteChangeSetTrx); stored as its int value.
    /// </summary>
    public enum TransactionStatus
    {
        Busy,
        Completed,
        Error
    }
}
