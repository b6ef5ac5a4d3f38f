using System;
using System.Collections.Generic;

namespace Prirenor.DA.Defs
{
    /// <summary>
    /// Represents a collection of key/value pairs, which keeps the keys in the order that they were added.
    /// <seealso cref="System.Collections.IDictionary"/>
    /// </summary>
    /// <typeparam name="T">The type of the values.</typeparam>
    public class LinkedHashtable<T> : IDictionary<long, T>
    {

        /// <summary>
        /// The three fields stay in step. m_Hash maps a key to its slot index, and that index
        /// addresses the same position in m_KeyList and m_ValueList.
        /// </summary>
        List<long> m_KeyList = new List<long>();
        List<T> m_ValueList = new List<T>();
        Dictionary<long, long> m_Hash = new Dictionary<long, long>();

        #region IDictionary<long,T> Members

        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
        public T this[long key]
        {
            get
            {
                long index = -1;

                // A missing key yields default(T) instead of throwing KeyNotFoundException, so
                // null and "absent" look the same for reference types.
                if (m_Hash.TryGetValue(key, out index))
                {

                    return m_ValueList[(int)index];
                }
                else
                {
                    return default(T);
                }

            }
            set
            {
                long index = -1;

                // An existing key is updated in place and keeps its original position in the
                // order.
                if (m_Hash.TryGetValue(key, out index))
                {
                    m_KeyList[(int)index] = key;
                    m_ValueList[(int)index] = value;
                }
                else
                {
                    Add(key, value);
                }
            }
        }

        /// <summary>
        /// Gets an ICollection containing the keys of the IDictionary.
        /// </summary>
        public ICollection<long> Keys
        {
            get
            {
                List<long> keys = new List<long>();
                for (int i = 0; i < m_KeyList.Count; i++)
                    if (IsLiveSlot(i)) keys.Add(m_KeyList[i]);
                return keys;
            }
        }
        /// <summary>
        /// Gets an ICollection containing the values in the IDictionary.
        /// </summary>
        public ICollection<T> Values
        {
            get
            {
                List<T> values = new List<T>();
                for (int i = 0; i < m_ValueList.Count; i++)
                    if (IsLiveSlot(i)) values.Add(m_ValueList[i]);
                return values;
            }
        }

        private bool IsLiveSlot(int i)
        {
            long index;
            return m_Hash.TryGetValue(m_KeyList[i], out index) && index == i;
        }

        /// <summary>
        /// Adds an element with the provided key and value to the IDictionary.
        /// </summary>
        public void Add(long key, T value)
        {
            // Adding an existing key does not throw. The old entry is removed first, so the key
            // moves to the end. For example, keys 1, 2, 1 leave the slots -1, 2, 1.
            Remove(key);
            // The new slot index is the current list length, taken before appending, so it equals
            // the position the key and value are about to occupy.
            int index = m_KeyList.Count;
            m_Hash.Add(key, index);
            m_KeyList.Add(key);
            m_ValueList.Add(value);

        }

        public void Add(KeyValuePair<long, T> valPair)
        {
            Add(valPair.Key, valPair.Value);

        }

        /// <summary>
        /// Returns a Boolean value indicating whether the collection is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }


        /// <summary>
        /// Removes all items from the IDictionary.
        /// </summary>
        public void Clear()
        {
            m_KeyList.Clear();
            m_ValueList.Clear();
            m_Hash.Clear();

        }

        /// <summary>
        /// Removes the element with the specified key from the IDictionary.
        /// </summary>
        public bool Remove(long key)
        {
            // Removal leaves the slot in both lists, marked with key -1 and default(T), so later
            // indices stored in m_Hash stay valid.
            long index = -1;
            if (m_Hash.TryGetValue(key, out index))
            {
                // Slots are never compacted; Count, Keys and Values skip removed entries by
                // consulting m_Hash. After adding 1 and 2 then removing 1, Count is 1 and Keys is 2.
                m_KeyList[(int)index] = -1;
                m_ValueList[(int)index] = default(T);
                m_Hash.Remove(key);
                return true;
            }
            else return false;

        }

        public void CopyTo(KeyValuePair<long, T>[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(KeyValuePair<long, T> valPair)
        {
            return Remove(valPair.Key);

        }

        /// <summary>
        /// Determines whether the Collection contains a specific value.
        /// </summary>
        public bool Contains(T value)
        {
            // Linear scan that also sees the default(T) left in removed slots.
            return m_ValueList.Contains(value);
        }

        public bool Contains(KeyValuePair<long, T> valPair)
        {
            // The value is searched across all entries, not only at this key, so a pair can match
            // when the key holds a different value.
            return ContainsKey(valPair.Key) && Contains(valPair.Value);

        }

        /// <summary>
        /// Determines whether the IDictionary contains an element with the specified key.
        /// </summary>
        public bool ContainsKey(long key)
        {
            return m_Hash.ContainsKey(key);
        }

        #endregion

        #region ICollection<KeyValuePair<long,T>> Members

        /// <summary>
        /// Gets a value containing the number of elements in the collection.
        /// </summary>
        public int Count { get { return m_Hash.Count; } }



        #endregion

        #region IEnumerable<KeyValuePair<long,T>> Members

        /// <summary>
        /// Gets an enumerator for the collection.
        /// </summary>
        IEnumerator<KeyValuePair<long, T>> IEnumerable<KeyValuePair<long, T>>.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets an enumerator for the collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the elements of the collection into an Array, starting at a particular Array index.
        /// </summary>
        public void CopyTo(Array array, long index)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        #endregion
        #region IDictionary<long,T> Members


        /// <summary>
        /// Copies the elements of the collection into an Array, starting at a particular Array index.
        /// </summary>
        public void CopyTo(KeyValuePair<long, T>[] keyArray, long index)

        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Provides Key and assosiate value from array.
        /// </summary>
        public bool TryGetValue(long key, out T value)
        {
            // Same lookup rule as the indexer, but a missing key is reported by the false return
            // and default(T).
            long index = -1;

            if (m_Hash.TryGetValue(key, out index))
            {

                value = m_ValueList[(int)index];
                return true;
            }
            else
            {
                value = default(T);
                return false;
            }
        }


        #endregion

        #region IDictionary Members

        /// <summary>
        /// Returns a Boolean value indicating whether the collection has a fixed size.
        /// </summary>
        public bool IsFixedSize
        {
            get { return false; }
        }

        #endregion



    }
}
