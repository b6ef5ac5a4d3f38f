using System;
using System.Collections.Generic;
using Prirenor.UtilCommon;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Class to define the object who provides a map of instances
    /// </summary>
    public class DefaultKeyTypeMapping<TKey, TObject> : IKeyTypeMappingDefinition<TKey, TObject>
        where TObject : class
    {
        private KeyTypeMap<TKey, TObject> _map;
        private List<Type> _typesWithoutDuplicates;

        /// <summary>
        /// Keeps the map itself, not a copy; later additions to it are seen by HasKey and
        /// GetAllKeys.
        /// </summary>
        public DefaultKeyTypeMapping(KeyTypeMap<TKey, TObject> map)
        {
            _map = map;
        }

        /// <summary>
        /// Evaluate if kind of object exists
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool HasKey(TKey key)
        {
            return _map.Mappings.ContainsKey(key);
        }

        /// <summary>
        /// Get all keys types
        /// </summary>
        /// <returns></returns>
        public ICollection<TKey> GetAllKeys()
        {
            // Live key collection of the map, not a snapshot.
            return _map.Mappings.Keys;
        }

        /// <summary>
        /// Get all the raw internal mapped types
        /// </summary>
        /// <returns></returns>
        public Dictionary<TKey, Type> GetAllTypes()
        {
            // Returns a copy, so callers may change it without touching the map.
            return new Dictionary<TKey, Type>(_map.Mappings);
        }

        /// <summary>
        /// Get all the raw internal mapped types but with unique elements
        /// </summary>
        /// <returns></returns>
        public List<Type> GetAllTypesWithoutDuplicates()
        {
            // Computed once and cached; bindings added to the map afterwards are not reflected in
            // this list.
            if (_typesWithoutDuplicates == null)
                _typesWithoutDuplicates = CollectionUtilCommons.RemoveDuplicates(_map.Mappings.Values);

            return _typesWithoutDuplicates;
        }
    }
}
