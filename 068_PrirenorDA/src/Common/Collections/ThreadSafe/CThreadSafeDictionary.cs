/*
 * Wraps a private Dictionary so that each member takes a read lock or a write lock from one lock
 * manager before touching it. Lookups, Count, Keys, Values and CopyTo take the read lock, and
 * mutators take the write lock. The Safe methods check-then-act: they probe under the read lock
 * and take the write lock, checking again, only when a change is needed. Direct enumeration
 * throws, so callers iterate the Keys or Values copies instead.
 */
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon.Locks;

namespace Prirenor.DA.Common.Collections.ThreadSafe
{
    /// <summary>
    /// Factory for a value, called by AddIfNotExistsSafe only when the key is still missing while
    /// the write lock is held.
    /// </summary>
    internal delegate TValue DGetNewValue<TValue>();

    /// <summary>
    /// Dictionary contract with add-if-missing, upsert and remove-if-present operations layered on
    /// top.
    /// </summary>
    internal interface IThreadSafeDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        TValue AddIfNotExistsSafe(TKey key, DGetNewValue<TValue> dGetNewValue);
        TValue AddIfNotExistsSafe(TKey key, TValue newValue);
        void MergeSafe(TKey key, TValue newValue);
        void RemoveSafe(TKey key);
    }


    [System.Serializable]
    internal class CThreadSafeDictionary<TKey, TValue> : IThreadSafeDictionary<TKey, TValue>
    {
        #region Fields
        /// <summary>
        /// Backing store; every access goes through m_oLockMgr, and it is never returned to callers
        /// directly.
        /// </summary>
        private IDictionary<TKey, TValue> m_oDict;
        /// <summary>
        /// One lock manager shared by all members, so reads and writes on m_oDict are ordered
        /// against each other.
        /// </summary>
        private CReaderWriterLockManager m_oLockMgr = new CReaderWriterLockManager();
        #endregion Fields

        #region Constructor
        public CThreadSafeDictionary()
        {
            m_oDict = new Dictionary<TKey, TValue>();
        }
        public CThreadSafeDictionary(IDictionary<TKey, TValue> dictionary)
        {
            m_oDict = new Dictionary<TKey, TValue>(dictionary);
        }
        public CThreadSafeDictionary(IEqualityComparer<TKey> comparer)
        {
            m_oDict = new Dictionary<TKey, TValue>(comparer);
        }
        public CThreadSafeDictionary(int capacity)
        {
            m_oDict = new Dictionary<TKey, TValue>(capacity);
        }
        public CThreadSafeDictionary(IDictionary<TKey, TValue> dictionary,
                              IEqualityComparer<TKey> comparer)
        {
            m_oDict = new Dictionary<TKey, TValue>(dictionary, comparer);
        }
        public CThreadSafeDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            m_oDict = new Dictionary<TKey, TValue>(capacity, comparer);
        }
        #endregion Constructor

        #region Thread Safe methods

        /// <summary>
        /// Returns the existing value for key, or builds one through dGetNewValue and stores it.
        /// Example: two threads both miss key K under the read lock; the first to get the write
        /// lock builds and adds the value, and the second finds it on the re-check and returns that
        /// same value, so the factory runs once. If the factory throws, nothing is added and the
        /// exception leaves after the using blocks dispose the locks.
        /// </summary>
        public TValue AddIfNotExistsSafe(TKey key, DGetNewValue<TValue> dGetNewValue)
        {
            using (new CReadLock(m_oLockMgr))
            {
                TValue value;

                if (!m_oDict.TryGetValue(key, out value))
                {
                    // The write lock is taken while the read lock is still held; the second
                    // TryGetValue is needed because another thread may have added the key between
                    // the first probe and this point.
                    using (new CWriteLock(m_oLockMgr))
                    {
                        //Avoid race conditions
                        if (!m_oDict.TryGetValue(key, out value))
                        {
                            value = dGetNewValue();
                            m_oDict.Add(key, value);
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// When the key already exists, the stored value is returned and newValue is dropped, so
        /// callers should use the return value.
        /// </summary>
        public TValue AddIfNotExistsSafe(TKey key, TValue newValue)
        {
            using (new CReadLock(m_oLockMgr))
            {
                TValue value;

                if (!m_oDict.TryGetValue(key, out value))
                {
                    using (new CWriteLock(m_oLockMgr))
                    {
                        //Avoid race conditions
                        if (!m_oDict.TryGetValue(key, out value))
                        {
                            m_oDict.Add(key, newValue);
                            value = newValue;
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Upsert under a single write lock, so no other thread can act between the existence check
        /// and the write.
        /// </summary>
        public void MergeSafe(TKey key, TValue newValue)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                if (m_oDict.ContainsKey(key))
                {
                    m_oDict[key] = newValue;
                }
                else
                {
                    m_oDict.Add(key, newValue);
                }
            }
        }

        /// <summary>
        /// A missing key is a silent no-op, and nothing is reported back, unlike Remove, which
        /// returns a bool.
        /// </summary>
        public void RemoveSafe(TKey key)
        {
            using (new CReadLock(m_oLockMgr))
            {
                if (m_oDict.ContainsKey(key))
                {
                    using (new CWriteLock(m_oLockMgr))
                    {
                        //Avoid race conditions
                        if (m_oDict.ContainsKey(key))
                        {
                            m_oDict.Remove(key);
                        }
                    }
                }
            }
        }

        #endregion Thread Safe methods

        #region IDictionary <TKey, TValue> Members


        public virtual bool Remove(TKey key)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                return m_oDict.Remove(key);
            }
        }

        public virtual bool ContainsKey(TKey key)
        {
            using (new CReadLock(m_oLockMgr))
            {
                return m_oDict.ContainsKey(key);
            }
        }

        public virtual bool TryGetValue(TKey key, out TValue value) 
        {
            using (new CReadLock(m_oLockMgr))
            {
                return m_oDict.TryGetValue(key, out  value);
            }
        }

        /// <summary>
        /// The getter keeps Dictionary behaviour, so a missing key throws KeyNotFoundException; the
        /// setter adds or replaces.
        /// </summary>
        public virtual TValue this[TKey key]
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    return m_oDict[key];
                }
            }
            set
            {
                using (new CWriteLock(m_oLockMgr))
                {
                    m_oDict[key] = value;
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the read lock, so callers can enumerate it while other
        /// threads change the dictionary.
        /// </summary>
        public virtual ICollection<TKey> Keys
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    return new List<TKey>(m_oDict.Keys);
                }
            }
        }

        public virtual ICollection<TValue> Values 
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    return new List<TValue>(m_oDict.Values);
                }
            }
        }
        #endregion

        #region ICollection <KeyValuePair <TKey, TValue>> Members

        public virtual void Clear()
        {
            using (new CWriteLock(m_oLockMgr))
                m_oDict.Clear();
        }

        public virtual int Count
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    return m_oDict.Count;
                }
            }
        }

        public virtual bool Contains(KeyValuePair<TKey, TValue> item) 
        {
            using (new CReadLock(m_oLockMgr))
            {
                return m_oDict.Contains(item);
            }
        } 

        /// <summary>
        /// Throws like Dictionary.Add when the key already exists; AddIfNotExistsSafe or MergeSafe
        /// avoid that.
        /// </summary>
        public virtual void Add(KeyValuePair<TKey, TValue> item)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                m_oDict.Add(item);
            }
        }
        public virtual void Add(TKey key, TValue value)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                m_oDict.Add(key, value);
            }
        }

        public virtual bool Remove(KeyValuePair<TKey, TValue> item)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                return m_oDict.Remove(item);
            }
        }

        

        public virtual void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) 
        {
            using (new CReadLock(m_oLockMgr))
            {
                m_oDict.CopyTo(array, arrayIndex);
            }
        }

        public virtual bool IsReadOnly
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    return m_oDict.IsReadOnly;
                }
            }
        }
        #endregion

        #region IEnumerable <KeyValuePair <TKey, TValue>> Members

        /// <summary>
        /// Always throws, as does the non-generic version below, so a foreach over this dictionary
        /// fails at runtime; iterate Keys or Values, which are copies.
        /// </summary>
        public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() 
        {
            throw new System.NotSupportedException(
               "Cannot enumerate a threadsafe dictionary.  Instead, enumerate the keys or values collection"
            );
        }


        #endregion


        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator() 
        {
            throw new System.NotSupportedException(
                "Cannot enumerate a threadsafe dictionary.  Instead, enumerate the keys or values collection"
            );
        }

        #endregion
    }
}
