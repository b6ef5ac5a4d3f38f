namespace PrireNor.WFES.BusinessLogic
{
    /// <summary>
    /// Cache sections (key prefixes) of the WFES business logic.
    /// </summary>
    public static class CCacheSections
    {
        /// <summary>
        /// The application section of the global cache (the prefix CApplication/CCategory use).
        /// </summary>
        public const string Application = "APP";
    }
}
