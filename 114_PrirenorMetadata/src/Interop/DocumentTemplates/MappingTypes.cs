namespace Prirenor.Metadata.Interop.DocumentTemplates
{
    /// <summary>
    /// How a mapped template tag is filled.
    /// </summary>
    public enum MappingTypes
    {
        AlwaysMap,
        ContainedTag,
        TabledTag,
        LookupTag
    }
}
