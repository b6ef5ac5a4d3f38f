using System;
using System.Data.SqlClient;

namespace Prirenor.DA
{
    /// <summary>
    /// Clase que encapsula el bloqueo de aplicación en base de datos de SQL Server.
    /// </summary>
    public class SQLAppLockObject : AppLockObject
    {
        #region Miembros

        private bool disposed;

        #endregion

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        internal SqlConnection Connection { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name { get; internal set; }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        /// <value>The time.</value>
        public override int Time { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SQLAppLockObject"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public override bool Enabled { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use app lock].
        /// </summary>
        /// <value><c>true</c> if [use app lock]; otherwise, <c>false</c>.</value>
        public override bool UseAppLock { get; internal set; }

        /// <summary>
        /// Gets or sets the name of the lock handle.
        /// </summary>
        /// <value>The name of the lock handle.</value>
        public override string LockHandleName { get; internal set; }

        /// <summary>
        /// Clase que libera el bloqueo a nivel de aplicación y a nivel de base de datos en la sesión actual.
        /// </summary>
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing after the first. Only the explicit dispose path touches the
        /// database or the connection.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                // The lock is released before the connection is disposed, because the release must
                // run on the same connection that took the lock. A lock that was never acquired is
                // not released.
                if (Enabled)
                    ReleaseLock();

                if (Connection != null)
                    Connection.Dispose();

                Connection = null;
            }

            disposed = true;
        }

        /// <summary>
        /// The finalizer passes false, so it neither releases the lock nor disposes the connection,
        /// since managed objects may already be finalized.
        /// </summary>
        ~SQLAppLockObject()
        {
            Dispose(false);
        }


        private void ReleaseLock()
        {
            // SQL Server locks are released by name.
            if (Connection != null)
                SQLAppLockDA.ReleaseDBApplicationLock(Connection, Name);
        }

    }
}
