namespace PrireNor.BusinessEntities
{
    /// <summary>
    /// Definition Types
    /// </summary>
    public enum DefinitionTypes
    {
        /// <summary>
        /// Favorites
        /// </summary>
        FAVORITES = 10000,
    }
}
