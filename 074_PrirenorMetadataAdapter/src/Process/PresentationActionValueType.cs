namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values; Normal = 0 is the default when no value is set.
    /// </summary>
    internal enum PresentationActionValueType
    {
        /// <summary>
        /// Not internationalized value.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Extended Attribute value.
        /// </summary>
        ExtendedAttribute = 1,

        /// <summary>
        /// Description Text value.
        /// </summary>
        Description = 2
    }
}
