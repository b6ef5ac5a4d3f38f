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
        ExternalSource = 4
    }
}
