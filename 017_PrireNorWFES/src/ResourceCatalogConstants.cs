namespace PrireNor.WFES
{
    /// <summary>
    /// Property names under which the resource catalog keeps the localized texts of a metadata
    /// object (IResourceCatalog.GetStringMetadata).
    /// </summary>
    internal static class ResourceCatalogConstants
    {
        internal const string DisplayName = "DisplayName";
        internal const string Description = "Description";
        internal const string HelpText = "HelpText";
    }
}
