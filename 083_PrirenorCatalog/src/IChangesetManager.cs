using System.Linq;
using Prirenor.Catalog.Interfaces;

namespace Prirenor.Catalog
{
    /// <summary>
    /// Keep the order BeginChangeSet, then CommitChangeSet or RollbackChangeSet; the counters
    /// describe only the current changeset.
    /// </summary>
    public interface IChangeSetManager
    {
        // Gets the changeset action count included in the current changeset
        int ChangeSetActionsCount { get; }

        // Determines whenever the current changeset is active
        bool IsChangeSetActive { get; }

        // Begins a changeset
        IChangeSet BeginChangeSet();

        // Commits a change set
        void CommitChangeSet();

        // Rollback changeset actions
        void RollbackChangeSet();

        // Sends all the Catalog changes which are set in the local tables
        void SendPendingChanges();

        // Get all the objects from the source to the local tables
        void Synchronize(bool syncContent = false, bool forceSync = false);

        /// <summary>
        /// Creates a changeset that Commit takes directly, apart from the current Begin and Commit
        /// pair.
        /// </summary>
        IChangeSet CreateChangeSet();

        void Commit(IChangeSet changeSet);
    }
}
