/*
 * Builds a map from keys to implementation types, where each type must be assignable to TObject.
 * Every add path, generic, typed or object-keyed, goes through AddBindingInternal, which checks
 * assignability and then inserts. Because it returns this, calls can be chained. MappingsInternal
 * and the object overload expose the same data to non-generic callers through IKeyTypeMap.
 */
using Prirenor.UtilCommon;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prirenor.Injection.MapFactory
{
    /// <summary>
    /// Class to map types with objects
    /// </summary>
    public class KeyTypeMap<TKey, TObject> : IEnumerable, IKeyTypeMap
    {
        private Dictionary<TKey, Type> _mappings;

        /// <summary>
        /// Key to instance mapping
        /// </summary>
        public Dictionary<TKey, Type> Mappings
        {
            get { return _mappings; }
        }

        /// <summary>
        /// Internal map to be used by the system
        /// </summary>
        public Dictionary<object, Type> MappingsInternal
        {
            get
            {
                // Keys are boxed to object so non-generic code can read the map without knowing
                // TKey.
                return CollectionUtilCommons.EnumerableToDictionary(_mappings,
                    keyType => (object)keyType.Key,
                    keyType => keyType.Value);
            }
        }

        public KeyTypeMap()
        {
            _mappings = new Dictionary<TKey, Type>();
        }

        #region CowFamily

        /// <summary>
        /// TConcrete is inferred from the binding and supplies the type; the where clause makes a
        /// type outside TObject fail at compile time.
        /// </summary>
        public KeyTypeMap<TKey, TObject> Add<TConcrete>(TKey key, Bind.TypeBinding<TConcrete> type)
            where TConcrete : TObject
        {
            return AddBindingInternal(key, typeof(TConcrete));
        }

        #endregion

        #region IKeyTypeMap

        public KeyTypeMap<TKey, TObject> AddBinding(TKey key, Type type)
        {
            return AddBindingInternal(key, type);
        }

        public void AddBinding(object key, Type type)
        {
            // The cast throws InvalidCastException when key is not a TKey, and unboxing null into
            // a value-type TKey throws NullReferenceException.
            AddBinding((TKey)key, type);
        }

        #endregion

        #region IEnumerable

        private KeyTypeMap<TKey, TObject> AddBindingInternal(TKey key, Type type)
        {
            Check.IsAssignableTo<TObject>(type);
            // The check runs first, so a bad type is never stored; Add throws ArgumentException
            // for a key already present and ArgumentNullException for a null key.
            _mappings.Add(key, type);
            return this;
        }

        public IEnumerator GetEnumerator()
        {
            // Yields KeyValuePair<TKey, Type> entries, untyped because only IEnumerable is
            // implemented.
            return _mappings.GetEnumerator();
        }

        #endregion
    }
}
