/*
 * Keeps loaded entities in a dictionary keyed by type and surrogate key, and exposes one shared
 * instance through a factory. Push, Get and Remove<T> key on the type argument, while
 * Remove(object) derives the type from the object itself, so entries are found only when both
 * sides resolve to the same type.
 */
using System;
using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine.Reflection;

namespace PrireNor.PL.PersistenceEngine.Cache
{
	class EntityCacheManager : IEntityCacheManager
	{
		Dictionary<EntityCacheKey, object> _cache = new Dictionary<EntityCacheKey, object>();

		#region IEntityCacheManager Members

		public void Push<T>(object obj)
		{
			Type type =typeof(T);
			//If object is null then don't push it to cache
			if (!type.IsPrimitive && obj == null)
				return;

			// The key type is T, not obj's runtime type; a later Push with an equal key replaces
			// the earlier object.
			EntityCacheKey key = new EntityCacheKey(type, BasicTableHelper.GetSurrogateKey(obj));
			_cache[key] = obj;
		}

		public T Get<T>(object key)
		{
			if (!typeof(T).IsPrimitive && key == null)
				return default(T);
			
			//Cache Key
			EntityCacheKey cacheKey = new EntityCacheKey(typeof(T), key);

			object obj;
			_cache.TryGetValue(cacheKey, out obj);

			// On a miss obj stays null, so a value-type T throws here while a reference-type T
			// gets null.
			return (T) obj;
		}

		public void Remove(object obj)
		{
			Type type = obj.GetType();
			// A concrete runtime type is replaced by its base type, matching entries pushed under
			// an abstract base type.
			if (!type.IsAbstract)
				type = type.BaseType;

			Remove(type, BasicTableHelper.GetSurrogateKey(obj));
		}

		public void Remove<T>(object key)
		{
			Remove(typeof(T), key);
		}

		public void Remove(Type type, object key)
		{
			//Cache Key
			EntityCacheKey cacheKey = new EntityCacheKey(type, key);

			if (_cache.ContainsKey(cacheKey))
				_cache.Remove(cacheKey);
		}

		public void Flush()
		{
			_cache.Clear();
		}

		#endregion
	}

	/// <summary>
	/// Factory to create the EntityCacheManager
	/// </summary>
	public class EntityCacheManagerFactory
	{
		private static readonly IEntityCacheManager _entityCache;

		static EntityCacheManagerFactory()
		{
			if (_entityCache == null)
				_entityCache = new EntityCacheManager();

		}

		public static IEntityCacheManager Instance
		{
			get { return _entityCache; }
		}

		/// <summary>
		/// Trae una instancia del Cache
		/// </summary>
		/// <returns></returns>
		public static IEntityCacheManager GetEntityCacheManager()
		{
			// Returns a new, separate cache on each call, unlike Instance, which is shared.
			return new EntityCacheManager();
		}
	}
}
