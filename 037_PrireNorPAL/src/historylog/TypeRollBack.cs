namespace PrireNor.PAL.historylog
{
    /// <summary>
    /// Enum que contiene los metodos de rollback
    /// </summary>
    public enum TypeRollBack
    {
        /// <summary>
        /// The values are implicit (Single = 0, All = 1, ScopeAll = 2), so reordering changes their
        /// numbers.
        /// </summary>
        Single,
        All,
        ScopeAll
    }
}
