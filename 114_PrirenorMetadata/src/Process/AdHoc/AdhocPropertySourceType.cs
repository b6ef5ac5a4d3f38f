namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Source of the values of a live process data schema property.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum AdhocPropertySourceType
    {
        Undefined,
        Predefined,
        FreeList,
        Entity,
        User,
        SmartSearchAttribute
    }
}
