namespace PrireNor.PAL
{
    public enum StorageSource
    {
        /// <summary>
        /// The first member, so it is the default value of an unset StorageSource.
        /// </summary>
        Unknown,
        /// <summary>
        /// The data is embedded into the entity.
        /// </summary>
        Embedded,

        /// <summary>
        /// The data is saved in the file system.
        /// </summary>
        FileSystem,

        /// <summary>
        /// The data is saved into the database.
        /// </summary>
        Database,

        ECM,

        BlobStorage,
        // The source 035's FileUploadDACommon names for history files.
        History
    }
}
