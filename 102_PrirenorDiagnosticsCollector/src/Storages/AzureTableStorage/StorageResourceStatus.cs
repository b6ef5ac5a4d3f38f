namespace Prirenor.Diagnostics.Collector.Storages.AzureTableStorage
{
    /// <summary>
    /// Azure storage status
    /// </summary>
    public enum StorageResourceStatus
    {
        /// <summary>
        /// Request accepted
        /// </summary>
        Accepted = 202,
        /// <summary>
        /// Resource created
        /// </summary>
        Created = 201,
        /// <summary>
        /// Conflict
        /// </summary>
        Conflict = 409,
        /// <summary>
        /// Bad request
        /// </summary>
        BadRequest = 400,
        /// <summary>
        /// Resource not found
        /// </summary>
        NotFound = 404,
        /// <summary>
        /// Precondition failed
        /// </summary>
        PreconditionFailed = 412
    }
}
