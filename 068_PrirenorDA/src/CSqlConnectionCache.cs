using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Locks;
using System.Threading;
using System.Data;

namespace Prirenor.DA
{
    /// <summary>
    /// DBMS communications cache manager. Manages a list of active communication objects (connections and transactions)
    /// organized by thread (HashCode) and database configuration
    /// </summary>
    internal class CConnectionsCache<TDbConnection, TDbTransaction>
        where TDbConnection : class, IDbConnection
        where TDbTransaction : class, IDbTransaction
    {
        /// <summary>
        /// Cached connection table
        /// </summary>
        private Dictionary<CCachedConnectionKey, CCachedConnection<TDbConnection, TDbTransaction>> m_oCache;

        /// <summary>
        /// Our current thread read-write locker manager
        /// </summary>
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        /// <summary>
        /// CConnectionsCache constructor
        /// </summary>
        public CConnectionsCache()
        {
            // The comparer defines key equality as the thread hash together with the connection
            // string, ignoring case, rather than object reference.
            m_oCache = new Dictionary<CCachedConnectionKey, CCachedConnection<TDbConnection, TDbTransaction>>(new CCachedConnectionKeyComparer());
        }

        /// <summary>
        /// Gets a the connection (and its corresponding transaction if this exists) of any database configuration 
        /// that this thread already has registered before
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <returns>Cached connection</returns>
        internal CCachedConnection<TDbConnection, TDbTransaction> GetCurrentThreadConnection(CConfiguration oDBConfig)
        {
            using (new CReadLock(m_oRWLockMgr))
            {
                CCachedConnection<TDbConnection, TDbTransaction> oCachedConnTranCurrThread;
                // The key uses the current thread's hash code, so a thread only ever sees entries
                // it registered itself, one per connection string.
                CCachedConnectionKey oCachedConnTranKey = new CCachedConnectionKey(Thread.CurrentThread.GetHashCode(), oDBConfig);
                if (!m_oCache.TryGetValue(oCachedConnTranKey, out oCachedConnTranCurrThread))
                {
                    // A null result means the thread has nothing registered for this
                    // configuration.
                    oCachedConnTranCurrThread = null;
                }
                return oCachedConnTranCurrThread;
            }
        }

        /// <summary>
        /// An internal method to determine whether or not the current thread is in transaction with a given database configuration
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <returns>Whether or not the current thread is in transaction</returns>
        public bool IsCurrentThreadInTransaction(CConfiguration oDBConfig)
        {
            CCachedConnection<TDbConnection, TDbTransaction> oCachedConnTranCurrThread = GetCurrentThreadConnection(oDBConfig);
            // A registered connection without a transaction counts as reused but not as in a
            // transaction.
            return (oCachedConnTranCurrThread != null) && (oCachedConnTranCurrThread.DbTransaction != null);
        }

        /// <summary>
        /// An internal method to determine whether or not the current thread has a reused connection established with a given database configuration
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <returns>Whether or not the current thread has a reused connection established</returns>
        public bool IsCurrentThreadInReusedConnection(CConfiguration oDBConfig)
        {
            return GetCurrentThreadConnection(oDBConfig) != null;
        }

        /// <summary>
        /// An internal method to determine whether or not a connection has already been registered for the current thread with a given database configuration
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <returns>Whether or not a connection has already been registered for the current thread </returns>
        public bool HasCurrentThreadConnectionCached(CConfiguration oDBConfig)
        {
            // Return the operation result
            return GetCurrentThreadConnection(oDBConfig) != null;
        }

        /// <summary>
        /// An internal method to register the current thread especified connection and transaction into the cache
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <param name="oDbConnection">Connection object</param>
        /// <param name="oDbTransaction">Transaction object</param>
        public CCachedConnection<TDbConnection, TDbTransaction> RegisterCurrentThreadConnection(CConfiguration oDBConfig,
            CConnection<TDbConnection> oDbConnection, TDbTransaction oDbTransaction)
        {

            // The write lock makes the existence check and the insert one step, so no other thread
            // can add an entry in between.
            using (new CWriteLock(m_oRWLockMgr))
            {

                CCachedConnectionKey oCachedConnTranKey = new CCachedConnectionKey(
                                                                Thread.CurrentThread.GetHashCode(),
                                                                oDBConfig);
                if (!m_oCache.ContainsKey(oCachedConnTranKey))
                {
                    CCachedConnection<TDbConnection, TDbTransaction> oCachedConn = new CCachedConnection<TDbConnection, TDbTransaction>(oDbConnection, oDbTransaction);
                    m_oCache.Add(oCachedConnTranKey, oCachedConn);
                    return oCachedConn;
                }
                else
                {
                    // Registering a second time for the same thread and connection string throws,
                    // so callers must unregister first.
                    throw new ArgumentException("This thread already has a connection registered.");
                }
            }
        }

        /// <summary>
        /// An internal method to unregister the current thread connection object from the cache
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        public void UnregisterCurrentThreadConnection(CConfiguration oDBConfig)
        {
            using (new CWriteLock(m_oRWLockMgr))
            {
                CCachedConnectionKey oCachedConnTranKey = new CCachedConnectionKey(
                                                                Thread.CurrentThread.GetHashCode(),
                                                                oDBConfig);
                // Unregistering when nothing is registered throws KeyNotFoundException instead of
                // being ignored.
                if (!m_oCache.Remove(oCachedConnTranKey))
                {
                    throw new KeyNotFoundException("This thread has no any connection registered.");
                }
            }
        }

        /// <summary>
        /// An internal method to determine whether or not some of our processes has used the provided database configuration
        /// without cleaning up the registered connection association
        /// </summary>
        /// <param name="oDBConfig">Database configuration object</param>
        /// <param name="sCachedConnections">out parameter - If function return true, sCachedConnections has the cache connections identifiers</param>
        /// <returns>Whether or not we have a reused connection object with the provided database configuration</returns>
        public bool ExistsConnectionCachedInAnyThread(CConfiguration oDBConfig, out string sCachedConnections)
        {
            using (new CReadLock(m_oRWLockMgr))
            {
                List<string> lstCachedConnections = new List<string>();
                foreach (CCachedConnectionKey oKey in m_oCache.Keys)
                {
                    // A null configuration matches every entry, which is how the parameterless
                    // overload lists all threads.
                    if (oDBConfig == null || string.Equals(oDBConfig.ConnectionString, oKey.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase))
                    {
                        lstCachedConnections.Add(string.Format("Thread {0} has a reused connection or transaction ({1} - {2})",
                            oKey.ThreadHashCode, oKey.DBConfiguration.ProviderType, oKey.DBConfiguration.ConnectionString));
                    }
                }
                bool bExists = lstCachedConnections.Count > 0;
                // Entries are joined with newlines, and the output is empty when nothing matches.
                sCachedConnections = bExists ? string.Join("\n", lstCachedConnections) : string.Empty;
                return bExists;
            }
        }

        /// <summary>
        /// An internal method to determine whether or not some of our processes has used a reused connection or transaction
        /// without cleaning up the registered open session association
        /// </summary>
        /// <param name="sCachedConnections">out parameter - If function return true, sCachedConnections has the cache connections identifiers</param>
        /// <returns>Whether or not we have a reused connection or transaction objects</returns>
        public bool ExistsConnectionCachedInAnyThread(out string sCachedConnections)
        {
            return ExistsConnectionCachedInAnyThread(null, out sCachedConnections);
        }

    }

    /// <summary>
    /// Cached connection key object
    /// </summary>
    internal class CCachedConnectionKey
    {

        #region Attributes

        private int m_iThreadHashCode;
        private CConfiguration m_oDBConfiguration;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the thread hashcode
        /// </summary>
        public int ThreadHashCode
        {
            get { return m_iThreadHashCode; }
        }

        /// <summary>
        /// Gets the database configuration
        /// </summary>
        public CConfiguration DBConfiguration
        {
            get { return m_oDBConfiguration; }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// CCachedConnectionKey constructor
        /// </summary>
        public CCachedConnectionKey() { }
        
        /// <summary>
        /// CCachedConnectionKey constructor
        /// </summary>
        /// <param name="iThreadHashCode">Thread Hashcode</param>
        /// <param name="oDBConfiguration">Database configuration</param>
        public CCachedConnectionKey(int iThreadHashCode, CConfiguration oDBConfiguration)
        {
            m_iThreadHashCode = iThreadHashCode;
            m_oDBConfiguration = oDBConfiguration;
        }

        #endregion
    }

    /// <summary>
    /// Represents the current communication cached object
    /// </summary>
    internal class CCachedConnection<TDbConnection, TDbTransaction>
        where TDbConnection : class, IDbConnection
        where TDbTransaction : class, IDbTransaction
    {
        #region Attributes

        private CConnection<TDbConnection> m_oDbConnection;
        private TDbTransaction m_oDbTransaction;
        private bool m_bIsConnReused;
      
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the database connection
        /// </summary>
        public CConnection<TDbConnection> DbConnection
        {
            get { return m_oDbConnection; }
            set { m_oDbConnection = value; }
        }

        /// <summary>
        /// Gets or sets the transaction
        /// </summary>
        public TDbTransaction DbTransaction
        {
            get { return m_oDbTransaction; }
            set { m_oDbTransaction = value; }
        }

        /// <summary>
        /// Gets or sets the whether or not the database connection is in a reuse state
        /// </summary>
        public bool IsConnReused
        {
            get { return m_bIsConnReused; }
            set { m_bIsConnReused = value; }
        }

        #endregion

        #region Public Functions
            
        /// <summary>
        /// CCachedConnection constructor
        /// </summary>
        /// <param name="oDbConnection">Database Connection</param>
        public CCachedConnection(CConnection<TDbConnection> oDbConnection) 
        {
            this.m_oDbConnection = oDbConnection;
            this.m_oDbTransaction = default(TDbTransaction);
            this.m_bIsConnReused = false;
        }

        /// <summary>
        /// CCachedConnection constructor
        /// </summary>
        /// <param name="oDbConnection">Database Connection</param>
        /// <param name="oDbTransaction">Transaction</param>
       public CCachedConnection(CConnection<TDbConnection> oDbConnection, TDbTransaction oDbTransaction) 
       {
            this.m_oDbConnection = oDbConnection;
            this.m_oDbTransaction = oDbTransaction;
            this.m_bIsConnReused = false;
       }

       #endregion
    }

    /// <summary>
    /// Represents a comparer class for the cached connection collection
    /// </summary>
    internal class CCachedConnectionKeyComparer : IEqualityComparer<CCachedConnectionKey>, IComparer<CCachedConnectionKey>
    {

        #region Public Functions

        /// <summary>
        /// CCachedConnectionKeyComparer constructor
        /// </summary>
        public CCachedConnectionKeyComparer ()
		{
	    }
        
        /// <summary>
        /// Determines whether the two specified objects are equal
        /// </summary>
        /// <param name="obj1">First object to be compared</param>
        /// <param name="obj2">Second object to be compared</param>
        /// <returns>true if the two specified objects are equal, otherwise false</returns>
        public bool Equals(CCachedConnectionKey obj1, CCachedConnectionKey obj2)
        {
            // Shortcut here
            if (obj1 == null && obj2 == null)
            {
                return true;
            }
            // Shortcuts that tell values are not equal
            if (obj1 == null || obj2 == null)
            {
                return false;
            }
            // Only the connection string is compared, ignoring case, so two configuration objects
            // with the same string share a cache entry. A null configuration on a key throws here.
            return obj1.ThreadHashCode == obj2.ThreadHashCode && String.Equals(obj1.DBConfiguration.ConnectionString, obj2.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase);
        }
        
        /// <summary>
        /// Gets the hashcode for the specified object
        /// </summary>
        /// <param name="obj">Object to be used to generate the hashcode</param>
        /// <returns>Object hashcode</returns>
        public int GetHashCode(CCachedConnectionKey obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException();
            }
            // The hash uses the same case-insensitive string comparison as Equals, so keys that
            // are equal always produce the same hash.
            return obj.ThreadHashCode.GetHashCode() * 29 + StringComparer.OrdinalIgnoreCase.GetHashCode(obj.DBConfiguration.ConnectionString);
        }

        /// <summary>
        /// Compares two objects and returns an indication of their relative sort order
        /// </summary>
        /// <param name="obj1">First object to be compared</param>
        /// <param name="obj2">Second object to be compared</param>
        /// <returns>0 if both objects are null; or -1 if obj1 is null; or 1 if obj2 is null; otherwise, an appropriate integer</returns>
        public int Compare(CCachedConnectionKey obj1, CCachedConnectionKey obj2)
        {
            // Shortcuts that tell values are not equal
            if (obj1 == null || obj2 == null)
            {
                // With at least one null argument, the default comparer orders null before
                // non-null.
                return Comparer<CCachedConnectionKey>.Default.Compare(obj1, obj2);
            }
            int iValue = Comparer<int>.Default.Compare(obj1.ThreadHashCode, obj2.ThreadHashCode);
            if (iValue == 0)
            {
                // Keys are ordered by thread hash first, and the connection string is compared
                // only when the thread hashes are equal.
                iValue = String.Compare(obj1.DBConfiguration.ConnectionString, obj2.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase);
            }
            return iValue;
        }

       #endregion
    }
}
