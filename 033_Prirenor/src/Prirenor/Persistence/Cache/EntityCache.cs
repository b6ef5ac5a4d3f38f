using System;
using System.Collections.Generic;

using Prirenor.Persistence.Reflection;

namespace Prirenor.Persistence.Cache
{
	/// <summary>
	/// Structure for the EntityCacheKeys
	/// </summary>
	public struct EntityCacheKey
	{
		private Type type;
		private object id;

		/// <summary>
		/// Type of the cached object
		/// </summary>
		public Type Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Identifier of the cached object
		/// </summary>
		public object Id
		{
			get { return id; }
			set { id = value; }
		}

		public EntityCacheKey(Type type, object id)
		{
			this.type = type;
			this.id = id;
		}

		/// <summary>
		/// Equals is not overridden, so dictionary lookups still compare the type and the boxed id
		/// field by field. A long 5 and an int 5 are different keys. A null id throws here.
		/// </summary>
		public override int GetHashCode()
		{
			return (this.type.GetHashCode() + ":" + id.ToString()).GetHashCode();
		}
	}

	/// <summary>
	/// Represents a memory cache
	/// </summary>
	public class EntityCache : IEntityCache
	{

		/// <summary>
		/// Cache dictionary
		/// </summary>
		Dictionary<EntityCacheKey, object> cache = new Dictionary<EntityCacheKey, object>();

        /// <summary>
        /// Pushes an entity to the cache
        /// </summary>
        /// <param name="obj">Object to push</param>
        public void Push(Object obj)
		{

            // Surrogate keys are stored as Int32, so the key must convert to int and lookups must
            // pass a boxed int. A later push with the same type and key replaces the earlier
            // entry.
            EntityCacheKey key = new EntityCacheKey(obj.GetType(), Convert.ToInt32(ReflectionUtil.Instance.GetSurrogateKey(obj)));
			if (this.cache.ContainsKey(key))
			{
				//Agregando una versión más reciente del objeto
				this.cache[key] = obj;
			}
			else
			{
				this.cache.Add(key, obj);
			}
		}

        /// <summary>
        /// Removes an entity from the cache
        /// </summary>
        /// <param name="obj">Object to remove</param>
        public void Remove(Object obj)
		{

            EntityCacheKey key = new EntityCacheKey(obj.GetType(), Convert.ToInt32(ReflectionUtil.Instance.GetSurrogateKey(obj)));
			if (this.cache.ContainsKey(key))
			{
				this.cache.Remove(key);
			}
		}

        /// <summary>
        /// Removes an entity from the cache
        /// </summary>
        /// <typeparam name="T">Type of the entity</typeparam>
		/// <param name="id">Object to remove</param>
		public void Remove<T>(Object id)
		{
			Type type = typeof(T);

			// Keyed by typeof(T), not by the runtime type, so an entity pushed as a subclass is
			// not found through its base type.
			EntityCacheKey key = new EntityCacheKey(type, id);
			if (this.cache.ContainsKey(key))
			{
				this.cache.Remove(key);
			}
		}

        /// <summary>
        /// Removes an entity from the cache
        /// </summary>
        /// <param name="type">Type of the entity</param>
        /// <param name="id">Object to remove</param>
        public void Remove(Type type, object id)
        {
            EntityCacheKey key = new EntityCacheKey(type, id);
            if (this.cache.ContainsKey(key))
            {
                this.cache.Remove(key);
            }
        }

		/// <summary>
		/// Returns an instance of type T given the specified key
		/// </summary>
		/// <typeparam name="T">Type of the requested entity</typeparam>
		/// <param name="id">Id of the entity</param>
		/// <returns>Entity found; otherwise null</returns>
		public T Get<T>(Object id)
		{
			EntityCacheKey key = new EntityCacheKey(typeof(T), id);
			if (cache.ContainsKey(key))
			{
				return (T)cache[key];
			}

			// A miss returns null for reference types.
			return default(T);
		}

        /// <summary>
        /// Flushes the cache
        /// </summary>
        public void Flush()
		{

			cache.Clear();
		}
	}


	/// <summary>
	/// Entity cache factory 
	/// </summary>
	public class EntityCacheFactory
	{

		/// <summary>
		/// Gets the entity cache; caching is not supported for POCO entities, so it always throws
		/// </summary>
		public static IEntityCache Instance
		{
			get
			{
                throw new Exceptions.PersistenceManagerException("Cache is not implemented for POCO entities");
			}
		}
	}
}
