/*
 * Acquires and releases named locks on an Oracle database through stored procedures.
 * GetTransactionlessConnection opens a dedicated connection. TryGetDBApplicationLock calls the
 * enter procedure on it and returns a handle string, or null when no lock is granted.
 * ReleaseDBApplicationLock calls the exit procedure on the same connection with the handle that
 * OracleAppLockObject keeps.
 */
using System;
using System.Data;
using Oracle.DataAccess.Client;
using Oracle.DataAccess.Types;

namespace Prirenor.DA
{
    internal class OracleAppLockDA
    {
        /// <summary>
        /// Obtiene una conexión sin transacción.
        /// </summary>
        /// <returns></returns>
        internal static OracleConnection GetTransactionlessConnection()
        {
            // The connection string comes from a separate transactionless configuration, so the
            // lock lives on its own session; the returned connection is already open and
            // OracleAppLockObject disposes it.
            var conn = new OracleConnection(CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries().ConnectionString);
            conn.Open();

            return conn;
        }
        internal static string TryGetDBApplicationLock(OracleConnection conn, string lockName, int waitTime = 0)
        {

            string lockHandle = null;

            using (OracleCommand command = new OracleCommand("SPBA_MONITORENTER", conn))
            {
                command.Parameters.Add("BASyncObject", OracleDbType.Varchar2).Value = lockName;
                command.Parameters["BASyncObject"].Direction = ParameterDirection.Input;

                // waitTime is in milliseconds, and integer division turns it into whole seconds,
                // so 2500 becomes 2 and anything under 1000 becomes 0.
                command.Parameters.Add("BAtimeout", OracleDbType.Int32).Value = waitTime / 1000;
                command.Parameters["BAtimeout"].Direction = ParameterDirection.Input;
                
                command.Parameters.Add("sLockHandle", OracleDbType.Varchar2, 128).Value = lockHandle;
                command.Parameters["sLockHandle"].Direction = ParameterDirection.Output;
                
                command.CommandType = CommandType.StoredProcedure;
                // BindByName matches parameters to the procedure arguments by name instead of by
                // position, and a CommandTimeout of 0 lets the call wait without a client-side
                // limit.
                command.BindByName = true;
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
                if (command.Parameters["sLockHandle"] != null)
                {
                    // A null output handle means the lock was not granted, so lockHandle stays
                    // null and GetLock builds a disabled lock object.
                    if (!((OracleString)command.Parameters["sLockHandle"].Value).IsNull)
                    {
                        lockHandle = ((OracleString)command.Parameters["sLockHandle"].Value).Value;
                    }
                }
            }

            return lockHandle;
        }
        internal static void ReleaseDBApplicationLock(OracleConnection conn, string lockName)
        {
            // A null or empty name skips the call, so a lock object holding an empty handle
            // releases nothing.
            if (!string.IsNullOrEmpty(lockName))
            {

                using (OracleCommand command = new OracleCommand("SPBA_MONITOREXIT", conn))
                {
                    command.Parameters.Add("BASyncObject", OracleDbType.Varchar2).Value = lockName;
                    command.Parameters["BASyncObject"].Direction = ParameterDirection.Input;

                    command.CommandType = CommandType.StoredProcedure;
                    command.BindByName = true;
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
