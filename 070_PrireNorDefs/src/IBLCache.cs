using System;

namespace PrireNor.Defs
{
    /// <summary>
    /// Disposable; callers should release each instance when they are done with it.
    /// </summary>
    public interface IBLCache : IDisposable
    {
        /// <summary>
        /// The entry to clear is chosen by both the prefix and the key.
        /// </summary>
        void CleanUpCache(string sPrefix, string sKey);

        /// <summary>
        /// Cleans up rule cache
        /// </summary>
        /// <returns>True if the rule cache was cleaned correctly</returns>
        bool cleanUpRuleCache();
    }
}
