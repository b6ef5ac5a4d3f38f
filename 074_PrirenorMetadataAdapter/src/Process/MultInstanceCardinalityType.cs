namespace Prirenor.Metadata.Adapter.Process
{
    /// <summary>
    /// Explicit values from 1, so 0 has no named member.
    /// </summary>
    internal enum MultInstanceCardinalityType
    {
        /// <summary>
        /// Driven by a collection.
        /// </summary>
        CollectionDriven = 1,

        /// <summary>
        /// Driven by integer.
        /// </summary>
        Integer = 2,

        /// <summary>
        /// Driven by XPath.
        /// </summary>
        XPath = 3
    }
}
