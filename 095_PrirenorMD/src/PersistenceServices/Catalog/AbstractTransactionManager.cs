/*
 * Tracks whether a transaction is open and wraps the subclass's DoCommit and DoRollback in that
 * state. BeginTransaction opens it, and Commit or Rollback run the subclass step and then close
 * it. Each public call checks the flag first: BeginTransaction throws InvalidOperationException if
 * a transaction is already open, and Commit and Rollback throw it if none is open.
 */
using System;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    public abstract class AbstractTransactionManager
    {
        /// <summary>
        /// Guards writes of _isInTransaction and serializes DoCommit and DoRollback across threads.
        /// </summary>
        private object _lock = new object();
        private bool _isInTransaction;

        protected abstract void DoCommit();
        protected abstract void DoRollback();

        protected AbstractTransactionManager() { }

        public bool IsInTransaction => _isInTransaction;

        public void BeginTransaction()
        {
            ValidateInactiveTransaction();
            lock (_lock)
            {
                _isInTransaction = true;
            }
        }

        public void Commit()
        {
            ValidateActiveTransaction();
            lock (_lock)
            {
                try
                {
                    DoCommit();
                }
                finally
                {
                    // Cleared in finally, so a DoCommit that throws still ends the transaction,
                    // and the exception still reaches the caller.
                    _isInTransaction = false;
                }
            }
        }

        public void Rollback()
        {
            ValidateActiveTransaction();
            lock (_lock)
            {
                try
                {
                    DoRollback();
                }
                finally
                {
                    _isInTransaction = false;
                }
            }
        }

        private void ValidateActiveTransaction()
        {
            if (!_isInTransaction)
            {
                throw new InvalidOperationException("There isn´t a current transaction");
            }
        }

        private void ValidateInactiveTransaction()
        {
            if (_isInTransaction)
            {
                throw new InvalidOperationException("There is a current transaction");
            }
        }
    }
}
