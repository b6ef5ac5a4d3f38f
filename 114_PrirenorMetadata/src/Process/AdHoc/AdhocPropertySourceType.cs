namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Source of the values of a live process data schema property.
    /// </summary>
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
