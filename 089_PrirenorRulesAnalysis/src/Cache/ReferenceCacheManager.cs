namespace Prirenor.RulesAnalysis.Cache
{
    /// <summary>
    /// Represents a rule analysis cache manager
    /// </summary>
    public class ReferenceCacheManager
    {
        /// <summary>
        /// The instance cache
        /// </summary>
        private ReferenceCache instanceCache;

        /// <summary>
        /// The reference solver
        /// </summary>
        private ReferenceSolver referenceSolver;

        /// <summary>
        /// The cache strategy
        /// </summary>
        private ReferenceCacheStrategy cacheStrategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceCacheManager"/> class.
        /// </summary>
        /// <param name="cacheStrategy">The cache strategy.</param>
        /// <param name="referenceSolver">The reference solver.</param>
        internal ReferenceCacheManager(ReferenceCacheStrategy cacheStrategy, ReferenceSolver referenceSolver)
        {
            this.cacheStrategy = cacheStrategy;
            this.referenceSolver = referenceSolver;
            // Only the PerInstance strategy builds a cache up front. It is shared by every
            // GetCache call on this manager.
            if (cacheStrategy == ReferenceCacheStrategy.PerInstance)
                instanceCache = new ReferenceCache(referenceSolver, cacheStrategy);
        }

        /// <summary>
        /// Obtains the cache for the current analysis
        /// </summary>
        /// <returns>
        /// The cache used in analysis
        /// </returns>
        internal ReferenceCache GetCache()
        {
            ReferenceCache cache = null;

            switch (cacheStrategy)
            {
                case ReferenceCacheStrategy.None:
                    // The None strategy discards any instance cache and gives a cache that sends
                    // every lookup to the solver.
                    instanceCache = null;
                    cache = new ReferenceCache(referenceSolver, cacheStrategy);
                    break;
                case ReferenceCacheStrategy.PerRuleAnalysis:
                    // PerRuleAnalysis builds a new cache for each call. The xpath reset is still
                    // applied.
                    cache = new ReferenceCache(referenceSolver, cacheStrategy);
                    cache.ResetXpathCache();
                    break;
                case ReferenceCacheStrategy.PerInstance:
                    cache = instanceCache;
                    // The shared cache keeps its other data between analyses, but its xpath part
                    // is cleared on each call.
                    cache.ResetXpathCache();
                    break;
            }

            return cache;
        }
    }
}
