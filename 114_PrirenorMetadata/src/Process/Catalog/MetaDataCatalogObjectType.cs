namespace Prirenor.Metadata.Process.Catalog
{
    /// <summary>
    /// Catalog object kinds of the process metadata, compared against a catalog object's Type
    /// (Prirenor.Catalog.Objects) after a cast, so each number is an Objects code.
    /// FunctionalArea is Objects.FunctionalArea. Diagram is the lane's graphics info (its JSON has
    /// location and size), taken as Objects.ElementGraphicsInfo. MultiInstanceProperties has no
    /// Objects code in the tree: its number is not known and only kept apart from the others.
    /// </summary>
    public enum MetaDataCatalogObjectType
    {
        FunctionalArea = Prirenor.Catalog.Objects.FunctionalArea,
        Diagram = Prirenor.Catalog.Objects.ElementGraphicsInfo,
        MultiInstanceProperties = -1
    }
}
