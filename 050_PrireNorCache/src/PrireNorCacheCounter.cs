/*
 * Holds, as constants, the name of a performance counter category and the names of its counters;
 * the struct has no instance state.
 */
namespace PrireNor.Cache
{
    public struct PrireNorCacheCounter
    {
        // Summary counters
        public const string CategoryName = "PrireNor Cache";
        public const string entriesCounterName = "Total Entries";
        public const string hitsPerSecondCounterName = "Hits/Second";
        public const string missesPerSecondCounterName = "Misses/Second";
        public const string hitsRatioCounterName = "Hit Ratio";
        /// <summary>
        /// Each ratio counter name is paired with a base counter name listed right after it.
        /// </summary>
        public const string hitsRatioBaseCounterName = "Hit Ratio Base";
        public const string missesRatioCounterName = "Miss Ratio";
        public const string missesRatioBaseCounterName = "Miss Ratio Base";
        public const string turnoverCounterName = "Turnover Rate";
        // Additional machine counters
        public const string operationsName = "Total Operations";
        public const string operationsTurnoverName = "Operations Turnover Rate";
    }
}
