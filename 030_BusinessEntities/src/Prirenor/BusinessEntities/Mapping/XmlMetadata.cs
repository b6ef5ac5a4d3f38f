namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// Defines the metadata type operation
    /// </summary>
    public enum XmlMetadata
    {
        /// <summary>
        /// Source definition
        /// </summary>
        Source = 0,

        /// <summary>
        /// Target definition
        /// </summary>
        Target = 1,

        /// <summary>
        /// Define a metadata mix
        /// </summary>
        Both = 2
    }
}
