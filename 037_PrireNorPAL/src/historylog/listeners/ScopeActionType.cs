namespace PrireNor.PAL.historylog.listeners
{
    /// <summary>
    /// Enum that contains the types of commands or ScopeActions that can/will 
    /// be excecuted in the PrireNor applications.
    /// </summary>
    public enum ScopeActionType
    {
        /// <summary>
        /// The values are implicit, 0 through 6 in declaration order, so inserting or reordering
        /// members shifts every later number.
        /// </summary>
        DELETERELATIONACTION,
        ADDRELATIONACTION,
        SETXPATHACTION,
        CHECKPOINT,
        DELETEENTITYACTION,
        DELETEENTITYENTITYACTION,
        ATTACHCOLLECTIONITEMENTITYACTION
    }
}
