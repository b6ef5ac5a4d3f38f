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
    }
}
