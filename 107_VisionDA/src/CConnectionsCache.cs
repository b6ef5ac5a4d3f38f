/*
 * Keeps at most one cached database connection, with an optional open transaction, for each pair
 * of calling thread and connection string, so code running later on the same thread can find and
 * reuse it. Each key combines the current thread's hash code with the configuration, and the
 * comparer matches keys on that hash code and on the connection string ignoring case. Registering
 * adds an entry and throws if the pair already has one, unregistering removes it and throws if
 * there is none, and lookups return null on a miss. A register and its unregister must run on the
 * same thread, because both build the key from the current thread. Every access runs under a read
 * or write lock from the lock manager.
 */
using System;
using System.Collections.Generic;
using PrireNor.Commons.Collections;
using Prirenor.UtilCommon.Locks;

namespace Vision.DA
{
    /// <summary>
    /// The lock manager is static, so all instances with the same type arguments share it, while
    /// each instance keeps its own dictionary.
    /// </summary>
    internal class CConnectionsCache<TDbConnection, TDbTransaction> 
        where TDbConnection : class, System.Data.IDbConnection
        where TDbTransaction : class, System.Data.IDbTransaction
    {
        /// <summary>
        /// Administrador de bloqueos de lectura y escritura
        /// </summary>
        private static CReaderWriterLockManager m_oRWLockMgr = new CReaderWriterLockManager();

        /// <summary>
        /// Cache de conexiones, 
        /// </summary>
        private CDictionary<CCachedConnectionKey, CCachedConnection<TDbConnection, TDbTransaction>> m_oCache;

        public CConnectionsCache()
        {
            // The comparer is what lets the freshly built keys in the methods below find stored
            // entries, since it matches on thread hash code and connection string rather than on
            // key object identity.
            this.m_oCache = new CDictionary<CCachedConnectionKey, CCachedConnection<TDbConnection, TDbTransaction>>(new CCachedConnectionKeyComparer());
        }

        internal CCachedConnection<TDbConnection, TDbTransaction> GetCurrentThreadConnection(CConfiguration oDBConfig)
        {
            using (new CReadLock(m_oRWLockMgr))
            {
                CCachedConnection<TDbConnection, TDbTransaction> oCachedConnection;
                // The key is rebuilt from the current thread on every call, so a thread only ever
                // sees its own entry, even when another thread has one for the same configuration.
                var oCachedConnectionKey = new CCachedConnectionKey(System.Threading.Thread.CurrentThread.GetHashCode(), oDBConfig);

                // A miss is turned into an explicit null, and the three boolean checks below rely
                // on that null.
                if (!(this.m_oCache.TryGetValue(oCachedConnectionKey, out oCachedConnection)))
                    oCachedConnection = null;

                return oCachedConnection;
            }
        }

        public bool IsCurrentThreadInTransaction(CConfiguration oDBConfig)
        {
            CCachedConnection<TDbConnection, TDbTransaction> connection = this.GetCurrentThreadConnection(oDBConfig);
            // An entry registered with a null transaction counts as a reused connection but not as
            // being in a transaction.
            return (connection != null && connection.DbTransaction != null);
        }


        public bool IsCurrentThreadInReusedConnection(CConfiguration oDBConfig)
        {
            CCachedConnection<TDbConnection, TDbTransaction> connection = this.GetCurrentThreadConnection(oDBConfig);

            // This gives the same result as HasCurrentThreadConnectionCached, because both only
            // test whether an entry exists.
            return (connection != null);
        }

        public bool HasCurrentThreadConnectionCached(CConfiguration oDBConfig)
        {
            CCachedConnection<TDbConnection, TDbTransaction> oCachedConnection = this.GetCurrentThreadConnection(oDBConfig);
            return (oCachedConnection != null);
        }

        /// <summary>
        /// Agrega la conexión que se ejecuta en un thread
        /// </summary>
        /// <param name="oDbConnection">Instancia de la conexión</param>
        public CCachedConnection<TDbConnection, TDbTransaction> RegisterCurrentThreadConnection(CConfiguration oDBConfig, CConnection<TDbConnection> oDbConnection, TDbTransaction oDbTransaction)
        { 
            // The write lock keeps readers out while the check and the add run, so the duplicate
            // test and the insert act as one step.
            using (new CWriteLock(m_oRWLockMgr))
            {
                var oCachedConnectionKey = new CCachedConnectionKey(System.Threading.Thread.CurrentThread.GetHashCode(), oDBConfig);
                
                // Because connection strings match ignoring case, "Server=A" and "server=a" count
                // as the same slot for a thread. Registering a second connection in that slot
                // throws instead of replacing the first, so a stored connection and its
                // transaction are never dropped without notice.
                if (this.m_oCache.ContainsKey(oCachedConnectionKey))
                    throw new System.ArgumentException("This thread already has a connection registered.");

                // A new entry starts with IsConnReused false. The stored object itself is
                // returned, so property changes made through it are seen by later lookups.
                var oCachedConnection = new CCachedConnection<TDbConnection, TDbTransaction>(oDbConnection, oDbTransaction);
                this.m_oCache.Add(oCachedConnectionKey, oCachedConnection);
                return oCachedConnection;
            }
        }

        /// <summary>
        /// Elimina la conexión que se ejecuta en un thread
        /// </summary>
        public void UnregisterCurrentThreadConnection(CConfiguration oDBConfig)
        {
            using (new CWriteLock(m_oRWLockMgr))
            {
                var oCachedConnectionKey = new CCachedConnectionKey(System.Threading.Thread.CurrentThread.GetHashCode(), oDBConfig);

                // A missing key throws, so unregistering twice, or from a thread other than the
                // registering one, fails.
                if (!this.m_oCache.Remove(oCachedConnectionKey))
                    throw new KeyNotFoundException("This thread has no any connection registered.");
            }
        }

        /// <summary>
        /// Indica si existe alguna conexión cacheada en algún thread
        /// </summary>
        /// <param name="oDBConfig">Configuración de la conexión a la base de datos</param>
        /// <returns>Indica si existe alguna conexión cacheada en algún thread</returns>
        public bool ExistsConnectionCachedInAnyThread(CConfiguration oDBConfig, out string sCachedConnections)
        {
            CList<string> cachedConnections;
            bool existsAnyCachedConnection;

            using (new CReadLock(m_oRWLockMgr))
            {
                cachedConnections = new CList<string>();

                foreach (var oCachedConnectionKey in this.m_oCache.Keys)
                {
                    // A null configuration matches every entry, and the parameterless overload
                    // below relies on this to list all threads.
                    if ((null == oDBConfig) 
                        || string.Equals(oDBConfig.ConnectionString, oCachedConnectionKey.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase))
                    {
                        // Each line reads, for example, "Thread 12 has a reused connection or
                        // transaction (<provider> - <connection string>)" and contains the full
                        // connection string.
                        cachedConnections.Add(string.Format("Thread {0} has a reused connection or transaction ({1} - {2})", oCachedConnectionKey.ThreadHashCode, oCachedConnectionKey.DBConfiguration.ProviderType, oCachedConnectionKey.DBConfiguration.ConnectionString));
                    }
                }

                existsAnyCachedConnection = cachedConnections.Count > 0;
                // Lines are joined with "\n". When nothing matches, the out value is string.Empty
                // rather than null.
                sCachedConnections = existsAnyCachedConnection ? cachedConnections.JoinToString("\n") : string.Empty;
                return existsAnyCachedConnection;
            }
        }

        /// <summary>
        /// Indica si existe alguna conexión cacheada en algún thread
        /// </summary>
        /// <returns>Indica si existe alguna conexión cacheada en algún thread</returns>
        public bool ExistsConnectionCachedInAnyThread(out string sCachedConnections)
        {
            // Passing null makes the match cover every cached entry, whatever its configuration.
            return this.ExistsConnectionCachedInAnyThread(null, out sCachedConnections);
        }

    }


    /// <summary>
    /// Key of CCachedConnection
    /// </summary>
    internal class CCachedConnectionKey
    {
        int m_iThreadHashCode;
        CConfiguration m_oDBConfiguration;
        public int ThreadHashCode { get { return this.m_iThreadHashCode; } }
        public CConfiguration DBConfiguration { get { return this.m_oDBConfiguration; } }

        /// <summary>
        /// Equals and GetHashCode read DBConfiguration.ConnectionString, so a key used with the
        /// comparer needs a non-null configuration.
        /// </summary>
        public CCachedConnectionKey()
        {
        }

        public CCachedConnectionKey(int iThreadHashCode, CConfiguration oDBConfiguration)
        {
            this.m_iThreadHashCode = iThreadHashCode;
            this.m_oDBConfiguration = oDBConfiguration;
        }
    }

    /// <summary>
    /// Clase que representa una conexión a una base de datos perteneciente a un thread determinado
    /// </summary>
    /// <typeparam name="TDbConnection">Tipo de conexión</typeparam>
    internal class CCachedConnection<TDbConnection, TDbTransaction> 
        where TDbConnection : class, System.Data.IDbConnection
        where TDbTransaction : class, System.Data.IDbTransaction
    {
        /// <summary>
        /// Cached connection
        /// </summary>
        private CConnection<TDbConnection> m_oDbConnection;

        /// <summary>
        /// Cached database transaction
        /// </summary>
        private TDbTransaction m_oDbTransaction;

        /// <summary>
        /// ¿Is the connection being reused?
        /// </summary>
        private bool m_bIsConnReused;

        /// <summary>
        /// Obtiene o establece la conexión abierta
        /// </summary>
        public CConnection<TDbConnection> DbConnection
        {
            get { return this.m_oDbConnection; }
            set { this.m_oDbConnection = value; }
        }

        /// <summary>
        /// Obtiene o establece la transacción abierta
        /// </summary>
        public TDbTransaction DbTransaction
        {
            get { return this.m_oDbTransaction; }
            set { this.m_oDbTransaction = value; }
        }

        /// <summary>
        /// Obtiene o establece si la conexión està siendo reutilizada
        /// </summary>
        public bool IsConnReused
        {
            get { return this.m_bIsConnReused; }
            set { this.m_bIsConnReused = value; }
        }

        /// <summary>
        /// The transaction starts as null, so IsCurrentThreadInTransaction reports false until a
        /// transaction is assigned through the setter.
        /// </summary>
        public CCachedConnection(CConnection<TDbConnection> oDbConnection)
        {
            this.m_oDbConnection = oDbConnection;
            this.m_oDbTransaction = default(TDbTransaction);
            this.m_bIsConnReused = false;
        }

        public CCachedConnection(CConnection<TDbConnection> oDbConnection, TDbTransaction oDbTransaction)
        {
            this.m_oDbConnection = oDbConnection;
            this.m_oDbTransaction = oDbTransaction;
            this.m_bIsConnReused = false;
        }
    }

    /// <summary>
    /// Implements IEqualityComparer for CCachedConnectionKey.
    /// </summary>
    internal class CCachedConnectionKeyComparer : IEqualityComparer<CCachedConnectionKey>, IComparer<CCachedConnectionKey>
    {
        public bool Equals(CCachedConnectionKey obj1, CCachedConnectionKey obj2)
        {
            // Two null keys count as equal, and one null key never equals a non-null key.
            if (null == obj1 && null == obj2)
                return true;

            if (null == obj1 || null == obj2)
                return false;

            // Only the thread hash code and the connection string take part. Two configurations
            // that differ only in ProviderType therefore share one slot for a thread.
            return (obj1.ThreadHashCode == obj2.ThreadHashCode)
                && string.Equals(obj1.DBConfiguration.ConnectionString, obj2.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode(CCachedConnectionKey obj)
        {
            // Unlike Equals, a null key throws here.
            if (null == obj)
                throw new ArgumentNullException();

            // The connection string hash here ignores case, as Equals does, so keys that compare
            // as equal always get the same hash code.
            return (obj.ThreadHashCode.GetHashCode() * 29) + StringComparer.OrdinalIgnoreCase.GetHashCode(obj.DBConfiguration.ConnectionString);
        }

        public int Compare(CCachedConnectionKey obj1, CCachedConnectionKey obj2)
        {
            // If either key is null, the default comparer decides: null sorts before any key, and
            // two nulls compare equal.
            if (null == obj1 || null == obj2)
                return Comparer<CCachedConnectionKey>.Default.Compare(obj1, obj2);

            // Ordering is by thread hash code first and then by connection string ignoring case,
            // so the result is 0 exactly when Equals is true. For example, (5,"B") against (5,"a")
            // has equal hash codes and compares "b" after "a", which gives a positive value.
            int iCompareValue = Comparer<int>.Default.Compare(obj1.ThreadHashCode, obj2.ThreadHashCode);

            if (0 == iCompareValue)
                iCompareValue = string.Compare(obj1.DBConfiguration.ConnectionString, obj2.DBConfiguration.ConnectionString, StringComparison.OrdinalIgnoreCase);
            
            return iCompareValue;
        }
    }
}
