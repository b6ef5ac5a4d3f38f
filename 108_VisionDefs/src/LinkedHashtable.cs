/*
 * Keeps values in a list in insertion order, with a dictionary mapping each key to its value's
 * index in that list. Add appends the value and records its index, and the indexer and TryGetValue
 * read through that index. Remove clears the slot instead of deleting it, so the list never
 * shrinks and every stored index stays valid. Count comes from the dictionary, not the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Vision.Defs
{
    public class LinkedHashtable<K, T> : IDictionary<K, T>
    {
        /// <summary>
        /// Grows on each Add and shrinks only on Clear; a removed key's slot keeps default(T).
        /// </summary>
        private List<T> m_List = new List<T>();
        /// <summary>
        /// Each index is unique because Add records the list length just before appending.
        /// </summary>
        private Dictionary<K, int> m_Hash = new Dictionary<K, int>();

        #region IDictionary<K,T> Members

        public T this[K key]
        {
            get
            {
                if (m_Hash.ContainsKey(key))
                {
                    return m_List[m_Hash[key]];
                }
                else
                {
                    // A missing key yields default(T) instead of throwing, so a stored default
                    // looks the same as an absent key; TryGetValue tells them apart.
                    return default(T);
                }
            }
            set
            {
                if (m_Hash.ContainsKey(key))
                {
                    // An existing key is overwritten in place and keeps its position; a new key is
                    // appended through Add.
                    m_List[m_Hash[key]] = value;
                }
                else
                {
                    this.Add(key, value);
                }
            }
        }

        public ICollection<K> Keys
        {
            get { return m_Hash.Keys; }
        }

        public ICollection<T> Values
        {
            // Only the slots of keys still present, in insertion order; slots left by Remove are
            // skipped.
            get
            {
                var live = new HashSet<int>(m_Hash.Values);
                var values = new List<T>();
                for (int i = 0; i < m_List.Count; i++)
                    if (live.Contains(i)) values.Add(m_List[i]);
                return values;
            }
        }

        public void Add(K key, T value)
        {
            // The dictionary is updated first, so a duplicate key throws before the list grows and
            // the two stay in step; after adding a then b, a maps to 0, b to 1, and the next key
            // gets 2.
            m_Hash.Add(key, m_List.Count);
            m_List.Add(value);
        }

        public void Clear()
        {
            m_List.Clear();
            m_Hash.Clear();
        }

        public bool Contains(T value)
        {
            return m_List.Contains(value);
        }

        public bool ContainsKey(K key)
        {
            return m_Hash.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            if (m_Hash.ContainsKey(key))
            {
                // Deleting the slot would shift later indices; after removing a from a, b, c the
                // list still has 3 slots and b still maps to 1.
                m_List[m_Hash[key]] = default(T);
                m_Hash.Remove(key);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool TryGetValue(K key, out T value)
        {
            if (ContainsKey(key))
            {
                value = this[key];
                return true;
            }
            
            value = default(T);
            return false;
        }

        #endregion

        #region ICollection<KeyValuePair<K,T>> Members

        public void Add(KeyValuePair<K, T> valPair)
        {
            this.Add(valPair.Key, valPair.Value);
        }

        public bool Contains(KeyValuePair<K, T> valPair)
        {
            return ContainsKey(valPair.Key) && Contains(valPair.Value);
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void CopyTo(KeyValuePair<K, T>[] keyArray, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            // After 3 adds and 1 remove this is 2 while the list still holds 3 slots.
            get { return m_Hash.Count; }
        }

        public bool Remove(KeyValuePair<K, T> valPair)
        {
            // The pair's value is ignored; removal goes by key alone.
            return this.Remove(valPair.Key);
        }

        #endregion

        #region IEnumerable<KeyValuePair<K,T>> Members

        IEnumerator<KeyValuePair<K, T>> IEnumerable<KeyValuePair<K, T>>.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICollection<KeyValuePair<K,T>> Members


        public void CopyTo(Array array, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICollection Members


        public bool IsFixedSize
        {
            get { return false; }
        }

        #endregion
    }
}
