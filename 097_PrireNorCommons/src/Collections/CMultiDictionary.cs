/*
 * Stores values under a pair of keys by keeping, for each major key, an inner dictionary keyed by
 * the minor key. Writes (Add and the two-key setter) call GetValuesForMayorKey with creation on,
 * so an inner dictionary appears on first use. Reads and Remove call it without creation and treat
 * null as absent. Remove drops a major key once its inner dictionary is empty.
 */
using System.Collections.Generic;

namespace PrireNor.Commons.Collections
{
    /// <summary>
    /// Multi value dictionary that allows to have a dictionary
    /// with two keys.
    /// </summary>
    /// <typeparam name="TKeyMayor">Mayor key type. First level</typeparam>
    /// <typeparam name="TKeyMinor">Minor key type. Second level</typeparam>
    /// <typeparam name="TValue">Value Stored</typeparam>
    public class CMultiDictionary<TKeyMayor, TKeyMinor, TValue>
    {
        /// <summary>
        /// Outer map from each major key to its inner dictionary of minor keys and values.
        /// </summary>
        private CDictionary<TKeyMayor, CDictionary<TKeyMinor, TValue>> m_odMultiValues;
        /// <summary>
        /// Stays null unless the two-comparer constructor sets it; null makes inner dictionaries
        /// use their default comparer.
        /// </summary>
        private IEqualityComparer<TKeyMinor> m_oComparerMinor;            
        
        public CMultiDictionary()
        {
            m_odMultiValues = new CDictionary<TKeyMayor, CDictionary<TKeyMinor, TValue>>();
        }

        public CMultiDictionary(IEqualityComparer<TKeyMayor> comparerMayor)
        {
            m_odMultiValues = new CDictionary<TKeyMayor, CDictionary<TKeyMinor, TValue>>(comparerMayor);
        }

        public CMultiDictionary(IEqualityComparer<TKeyMayor> comparerMayor, IEqualityComparer<TKeyMinor> comparerMinor):this(comparerMayor)
        {
            m_oComparerMinor = comparerMinor;                        
        }

        /// <summary>
        /// Returns the stored inner dictionary itself, so changes through it alter this collection
        /// directly, and emptying it this way leaves the major key in place, unlike Remove.
        /// </summary>
        public CDictionary<TKeyMinor, TValue> this[TKeyMayor keyMayor]
        {
            get
            {
                return m_odMultiValues[keyMayor];
            }            
        }

        public TValue this[TKeyMayor keyMayor, TKeyMinor keyMinor]
        {
            get
            {
                return m_odMultiValues[keyMayor][keyMinor];
            }
            set
            {
                // Creates the inner dictionary for a new major key first, so the assignment always
                // has a target.
                var odValuesByKey = GetValuesForMayorKey(keyMayor, true);
                odValuesByKey[keyMinor] = value;
            }
        }

        public ICollection<TKeyMayor> KeyMayors
        {
            get
            {
                return this.m_odMultiValues.Keys;
            }
        }

        public void Add(TKeyMayor keyMayor, TKeyMinor keyMinor, TValue value)
        {
            var odValuesByKey = GetValuesForMayorKey(keyMayor, true);
            odValuesByKey.Add(keyMinor, value);
        }
        
        public bool ContainsKey(TKeyMayor keyMayor, TKeyMinor keyMinor)
        {
            // No creation here, so checking for a pair never leaves an empty major key behind.
            var odValuesByKey = GetValuesForMayorKey(keyMayor, false);
            return (odValuesByKey != null && odValuesByKey.ContainsKey(keyMinor));
        }

        public bool Remove(TKeyMayor keyMayor, TKeyMinor keyMinor)
        {
            bool bValue = false;
            var odValuesByKey = GetValuesForMayorKey(keyMayor, false);
            if (odValuesByKey != null)
            {
                bValue = odValuesByKey.Remove(keyMinor);
                // Example: if major key A holds only minor 1, Remove(A, 1) empties A's inner
                // dictionary, so A is removed and no longer appears in KeyMayors.
                if (odValuesByKey.Count == 0)
                {
                    //remove also the primary key.
                    m_odMultiValues.Remove(keyMayor);
                }                
            }
            return bValue;            
        }

        /// <summary>
        /// Try to get a value
        /// </summary>
        /// <param name="keyMayor">Key Mayor</param>
        /// <param name="keyMinor">Key Minor</param>
        /// <param name="value">Value found</param>
        /// <returns>true if could find the data, otherwise false</returns>
        public bool TryGetValue(TKeyMayor keyMayor, TKeyMinor keyMinor, out TValue value)
        {
            // Assigned first because an out parameter must be set on every path, including when
            // the major key is missing.
            value = default(TValue);
            bool bValue = false;

            var odValuesByKey = GetValuesForMayorKey(keyMayor, false);
            if (odValuesByKey != null)
            {
                bValue = odValuesByKey.TryGetValue(keyMinor, out value);
            }

            return bValue;
        }

        /// <summary>
        /// Returns the inner dictionary for keyMayor; when it is missing, either creates and
        /// registers an empty one or returns null, as bCreateIfNotExists selects.
        /// </summary>
        private CDictionary<TKeyMinor, TValue> GetValuesForMayorKey(TKeyMayor keyMayor, bool bCreateIfNotExists)
        {
            CDictionary<TKeyMinor, TValue> odValuesByKey;

            if (!m_odMultiValues.TryGetValue(keyMayor, out odValuesByKey))
            {
                if (bCreateIfNotExists)
                {
                    odValuesByKey = CreateValuesForMayorKey();
                    m_odMultiValues.Add(keyMayor, odValuesByKey);
                }
                else
                {
                    odValuesByKey = null;
                }
            }
            return odValuesByKey;
        }

        private CDictionary<TKeyMinor, TValue> CreateValuesForMayorKey()
        {
            if (m_oComparerMinor == null)
            {
                return new CDictionary<TKeyMinor, TValue>();
            }
            return new CDictionary<TKeyMinor, TValue>(m_oComparerMinor);
        }

    }
}
