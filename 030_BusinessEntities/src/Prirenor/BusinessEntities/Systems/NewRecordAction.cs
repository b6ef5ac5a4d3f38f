namespace PrireNor.BusinessEntities.Systems
{
    /// <summary>
    /// Defines actions to be performed over account data given a new record
    /// </summary>
    public enum NewRecordAction
    {
        /// <summary>
        /// APPEND is 0 and is the default of an unset field. REPLACEWITHCHILDREN also removes the
        /// children of the replaced records.
        /// </summary>
        APPEND,     // Simply add a new record, without affecting the current ones
        REPLACE,    // Replaces current records with the new one
        REPLACEWITHCHILDREN     // Replaces current records and all their children
    }
}
