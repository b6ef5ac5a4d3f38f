namespace PrireNor.Defs
{
    /// <summary>
    /// Enumerator that indicates the entity source type
    /// </summary>
    public enum EntitySourceType
    {
        /// <summary>
        /// Starts at one, so a default zero value is not a defined source type.
        /// </summary>
        DBTable = 1,
        Rule = 2,
        ClassInterface = 3,

        // Entities whose instances live in an outside source (virtual or replicated; 035's entity manager)
        ExternalSource = 4,

        // Other source kinds 035's entity manager names
        DatabaseView = 5,
        ViewWorkflow = 6,
        Memory = 7,
        Synchronized = 8,
        WebServices = 9,
        Extended = 10,
        PrireNorInternal = 11,
        ReplicatedInterface = 12,
        // Source kinds the query engine (096) tests
        Virtual = 13,
        ExecutableStatement = 14,
        // Image entities, whose paths the analysis reports (087 XpathParser) do not follow
        Image = 15,
        // The legacy forms renderer (049) names these
        eForm = 16,
        // A static SQL source (042 CWPQueryBusinessFilter)
        staticSql = 17
    }
}
