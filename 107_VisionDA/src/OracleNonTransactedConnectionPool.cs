using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace Vision.DA
{
    /// <summary>
    /// Reuses open connections taken from a shared queue. The handed-out ones are tracked by hash
    /// code, so returning a connection that was never handed out is refused.
    /// </summary>
    internal class OracleNonTransactedConnectionPool
    {
        static Queue<OracleConnection> queuedconnections = new Queue<OracleConnection>();
        static List<int> outcon = new List<int>();

        /// <summary>
        /// Obtains a connection from pool, opened and non transacted.
        /// </summary>
        /// <returns>An oracle connection</returns>
        public static OracleConnection GetOpenAndNonTransactedConnectionFromPool(string connectionString, string server, string username, string pwd, string db)
        {
            OracleConnection conexion = null;
            
            lock (queuedconnections)
            {
                if (queuedconnections.Count > 0)
                {
                    conexion = queuedconnections.Dequeue();
                }
                else
                {
                    // Falls back to a connection string assembled from its parts when no full
                    // string is given.
                    if (!string.IsNullOrEmpty(connectionString))
                        conexion = new OracleConnection(connectionString);
                    else 
                        conexion = new OracleConnection("Server=" + server + ";User ID=" + username + ";Password=" + pwd + ";Database=" + db + ";");
                }
                lock (outcon)
                    outcon.Add(conexion.GetHashCode());
                // Opening happens inside the queue lock, so a slow open blocks every other caller.
                if (conexion.State != ConnectionState.Open)
                    conexion.Open();
                return conexion;
            }
        }


        /// <summary>
        /// Returns false when the connection was not handed out by this pool. Both lists are read
        /// and changed under the same locks, in the same order, as in
        /// GetOpenAndNonTransactedConnectionFromPool.
        /// </summary>
        public static bool ReturnConnectionToPool(OracleConnection newConnection)
        {
            int hashcon = newConnection.GetHashCode();
            lock (queuedconnections)
            {
                lock (outcon)
                {
                    if (outcon.Contains(hashcon))
                    {
                        queuedconnections.Enqueue(newConnection);
                        outcon.Remove(hashcon);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
