using System;
using System.Collections.Generic;

namespace Prirenor.Persistence.Cache
{
	/// <summary>
	/// Query type constants
	/// </summary>
	public class EQueryType
	{
		/// <summary>
		/// These values are added to the type hash to form the query cache key.
		/// </summary>
		public const int Load = 1;
		public const int Create = 2;
		public const int Update = 3;
		public const int Delete = 4;
		public const int LoadByGuid = 5;
	}

	internal struct QueryCacheKey
	{
		private int queryType;
		private Type type;

		/// <summary>
		/// Query type
		/// </summary>
		public int QueryType
		{
			get { return queryType; }
			set { queryType = value; }
		}

		/// <summary>
		/// Type of the entity
		/// </summary>
		public Type Type
		{
			get { return type; }
			set { type = value; }
		}

        /// <summary>
        /// Creates a new instance of the query cache key
        /// </summary>
        /// <param name="queryType">Query type</param>
        /// <param name="type">Type of the object</param>
        public QueryCacheKey(int queryType, Type type)
		{
			this.queryType = queryType;
			this.type = type;
		}

		public override int GetHashCode()
		{
			return type.GetHashCode() + queryType;
		}
	}

	internal class QueryCacheKeyEqualityComparer :IEqualityComparer<QueryCacheKey>
	{
		 #region IEqualityComparer<QueryCacheKey> Members

		/// <summary>
		/// Keys count as equal when both the type and the query type match.
		/// </summary>
		public bool Equals(QueryCacheKey x, QueryCacheKey y)
		{
			return x.QueryType == y.QueryType && x.Type == y.Type;
		}

		public int GetHashCode(QueryCacheKey obj)
		{
			return obj.GetHashCode();
		}

		#endregion
	}
	
	/// <summary>
	/// Query cache memory manager
	/// </summary>
	public class QueryCache
	{
		private Dictionary<QueryCacheKey, string> cache = new Dictionary<QueryCacheKey, string>(new QueryCacheKeyEqualityComparer());

		public QueryCache()
		{
			
		}
        /// <summary>
        /// Adds a query to the query cache
        /// </summary>
        /// <param name="queryType">Query type</param>
        /// <param name="type">Type of the Entity</param>
        /// <param name="sQuery">Query string</param>
        public void Add(int queryType, Type type, string sQuery)
		{
			QueryCacheKey key = new QueryCacheKey(queryType, type);
			// Both replacing and inserting are done under the lock; the indexer adds a missing key
			// and replaces an existing one.
			lock (cache)
			{
				cache[key] = sQuery;
			}
		}

        /// <summary>
        /// Gets a query from the cache
        /// </summary>
        /// <param name="queryType">Query type</param>
        /// <param name="type">Type of the Entity</param>
        /// <returns>Query string</returns>
        public string Get(int queryType, Type type)
		{
			string sQuery;
			QueryCacheKey key = new QueryCacheKey(queryType, type);

			// Returns null when no query was cached for this pair.
			lock (cache)
			{
				cache.TryGetValue(key, out sQuery);
			}
			return sQuery;
		
		}
	}
}
