namespace Prirenor.MD.Persistence
{
    /// <summary>
    /// This interface handles an execution transaction
    /// </summary>
    public interface ITransactionManager
    {
        /// <summary>
        /// Begins a tansaction
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// Commits a transaction
        /// </summary>
        void Commit();

        /// <summary>
        /// Rolls back a transaction
        /// </summary>
        void Rollback();

        /// <summary>
        /// Determines if we are in a transaction
        /// </summary>
        bool IsInTransaction
        {
            // Read-only here; only BeginTransaction, Commit and Rollback change the state it
            // reports.
            get;
        }

    }
}
