/*
 * Implements IAppLockManager for Oracle: GetLock opens a dedicated connection and tries the lock
 * on it. It wraps that connection in an OracleAppLockObject, and Enabled records whether a handle
 * came back.
 */
using Oracle.DataAccess.Client;

namespace Prirenor.DA
{
    internal class OracleLockManager : IAppLockManager
    {

        public AppLockObject GetLock(string lockName, int waitTime = 0)
        {

            OracleConnection connection = OracleAppLockDA.GetTransactionlessConnection();
            string lockHandler = OracleAppLockDA.TryGetDBApplicationLock(connection, lockName, waitTime);
            
            if (connection != null && !string.IsNullOrEmpty(lockHandler))
            {
                return new OracleAppLockObject {Connection = connection, Name = lockName, Time = waitTime, Enabled = true, LockHandleName = lockHandler };
            }

            // The connection is handed over even on failure, so disposing the object still closes
            // it.
            return new OracleAppLockObject { Connection = connection, Name = lockName, Time = waitTime, Enabled = false, LockHandleName = string.Empty };
        }
    }
}
