using System;
using System.Collections.Generic;
using System.Linq;

using Vision.Persistence.Exceptions;
using Vision.Persistence.Reflection;

namespace Vision.Persistence.Cache
{
    /// <summary>
    /// Represents the cache key for entities
    /// </summary>
    public struct EntityCacheKey
    {
        private Type type;

        /// <summary>
        /// Entity type
        /// </summary>
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }
        
        private object id;

        /// <summary>
        /// Entity Id
        /// </summary>
        public object Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Creates a new instance
        /// </summary>
        /// <param name="type">Entity type</param>
        /// <param name="id">Entity Id</param>
        public EntityCacheKey(Type type, object id)
        {
            this.type = type;
            this.id = id;
        }

        /// <summary>
        /// Override get hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {            
            // The hash uses the type's hash and the id's text, so an int id 5 and a string id "5"
            // of one type hash alike; equality still falls back to the default struct comparison
            // of both fields.
            String s = type.GetHashCode() + ":" + id.ToString();
            return s.GetHashCode();
        }
    }
	
	/// <summary>
    /// Represents a cache implementation using a dictionary
    /// </summary>
    public class EntityCache : IEntityCache
    {
        /// <summary>
        /// The cache
        /// </summary>
        private Dictionary<EntityCacheKey, Object> cache = new Dictionary<EntityCacheKey, Object>();

        /// <summary>
        /// Pushes an entity to the cache
        /// </summary>
        /// <param name="obj">Entity</param>
        public void Push(Object obj)
        {
            // The surrogate key is forced through Convert.ToInt32, so a non-numeric key throws
            // here and a numeric string key is stored as an int.
            EntityCacheKey key = new EntityCacheKey(obj.GetType(), Convert.ToInt32(ReflectionUtil.Instance.GetSurrogateKey(obj)));   // cannot accept string as id in cache model 
            
            // cache it anyway
            if (cache.ContainsKey(key))
            {
                cache[key] = obj;
            }
            else
            {
                cache.Add(key, obj);
            }
        }
                
        /// <summary>
        /// Remove an entity from the cache
        /// </summary>
        /// <param name="obj">Entity</param>
        public void Remove(Object obj)
        {
            // The key is built the same way as in Push so that removal finds the entry Push
            // stored.
            EntityCacheKey key = new EntityCacheKey(obj.GetType(), Convert.ToInt32(ReflectionUtil.Instance.GetSurrogateKey(obj)));   // cannot accept string as id in cache model            
            if (cache.ContainsKey(key))
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// Remove an entity from the cache
        /// </summary>
        /// <typeparam name="T">Entity type</typeparam>
        /// <param name="id">Entity Id</param>
        public void Remove<T>(object id)
        {
            Type type = typeof(T);

            // The id is used as given, so it must be the same boxed type Push stored (an int) for
            // the lookup to match.
            EntityCacheKey key = new EntityCacheKey(type, id);
            if (cache.ContainsKey(key))
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// Remove an entity from the cache
        /// </summary>
        /// <param name="type">Entity type</param>
        /// <param name="id">Entity Id</param>
        public void Remove(Type type, object id)
        {            
            EntityCacheKey key = new EntityCacheKey(type, id);
            if (cache.ContainsKey(key))
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// Fetch an entity from de cache
        /// </summary>
        /// <typeparam name="T">Entity type</typeparam>
        /// <param name="id">Entity Id</param>
        /// <returns>Entity</returns>
        public T Get<T>(object id)
        {
            // A miss returns default(T), which is null for reference types, so callers cannot tell
            // a miss from a cached null.
            EntityCacheKey key = new EntityCacheKey(typeof(T), id);
            // retrieve from cache
            if (cache.ContainsKey(key))
            {
                return (T)cache[key];
            }

            return default(T);
        }

        /// <summary>
        /// Removes all objects from the cache
        /// </summary>
        public void Flush()
        {
            cache.Clear();
        }
    }

    /// <summary>
    /// Cache to manage entities
    /// </summary>
    public class EntityCacheFactory
    {
        /// <summary>
        /// Gets an instance of the cache
        /// </summary>
        public static IEntityCache Instance
        {
            get
            {
                // Every access throws, so no IEntityCache is ever handed out by this factory.
                throw new PersistenceManagerException("Cache is not implemented for POCO entities");
            }
        }
    }
}
