namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    /// <summary>
    /// Type of storage for an attachment
    /// </summary>
    public enum StorageType
    {
        /// <summary>
        /// Values are explicit; keep them stable for stored attachments.
        /// </summary>
        FILESYSTEM = 1,
        /// <summary>
        /// Content kept in the database.
        /// </summary>
        DATABASE = 2,
        /// <summary>
        /// Content kept in cloud storage through a storage adapter.
        /// </summary>
        CLOUD = 3
    }
}
