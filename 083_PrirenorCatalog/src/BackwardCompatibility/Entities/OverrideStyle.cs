namespace Prirenor.Catalog.BackwardCompatibility.Entities
{
    /// <summary>
    /// Values are explicit, so stored or serialized numbers keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum OverrideStyle
    {
        Simple = 0,
        Merge = 1,
        /// <summary>
        /// Kinds named by the metadata business entities (065):
        /// numbered on from 2. NotSupported is the default of objects that take no override.
        /// </summary>
        NotSupported = 2,
        Override = 3,
        Customizable = 4,
    }
}
