/*
 * Keeps a static queue of open Oracle connections for reuse outside transactions. Getting a
 * connection dequeues one or creates a new one, records its hash code as checked out, and opens it
 * if needed. Returning a connection enqueues it only if its hash code is recorded as checked out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.DataAccess.Client;

namespace Prirenor.DA
{
    internal class OracleNonTransactedConnectionPool
    {
        private static Queue<OracleConnection> queuedconnections = new Queue<OracleConnection>();
        /// <summary>
        /// Holds the hash codes of connections currently handed out; a connection whose hash is not
        /// listed is refused on return.
        /// </summary>
        private static List<int> outcon = new List<int>();

        public static OracleConnection GetOpenAndNonTransactedConnectionFromPool(string connectionString, string server, string username, string pwd, string db)
        {
            OracleConnection createdConnection = null;
            lock (queuedconnections)
            {
                if (queuedconnections.Count > 0)
                    createdConnection = queuedconnections.Dequeue();
                else
                {
                    if (!string.IsNullOrEmpty(connectionString))
                    {
                        createdConnection = new OracleConnection(connectionString);
                    }
                    else
                    {
                        // Without a connection string, one is built from the separate server,
                        // user, password and database values.
                        createdConnection = new OracleConnection("Server=" + server + ";User ID=" + username +
                                                                 ";Password=" + pwd + ";Database=" + db + ";");
                    }
                }
                lock (outcon)
                    outcon.Add(createdConnection.GetHashCode());

                if (createdConnection.State != ConnectionState.Open)
                    createdConnection.Open();


                return createdConnection;
            }
        }

        public static bool ReturnConnectionToPool(OracleConnection newConnection)
        {
            int hashconn = newConnection.GetHashCode();
            // Both locks are taken in the same order as in the get method, queue first and then
            // list, so the two methods cannot deadlock each other.
            lock (queuedconnections)
            {
                lock (outcon)
                {
                    if (outcon.Contains(hashconn))
                    {
                        queuedconnections.Enqueue(newConnection);
                        outcon.Remove(hashconn);

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
