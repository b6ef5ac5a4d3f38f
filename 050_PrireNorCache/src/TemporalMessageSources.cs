namespace PrireNor.Cache
{
    /// <summary>
    /// Temporal message source
    /// </summary>
    public static class TemporalMessageSources
    {
        /// <summary>
        /// Source name that marks temporal messages raised when a scope commit operation runs.
        /// </summary>
        public const string ScopeCommitOperation = "SCOPE-COMMIT";
    }
}
