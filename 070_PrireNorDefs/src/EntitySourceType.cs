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
        ClassInterface = 3
    }
}
