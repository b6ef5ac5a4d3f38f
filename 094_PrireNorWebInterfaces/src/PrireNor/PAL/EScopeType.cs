namespace PrireNor.PAL
{
    /// <summary>
    /// Kind of a scope, as the scopes report it and the history log keeps it.
    /// </summary>
    public enum EScopeType
    {
        ST_UNDEFINED,
        CASE,
        ADMIN,
        AUTOMATIC,
        PROCESSINIT,
        TYPE_METADATA,
        AdhocScope,
        AdhocAutomatic
    }
}
