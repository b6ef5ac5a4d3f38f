using System.Collections;
using System.Collections.Generic;

namespace PrireNor.Cache
{
    /// <summary>
    /// Class to encapsulate a key and two key values
    /// </summary>
    /// <typeparam name="PK">Prefix type</typeparam>
    /// <typeparam name="K">Key type</typeparam>
    /// <typeparam name="V">Value type</typeparam>
    public class DoubleKeyValuePair<PK, K, V>
    {
        private PK _pk;
        private K _k;
        private V _v;

        public DoubleKeyValuePair(PK prefix, K key, V value)
        {
            _pk = prefix;
            _k = key;
            _v = value;
        }

        /// <summary>
        /// Prefix
        /// </summary>
        public PK Prefix
        {
            get { return _pk; }
        }

        /// <summary>
        /// Key
        /// </summary>
        public K Key
        {
            get { return _k; }
        }

        /// <summary>
        /// Value
        /// </summary>
        public V Value
        {
            get { return _v; }
        }
    }

    /// <summary>
    /// Class to encapsulate a Dictionary where the key is a prefix and a dictionary.
    /// Where the second dictionary key is the real key of the object and the value
    /// is the object himself.
    /// </summary>
    /// <typeparam name="PK">Prefix type</typeparam>
    /// <typeparam name="K">Key type</typeparam>
    /// <typeparam name="V">Value type</typeparam>
    /// This class was implemented as a proposal to reduce the size of the objects
    /// stored in the memory cache, because in this way the prefix only is stored once
    /// while key and value is stored as many times as the amount of objects.
    public class DoubleDictionary<PK, K, V>:IEnumerable<DoubleKeyValuePair<PK, K, V>>
    {
        /// <summary>
        /// Outer map keyed by prefix, inner map by key, so each prefix is held once however many
        /// entries it has.
        /// </summary>
        Dictionary<PK, Dictionary<K, V>> _collections;

        public DoubleDictionary()
        {
            _collections = new Dictionary<PK, Dictionary<K, V>>();
        }

        /// <summary>
        /// Get or set a value based on a two keys
        /// </summary>
        /// <param name="pk">Prefix</param>
        /// <param name="key">Key</param>
        /// <returns>Value</returns>
        public V this[PK pk, K key]
        {
            // A missing prefix or key returns default(V), the same result as a stored default
            // value; use TryGetValue to tell them apart.
            get 
            {
                lock (gateway)
                {
                    Dictionary<K, V> collection;
                    V value;
                    if (_collections.TryGetValue(pk, out collection) && collection.TryGetValue(key, out value))
                    {
                        return value;
                    }
                    return default(V);
                }
            }
            // The checks and the change run under one lock, so two writers cannot both add the
            // same prefix or key, and no reader sees a map while it changes.
            set 
            {
                lock (gateway)
                {
                    Dictionary<K, V> collection;
                    if (!_collections.TryGetValue(pk, out collection))
                    {
                        collection = new Dictionary<K, V>();
                        _collections.Add(pk, collection);
                    }

                    // Replacing an existing key leaves _size unchanged; only a new key increments
                    // it. _size moves only here and in the Remove and Clear methods, so Count
                    // matches the number of stored keys without walking the inner maps.
                    if (!collection.ContainsKey(key))
                    {
                        _size++;
                    }
                    collection[key] = value;
                }
            }
        }

        /// <summary>
        /// Determines if the dicionary contains a key
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <param name="key">Key</param>
        /// <returns>True if the value exists</returns>
        public bool ContainsKey(PK prefix, K key)
        {
            lock (gateway)
            {
                if (!_collections.ContainsKey(prefix))
                {
                    return false;
                }

                return _collections[prefix].ContainsKey(key);
            }
        }

        /// <summary>
        /// Tries to get a value
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <param name="key">Key</param>
        /// <param name="output">Output value</param>
        /// <returns>True if the value exists</returns>
        public bool TryGetValue(PK prefix, K key, out V output)
        {
            lock (gateway)
            {
                Dictionary<K, V> collection = null;
                if (_collections.TryGetValue(prefix, out collection))
                {
                    return collection.TryGetValue(key, out output);
                }
                output = default(V);
                return false;
            }
        }

        /// <summary>
        /// Adds a new value
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <param name="key">Key</param>
        /// <param name="value">Value to insert</param>
        public void Add(PK prefix, K key, V value)
        {
            // Goes through the indexer, so adding an existing key replaces its value instead of
            // throwing as Dictionary.Add would.
            this[prefix, key] = value;
        }

        /// <summary>
        /// Removes a value at a key
        /// </summary>
        /// <param name="prefix">Prefix</param>
        /// <param name="key">Key</param>
        public void Remove(PK prefix, K key)
        {
            // Does nothing when the prefix or key is absent.
            lock (gateway)
            if (_collections.ContainsKey(prefix))
            {
                Dictionary<K, V> collection = _collections[prefix];
                if (collection.ContainsKey(key))
                {
                    lock (gateway)
                    {
                        if (collection.ContainsKey(key))
                        {
                            collection.Remove(key);
                            _size--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a prefix and all its values
        /// </summary>
        /// <param name="prefix">Prefix</param>
        public void Remove(PK prefix)
        {
            lock (gateway)
            if (_collections.ContainsKey(prefix))
            {
                Dictionary<K, V> collection = _collections[prefix];
                lock (gateway)
                {
                    // The inner count is subtracted before Clear so that Count stays in step with
                    // the entries removed.
                    _size -= collection.Count;
                    collection.Clear();
                }
                lock (gateway)
                {
                    _collections.Remove(prefix);
                }
            }
        }
        
        /// <summary>
        /// Clears the dictionary
        /// </summary>
        public void Clear()
        {
            // Inner maps are emptied first, then the outer map and the counter are reset together
            // under the lock.
            lock (gateway)
            {
                foreach (KeyValuePair<PK, Dictionary<K, V>> pair in _collections)
                {
                    Dictionary<K, V> collection = pair.Value;
                    collection.Clear();
                }
            }
            
            lock (gateway)
            {
                _collections.Clear();
                _size = 0;
            }
        }

        /// <summary>
        /// Count of objects in the dictionary
        /// </summary>
        public int Count
        {
            get { return _size; }
        }

        /// <summary>
        /// One lock guards writes for every prefix, so writes to different prefixes also wait for
        /// each other.
        /// </summary>
        private object gateway = new object();
        private int _size;

        #region Implementación de IEnumerable<DoubleKeyValuePair<PK,K,V>>
        /// <summary>
        /// Copies all entries into a list under the lock, and returns that list's enumerator;
        /// changes made during the loop do not show up in it.
        /// </summary>
        IEnumerator<DoubleKeyValuePair<PK, K, V>> IEnumerable<DoubleKeyValuePair<PK, K, V>>.GetEnumerator()
        {
            List<DoubleKeyValuePair<PK, K, V>> list = new List<DoubleKeyValuePair<PK, K, V>>();
            lock (gateway)
            foreach (KeyValuePair<PK, Dictionary<K, V>> pair in _collections)
            {
                PK prefix = pair.Key;
                Dictionary<K, V> collection = pair.Value;
                lock (gateway)
                {
                    foreach (KeyValuePair<K, V> pair2 in collection)
                    {
                        DoubleKeyValuePair<PK, K, V> kv = new DoubleKeyValuePair<PK, K, V>(prefix, pair2.Key, pair2.Value);
                        list.Add(kv);
                    }
                }
            }
            return list.GetEnumerator();
        }
        #endregion

        #region Implementación de IEnumerable
        /// <summary>
        /// Builds the same snapshot list as the generic enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            List<DoubleKeyValuePair<PK, K, V>> list = new List<DoubleKeyValuePair<PK, K, V>>();
            lock (gateway)
            foreach (KeyValuePair<PK, Dictionary<K, V>> pair in _collections)
            {
                PK prefix = pair.Key;
                foreach (KeyValuePair<K, V> pair2 in pair.Value)
                {
                    DoubleKeyValuePair<PK, K, V> kv = new DoubleKeyValuePair<PK, K, V>(prefix, pair2.Key, pair2.Value);
                    list.Add(kv);
                }
            }
            return list.GetEnumerator();
        }
        #endregion
    }
}
