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

        // Entities whose instances live in an outside source (virtual or replicated; 035's entity manager);
        // the number is not known from the tree
        ExternalSource = 4,

        // Other source kinds 035's entity manager names; numbers not from the tree
        DatabaseView = 5,
        ViewWorkflow = 6,
        Memory = 7,
        Synchronized = 8,
        WebServices = 9,
        Extended = 10,
        PrireNorInternal = 11,
        ReplicatedInterface = 12,
        // Source kinds the query engine (096) tests; numbers not from the tree
        Virtual = 13,
        ExecutableStatement = 14,
        // Image entities, whose paths the analysis reports (087 XpathParser) do not follow; number not from the tree
        Image = 15,
        // numbers not from the tree (049, the legacy forms renderer, names them)
        eForm = 16,
        // A static SQL source (042 CWPQueryBusinessFilter); number not from the tree
        staticSql = 17
    }
}
