/*
 * Wraps a private Dictionary so that every member takes a read or write lock from one shared lock
 * manager before touching it. Lookups and copies use the read lock, and changes use the write
 * lock. The Safe methods test under the read lock and take the write lock only when a change is
 * needed, then check again before changing anything. Enumerating the wrapper itself throws, so
 * callers read Keys or Values, which return copied lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.UtilCommon.Locks;

namespace PrireNor.Commons.Collections.ThreadSafe
{
    [Serializable]
    public class CThreadSafeDictionary<TKey, TValue> : IThreadSafeDictionary<TKey, TValue>
    {
        private IDictionary<TKey, TValue> m_oDict;
        /// <summary>
        /// One manager shared by all members; each CReadLock or CWriteLock scope is disposed at the
        /// end of its using block, including when the member throws.
        /// </summary>
        private CReaderWriterLockManager m_oLockMgr = new CReaderWriterLockManager();

        public CThreadSafeDictionary()
        {
            m_oDict = new Dictionary<TKey, TValue>();
        }

        public CThreadSafeDictionary(IDictionary<TKey, TValue> dictionary)
        {
            // Copies the entries into a new Dictionary with the default comparer, so later changes
            // to the caller's dictionary are not seen here; a null argument throws
            // ArgumentNullException.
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

        public CThreadSafeDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer)
        {
            m_oDict = new Dictionary<TKey, TValue>(dictionary, comparer);
        }

        public CThreadSafeDictionary(int capacity, IEqualityComparer<TKey> comparer)
        {
            m_oDict = new Dictionary<TKey, TValue>(capacity, comparer);
        }

        /// <summary>
        /// Returns the stored value, calling dGetNewValue only when the key is absent. If two
        /// callers race on the same missing key, both pass the read check, but the second finds the
        /// entry on its recheck and returns the first caller's value without calling the factory.
        /// </summary>
        public TValue AddIfNotExistsSafe(TKey key, DGetNewValue<TValue> dGetNewValue)
        {
            using (new CReadLock(m_oLockMgr))
            {
                TValue value;
                if (!m_oDict.TryGetValue(key, out value))
                {
                    using (new CWriteLock(m_oLockMgr))
                    {
                        // Rechecked under the write lock because another thread may have added the
                        // key since the read check, and Add would throw on that duplicate.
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
        /// Same check-then-add as above with a ready value; if the key already exists, newValue is
        /// dropped and the stored value is returned.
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
        /// Inserts or overwrites under one write lock, so a duplicate key never throws here.
        /// </summary>
        public void MergeSafe(TKey key, TValue newValue)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                if (m_oDict.ContainsKey(key))
                    m_oDict[key] = newValue;
                else
                    m_oDict.Add(key, newValue);
            }
        }

        /// <summary>
        /// A missing key is a no-op; a present key is rechecked under the write lock before it is
        /// removed.
        /// </summary>
        public void RemoveSafe(TKey key)
        {
            using (new CReadLock(m_oLockMgr))
            {
                if (m_oDict.ContainsKey(key))
                {
                    using (new CWriteLock(m_oLockMgr))
                    {
                        if (m_oDict.ContainsKey(key))
                            m_oDict.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike RemoveSafe, this always takes the write lock and reports whether an entry was
        /// removed.
        /// </summary>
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
                return m_oDict.TryGetValue(key, out value);
            }
        }

        public virtual TValue this[TKey key]
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    // Throws KeyNotFoundException for a missing key; TryGetValue suits lookups
                    // where the key may be absent.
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

        public virtual ICollection<TKey> Keys
        {
            get
            {
                using (new CReadLock(m_oLockMgr))
                {
                    // Copied under the read lock, so callers can loop over it while other threads
                    // change the dictionary; the copy does not follow later changes.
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

        public virtual void Clear()
        {
            using (new CWriteLock(m_oLockMgr))
            {
                m_oDict.Clear();
            }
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

        public virtual void Add(KeyValuePair<TKey, TValue> item)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                ((ICollection<KeyValuePair<TKey, TValue>>)m_oDict).Add(item);
            }
        }

        public virtual void Add(TKey key, TValue value)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                // Throws ArgumentException if the key is present; AddIfNotExistsSafe or MergeSafe
                // avoid that.
                m_oDict.Add(key, value);
            }
        }

        public virtual bool Remove(KeyValuePair<TKey, TValue> item)
        {
            using (new CWriteLock(m_oLockMgr))
            {
                return ((ICollection<KeyValuePair<TKey, TValue>>)m_oDict).Remove(item);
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
                    // The backing store is always a Dictionary, which reports false here.
                    return m_oDict.IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Both generic and non-generic enumeration throw, so a foreach over this object fails at
        /// run time.
        /// </summary>
        public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            throw new NotSupportedException("Cannot enumerate a threadsafe dictionary.  Instead, enumerate the keys or values collection");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new NotSupportedException("Cannot enumerate a threadsafe dictionary.  Instead, enumerate the keys or values collection");
        }
    }
}
