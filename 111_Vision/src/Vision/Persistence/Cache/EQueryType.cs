namespace Vision.Persistence.Cache
{
    /// <summary>
    /// Enumerates the kound of queries stored in cache
    /// </summary>
    public class EQueryType
    {
        /// <summary>
        /// Load query
        /// </summary>
        public const int Load = 1;

        /// <summary>
        /// Insert query
        /// </summary>
        public const int Create = 2;

        /// <summary>
        /// Update query
        /// </summary>
        public const int Update = 3;

        /// <summary>
        /// Delete query
        /// </summary>
        public const int Delete = 4;

        /// <summary>
        /// Load by guid query
        /// </summary>
        public const int LoadByGuid = 5;
    }
}
