namespace PrireNor.PL.Entities.PrireNorObjects.Scopes
{
    /// <summary>
    /// Enumerates the different scope item values that can exist.
    /// </summary>
    public enum ScopeItemType
    {
        /// <summary>
        /// The values start at 1, so a default(ScopeItemType) of 0 matches no member.
        /// </summary>
        ENTITY = 1,
        USERVALUE = 2,
        FACT = 3,
    }
}
