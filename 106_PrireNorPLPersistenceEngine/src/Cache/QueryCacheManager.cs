/*
 * Stores generated query text for each pair of query kind and entity type. QueryCacheKey hashes as
 * the type's hash plus the kind number, and a custom comparer treats two keys as equal when both
 * fields match. QueryCache locks its dictionary in every Add and Get, so calls from different
 * threads run one at a time.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PL.PersistenceEngine.Cache
{
	public class EQueryType
	{
		/// <summary>
		/// Kind codes used as the first part of a QueryCacheKey.
		/// </summary>
		public const int Load = 1;
		public const int Create = 2;
		public const int Update = 3;
		public const int Delete = 4;
		public const int LoadKeys = 5;
	}

	internal struct QueryCacheKey
	{
		private int queryType;
		private Type type;

		public int QueryType { get { return queryType; } set { queryType = value; } }

		public Type Type { get { return type; } set { type = value; } }

		public QueryCacheKey(int queryType, Type type)
		{
			this.queryType = queryType;
			this.type = type;
		}

		public override int GetHashCode()
		{
			// Example: for a type with hash h, kinds 1 and 2 give h+1 and h+2; keys for different
			// types can collide, and the comparer's Equals tells them apart.
			return type.GetHashCode() + queryType;
		}

	}
	/// <summary>
	/// EqualityComparer for a QueryCacheKey class
	/// </summary>
	internal class QueryCacheKeyEqualityComparer : IEqualityComparer<QueryCacheKey>
	{

		#region IEqualityComparer Members

		public bool Equals(QueryCacheKey x, QueryCacheKey y)
		{
			// Equality means same query kind and same type, so colliding hashes keep separate queries.
			return (x.QueryType == y.QueryType && x.Type == y.Type);
		}

		public int GetHashCode(QueryCacheKey obj)
		{
			return obj.GetHashCode();
		}

		#endregion
	}
	/// <summary>
	/// Caches all the queries used
	/// </summary>
	public class QueryCache
	{
		private Dictionary<QueryCacheKey, string> cache = new Dictionary<QueryCacheKey, string>(new QueryCacheKeyEqualityComparer());

		public QueryCache()
		{
		}

		public void Add(int queryType, Type type, string sQuery)
		{
			QueryCacheKey key= new QueryCacheKey(queryType, type);

			bool mlock= false;
			Dictionary<QueryCacheKey, string> sync = cache;
			try
			{
				// This overload sets mlock only once the lock is actually taken, so the finally
				// block releases only a lock that is held.
				System.Threading.Monitor.Enter(sync, ref mlock);
				if (cache.ContainsKey(key))
				{
					// An existing entry is overwritten, so Add also serves as an update.
					cache[key] = sQuery;
				}
				else
				{
					cache.Add(key, sQuery);
				}
			}
			finally
			{
				if (mlock) System.Threading.Monitor.Exit(sync);
			}
		}

		public string Get(int queryType, Type type)
		{
			string sQuery;
			QueryCacheKey key= new QueryCacheKey(queryType, type);
			lock (cache)
			{
				cache.TryGetValue(key, out sQuery);
			}
			// Null when no query was cached for that kind and type.
			return sQuery;
		}
	}
}
