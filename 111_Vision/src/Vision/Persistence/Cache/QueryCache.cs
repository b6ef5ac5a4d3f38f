using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Vision.Persistence.Cache
{
    /// <summary>
    /// SQL query cache entry key
    /// </summary>
    internal struct QueryCacheKey
    {
        private int queryType;
        
        /// <summary>
        /// Query type
        /// </summary>
        public int QueryType
        {
            get { return queryType; }
            set { queryType = value; }
        }

        private Type type;
        
        /// <summary>
        /// Entity or related entity
        /// </summary>
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }
        
        /// <summary>
        /// Creates a new cache entry
        /// </summary>
        /// <param name="queryType">Query type</param>
        /// <param name="type">Entity or related entity</param>
        public QueryCacheKey(int queryType, Type type)
        {
            this.queryType = queryType;
            this.type = type;
        }

        /// <summary>
        /// Calculate the entry hash code
        /// </summary>
        /// <returns>Hash code for this entry</returns>
        public override int GetHashCode()
        {            
            // Type hash plus query type, so two different keys can share a sum.
            return type.GetHashCode() + queryType;
        }
    }
	
    /// <summary>
    /// Custom comparer to store objects in the query cache
    /// </summary>
    internal class QueryCacheKeyEqualityComparer : IEqualityComparer<QueryCacheKey>
    {
        /// <summary>
        /// Compares two entries
        /// </summary>
        /// <param name="x">Object x</param>
        /// <param name="y">Object y</param>
        /// <returns>True if both objects are the same. False otherwise</returns>
        public bool Equals(QueryCacheKey x, QueryCacheKey y)
        {
            // Keys compare equal when both the type and the query type match.
            return x.QueryType == y.QueryType && x.Type == y.Type;
        }

        /// <summary>
        /// Calculates the hash code for the object
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>Hash code for the object</returns>
        public int GetHashCode(QueryCacheKey obj)
        {
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// Represets a SQL query cache
    /// </summary>
    public class QueryCache
    {
        /// <summary>
        /// The cache
        /// </summary>
        private ConcurrentDictionary<QueryCacheKey, string> cache = new ConcurrentDictionary<QueryCacheKey, string>(new QueryCacheKeyEqualityComparer());

        /// <summary>
        /// Adds a new query to the cache
        /// </summary>
        /// <param name="queryType">The query type</param>
        /// <param name="type">The entity or related entity type</param>
        /// <param name="sQuery">The SQL query to add to the cache</param>
        public void Add(int queryType, Type type, String sQuery)
        {
            QueryCacheKey key = new QueryCacheKey(queryType, type);
            // The indexer adds a missing key and replaces an existing one.
            cache[key] = sQuery;
        }

        /// <summary>
        /// Gets the query stored in the cache for a given query type and entity or related entity
        /// </summary>
        /// <param name="queryType">The query type</param>
        /// <param name="type">The related entity type</param>
        /// <returns>The SQL query, or null if it is not cached</returns>
        public String Get(int queryType, Type type)
        {
            string value;
            
            QueryCacheKey key = new QueryCacheKey(queryType, type);
            // TryGetValue leaves value null on a miss, which is what Get returns.
            cache.TryGetValue(key, out value);

            return value;
        }
    }

}
