namespace PrireNor.Cache
{
    /// <summary>
    /// Specifies the relative cost of an item stored in the cache.
    /// </summary>
    public enum CacheItemPriority
    {
        /// <summary>
        /// Indicates that objects with this priority have the lowest removal priority. It is the default value.
        /// </summary>
        Low = 0,

        /// <summary>
        /// Indicates that objects with this priority have a normal removal priority.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Indicates that objects with this priority have a high removal priority.
        /// </summary>
        High = 2,

        /// <summary>
        /// Indicates that the object should never be removed. Using this priority can cause memory problems, because the object will not expire.
        /// </summary>
        NotRemovable = 3
    }
}
