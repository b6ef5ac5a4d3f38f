/*
 * Keeps a one-to-one mapping in two dictionaries, one from keys to values and one from values back
 * to keys, so lookups work in both directions. Every write goes through Add, which keeps the two
 * dictionaries mirror images of each other. Reads use whichever side matches the direction of the
 * lookup, and enumeration walks only the key-to-value side.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Un diccionario bidireccional que permite acceder valores por llaves y viceversa a modo de mapa
    /// </summary>
    public class MapDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private Dictionary<K, V> _forward;
        private Dictionary<V, K> _reverse;

        #region Constructors

		/// <summary>
		/// Constructor por defecto
		/// </summary>
        public MapDictionary()
        {
            _forward = new Dictionary<K, V>();
            _reverse = new Dictionary<V, K>();
        }

        /// <summary>
        /// Inicializa el diccionario con pares llave/valor opcionales
        /// </summary>
        public MapDictionary(params KeyValuePair<K, V>[] keyValues)
        {
            _forward = new Dictionary<K, V>();
            _reverse = new Dictionary<V, K>();

            // Pairs go through Add in order, so a later pair that shares a key or a value with an
            // earlier one replaces it.
            foreach (var keyValue in keyValues)
            {
                Add(keyValue.Key, keyValue.Value);
            }
        }

        #endregion

        #region Public Methods

        public void Add(KeyValuePair<K, V> keyValuePair)
        {
            Add(keyValuePair.Key, keyValuePair.Value);
        }

        /// <summary>
        /// Agrega un par llave/valor
        /// </summary>
        /// <param name="key">La llave del elemento a añadir</param>
        /// <param name="value">El valor del elemento a añadir</param>
        public void Add(K key, V value)
        {
            // Before writing, drops any pairing that either the key or the value already belongs
            // to, so neither side keeps a stale entry. Example: with 1→a and 2→b, Add(1, b)
            // removes a from the reverse side and 2 from the forward side, leaving only 1→b and
            // b→1.
            V oldValue;
            if (_forward.TryGetValue(key, out oldValue))
                _reverse.Remove(oldValue);
            K oldKey;
            if (_reverse.TryGetValue(value, out oldKey))
                _forward.Remove(oldKey);
            _forward[key] = value;
            _reverse[value] = key;
        }

        /// <summary>
        /// Indica si el diccionario contiene un elemento con la llave especificada
        /// </summary>
        /// <param name="key">La llave a verificar</param>
        public bool ContainsKey(K key)
        {
            return _forward.ContainsKey(key);
        }

        /// <summary>
        /// Retorna el valor asociado a la llave
        /// </summary>
        /// <param name="key">La llave a utilizar</param>
        public V GetValue(K key)
        {
            // Uses the throwing indexer, so a missing key raises KeyNotFoundException. TryGetValue
            // is the form that does not throw.
            return _forward[key];
        }

        public bool TryGetValue(K key, out V value)
        {
            return _forward.TryGetValue(key, out value);
        }

        /// <summary>
        /// Indica si el diccionario contiene un elemento con el valor especificado
        /// </summary>
        /// <param name="value">El valor a verificar</param>
        public bool ContainsValue(V value)
        {
            return _reverse.ContainsKey(value);
        }

        /// <summary>
        /// Retorna la llave asociada al valor
        /// </summary>
        /// <param name="value">El valor para el que se busca la llave</param>
        public K GetKey(V value)
        {
            // A missing value raises KeyNotFoundException. TryGetKey is the form that does not
            // throw.
            return _reverse[value];
        }

        public bool TryGetKey(V value, out K key)
        {
            return _reverse.TryGetValue(value, out key);
        }

        #endregion

        #region Implementacion de IEnumerator

        /// <summary>
        /// Yields key/value pairs from the forward dictionary, in that dictionary's order.
        /// </summary>
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return _forward.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _forward.GetEnumerator();
        }

        #endregion
    }
}
