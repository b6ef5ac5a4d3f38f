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

        // Object types of the favorites' tag definitions (FAVORITE_CASES, _WFCLASS, _USER rows,
        // the same numbers the newer enum gives them); 10001 to 10003 are TagsTypes ids.
        Workflows = 10004,
        WorkflowClass = 10005,
        PortalCases = 10006,
    }
}
