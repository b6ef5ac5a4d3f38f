/*
 * Implements IAppLockManager for SQL Server: GetLock opens a dedicated connection and runs the
 * enter procedure. It returns a SQLAppLockObject whose Enabled is set only when the procedure
 * returned zero or more.
 */
namespace Prirenor.DA
{
    internal class SqlLockManager : IAppLockManager
    {
        #region IAppLockManager Members

        public AppLockObject GetLock(string lockName, int waitTime = 0)
        {
            var conn = SQLAppLockDA.GetTransactionlessConnection();

            if (conn != null && SQLAppLockDA.TryGetDBApplicationLock(conn, lockName, waitTime))
            {
                return new SQLAppLockObject { Connection = conn, Name = lockName, Time = waitTime, Enabled = true };
            }

            return new SQLAppLockObject { Connection = conn, Name = lockName, Time = waitTime, Enabled = false };
        }

        #endregion
    }
}
