/*
 * Keeps items that have a Name both in list order and in a name-to-item dictionary, so a render's
 * properties can be read by position or by name. Mutating members update both stores: Add(T) and
 * the string indexer replace an existing item in place and keep its position, while Remove and
 * Clear drop items from both. Lookups, Count and enumeration through this type read the
 * dictionary, whereas the int indexer reads the list. ReplaceInList is the shared step that swaps
 * an old item for a new one, or appends the new one when the old one is not in the list.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.Metadata
{
    [System.Serializable()]
    public class PropertyCollection<T> : List<T>, IDictionary<string, T>
        where T : IPropertyDefinition
    {
        /// <summary>
        /// Maps each key to the same object that sits in the list. Members that take a T use
        /// item.Name as the key.
        /// </summary>
        private Dictionary<string, T> _properties;

        public PropertyCollection()
        {
            this._properties = new Dictionary<string, T>();
        }

        /// <summary>
        /// Both the dictionary and the list are filled; duplicate or null names throw.
        /// </summary>
        public PropertyCollection(List<T> properties)
        {
            _properties = new Dictionary<string, T>(properties.Count);
            foreach (T property in properties)
            {
                _properties.Add(property.Name, property);
                base.Add(property);
            }
        }

        #region IDictionary<string,T> Members

        /// <summary>
        /// Stores the item under the given key, which need not equal value.Name. Contains(T) and
        /// Remove(T) look up by Name, so they may not find an item added this way.
        /// </summary>
        public void Add(string key, T value)
        {
            base.Add(value);
            this._properties.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _properties.ContainsKey(key);
        }

        public ICollection<string> Keys
        {
            get { return _properties.Keys; }
        }

        /// <summary>
        /// An unknown key returns false and nothing is removed.
        /// </summary>
        public bool Remove(string key)
        {
            T existing;
            if (!_properties.TryGetValue(key, out existing))
            {
                return false;
            }
            base.Remove(existing);
            return _properties.Remove(key);
        }

        public bool TryGetValue(string key, out T value)
        {
            return _properties.TryGetValue(key, out value);
        }

        public ICollection<T> Values
        {
            get { return _properties.Values; }
        }

        /// <summary>
        /// A missing key is rethrown as System.Exception, with "Key: Width. " (for a key of Width)
        /// placed before the original message. Callers that catch KeyNotFoundException will not see
        /// it.
        /// </summary>
        public T this[string key]
        {
            get
            {
                try
                {
                    return _properties[key];
                }
                catch (System.Exception ex)
                {
                    throw new System.Exception(string.Format("Key: {0}. {1}", key, ex.Message));
                }
            }
            // Writes the dictionary and replaces or adds the item in the list.
            set
            {
                T existing;
                if (_properties.TryGetValue(key, out existing))
                {
                    ReplaceInList(existing, value);
                }
                else
                {
                    base.Add(value);
                }
                _properties[key] = value;
            }
        }

        #endregion IDictionary<string,T> Members

        #region ICollection<KeyValuePair<string,T>> Members

        /// <summary>
        /// A pair with a null key is dropped without error. Otherwise a duplicate key makes the
        /// dictionary throw before the list is touched.
        /// </summary>
        public void Add(KeyValuePair<string, T> item)
        {
            if (item.Key != null)
            {
                ((ICollection<KeyValuePair<string, T>>)this._properties).Add(item);
                base.Add(item.Value);
            }
        }

        /// <summary>
        /// Hides List.Clear so that both stores are emptied together.
        /// </summary>
        public new void Clear()
        {
            this._properties.Clear();
            base.Clear();
        }

        /// <summary>
        /// Matches both key and value, unlike Contains(T), which checks the name only.
        /// </summary>
        public bool Contains(KeyValuePair<string, T> item)
        {
            return ((ICollection<KeyValuePair<string, T>>)this._properties).Contains(item);
        }

        public void CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, T>>)this._properties).CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Hides the list count and reports the dictionary count.
        /// </summary>
        public new int Count
        {
            get { return _properties.Count; }
        }

        /// <summary>
        /// Always false, taken from the dictionary.
        /// </summary>
        public bool IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<string, T>>)_properties).IsReadOnly; }
        }

        /// <summary>
        /// Removes the pair from the dictionary and its item from the list.
        /// </summary>
        public bool Remove(KeyValuePair<string, T> item)
        {
            if (!((ICollection<KeyValuePair<string, T>>)this._properties).Remove(item))
            {
                return false;
            }
            base.Remove(item.Value);
            return true;
        }

        /// <summary>
        /// Enumerating a variable of this type, or going through non-generic IEnumerable, yields
        /// key/value pairs from the dictionary, not T items. Code holding the collection as
        /// List&lt;T&gt; or IEnumerable&lt;T&gt; still gets the list's items in insertion order.
        /// </summary>
        public new IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _properties.GetEnumerator();
        }

        #endregion ICollection<KeyValuePair<string,T>> Members

        #region IList<T> Members

        /// <summary>
        /// Indice del item
        /// </summary>
        /// <param name="index">indice</param>
        /// <returns>item</returns>
        public new T this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        /// <summary>
        /// Agregar un item
        /// </summary>
        /// <param name="item">item a agregar</param>
        public new void Add(T item)
        {
            // Upserts by item.Name. For example, adding Width and then Height gives the list
            // [Width, Height]; adding another Width then replaces the first one at index 0 and in
            // the dictionary.
            if (!this._properties.ContainsKey(item.Name))
            {
                this._properties.Add(item.Name, item);
                base.Add(item);
            }
            else
            {
                ReplaceInList(_properties[item.Name], item);
                _properties[item.Name] = item;
            }
        }

        /// <summary>
        /// Finds oldItem using the list's equality, which for reference types without an Equals
        /// override is identity, and overwrites that slot. If oldItem is absent, newItem is
        /// appended so the list still holds it.
        /// </summary>
        private void ReplaceInList(T oldItem, T newItem)
        {
            int index = base.IndexOf(oldItem);
            if (index >= 0)
            {
                base[index] = newItem;
            }
            else
            {
                base.Add(newItem);
            }
        }

        /// <summary>
        /// Validar si contiene el item
        /// </summary>
        /// <param name="item">Item a evaluar</param>
        /// <returns></returns>
        public new bool Contains(T item)
        {
            // Checks by name only, so a different instance with the same Name counts as contained.
            return this._properties.ContainsKey(item.Name);
        }

        /// <summary>
        /// Remover item
        /// </summary>
        /// <param name="item">item a remover</param>
        /// <returns></returns>
        public new bool Remove(T item)
        {
            // The list removal matches the instance, while the dictionary removal and the return
            // value go by Name.
            base.Remove(item);
            return this._properties.Remove(item.Name);
        }

        public new void CopyTo(T[] array, int arrayIndex)
        {
        }

        #endregion IList<T> Members
    }
}
