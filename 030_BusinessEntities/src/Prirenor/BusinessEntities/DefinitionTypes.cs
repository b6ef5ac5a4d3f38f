namespace Prirenor.BusinessEntities
{
    /// <summary>
    /// Values start at 10000, apart from the small ids used in other enums.
    /// </summary>
    public enum DefinitionTypes
    {
        FAVORITES = 10000
    }
}
