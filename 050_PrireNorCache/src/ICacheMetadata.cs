using System.Collections;

namespace PrireNor.Cache
{
	/// <summary>
	/// Represents a class to handle metadata for properties of cache entries
	/// </summary>
	public interface ICacheMetadata {

        /// <summary>
        /// Registers the expirations, priority and cost for the entry identified by prefix and key.
        /// </summary>
        void Add(string prefix, string key, ICacheItemExpiration[] expirations, CacheItemPriority priority, int cost);
		void Remove(string prefix, string key);
		Hashtable GetMetadata();
        void Flush();
	}
}
