namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// Enumeration od Classes that access to data stores
    /// </summary>
    /// <remarks></remarks>
    public enum MetadataStoreType
    {
        /// <summary>
        /// Numbering starts at 1, so default(MetadataStoreType), which is 0, matches no named
        /// member.
        /// </summary>
        Catalog = 1,
        /// <summary>
        /// Relational and Internal carry on from 1 and take 2 and 3, so putting a member in between
        /// would shift those values.
        /// </summary>
        Relational,
        Internal,
    }
}
