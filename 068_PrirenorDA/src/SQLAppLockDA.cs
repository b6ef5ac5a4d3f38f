using System;
using System.Data.SqlClient;

namespace Prirenor.DA
{
    internal class SQLAppLockDA
    {
        /// <summary>
        /// Obtiene una conexión sin transacción.
        /// </summary>
        /// <returns></returns>
        internal static SqlConnection GetTransactionlessConnection()
        {
            // Opens a new connection from the configuration for transactionless queries. The
            // caller owns it and must dispose it.
            var conn = new SqlConnection(CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries().ConnectionString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Sincroniza un objeto de cualquier tipo en una transacción especificada usando la sección crítica de SQL-Server,
        /// esto permite sincronizar en un ambiente Server Farm o Cluster.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <param name="lockName">Name of the lock.</param>
        /// <param name="waitTime">The wait time.</param>
        /// <returns>
        ///   <c>true</c> if the lock was acquired, otherwise <c>false</c>.
        /// </returns>
        internal static bool TryGetDBApplicationLock(SqlConnection conn, string lockName, int waitTime = 0)
        {


            // The return value of spBA_MonitorEnter is selected so that ExecuteScalar can read it.
            // waitTime is an int, so formatting it into the text adds only digits.
            const string sMonitorEnter = "declare @ret int; EXEC @ret=spBA_MonitorEnter @lockName, {0}; select @ret ";
            var sSql = string.Format(sMonitorEnter, waitTime);

            int ret = 0;

            using (var command = new SqlCommand(sSql, conn))
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandTimeout = 0;
                // A null name is sent as an empty string.
                command.Parameters.AddWithValue("@lockName", lockName ?? string.Empty);
                ret = (int)Convert.ChangeType(command.ExecuteScalar(), typeof(Int32));
            }

            // A non-negative return code means the lock was granted; any negative code means it
            // was not.
            return ret >= 0;
        }

        /// <summary>
        /// Releases the database application lock.
        /// </summary>
        /// <param name="conn">The connection.</param>
        /// <param name="lockName">The lock name.</param>
        internal static void ReleaseDBApplicationLock(SqlConnection conn, string lockName)
        {
            const string sMonitorExit = "declare @ret int; EXEC @ret=spBA_MonitorExit @lockName; select @ret ";
            var sSql = sMonitorExit;

            using (var command = new SqlCommand(sSql, conn))
            {
                command.CommandType = System.Data.CommandType.Text;
                // Uses the same null-to-empty mapping as acquisition, so release targets the same
                // lock name.
                command.Parameters.AddWithValue("@lockName", lockName ?? string.Empty);
                command.ExecuteNonQuery();
            }
        }
    }
}
