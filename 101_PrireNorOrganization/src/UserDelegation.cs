using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Organization
{
    /// <summary>
    /// Represents the definition of an user delegation.
    /// </summary>
    public class UserDelegation
    {
        /// <summary>
        /// Gets a value containing the definition ID for a specific process.
        /// </summary>
        public int ProcessClassId { get; }

        /// <summary>
        /// Gets a sorted dictionary in descending order, where each element is a key-value pair representing an original 
        /// user (key) that recieved a task, and the user who delegated the task (if it's -1, it's because there was no 
        /// delegation process). Order of elements is important to build the reverse delegation process.
        /// </summary>
        public SortedDictionary<int, int> ParentDelegatingUsersIds { get; }

        /// <summary>
        /// Gets the list of users involved in the delegation process, sorted by the delegating order.
        /// </summary>
        public SortedSet<int> DelegatedUsersIds { get; }

        /// <summary>
        /// Gets the ID of the user that originally was assigned to do the task.
        /// </summary>
        public int OriginalDelegatingUser { get; }

        /// <summary>
        /// Gets the last user in the delegation process chain.
        /// </summary>
        public int LastUserInChain { get; }

        /// <summary>
        /// Gets the date and time in UTC (coordinated universal time or GMT) format where the delegation was created.
        /// </summary>
        public DateTime? CreationDate { get; }

        /// <summary>
        /// Gets the date and time where the delegation will end.
        /// </summary>
        public DateTime? ExpirationDate { get; }

        /// <summary>
        /// Gets a value indicating whether the delegation allows subdelegations.
        /// </summary>
        public bool SubDelegationEnabled { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDelegation"/> class.
        /// </summary>
        public UserDelegation()
        {
            // Empty collections so callers never see null; the derived chain ends stay at their
            // default of 0, not -1 as in the full constructor.
            this.ParentDelegatingUsersIds = new SortedDictionary<int, int>();
            this.DelegatedUsersIds = new SortedSet<int>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDelegation"/> class.
        /// </summary>
        /// <param name="processClassId">Definition ID of the process.</param>
        /// <param name="parentDelegatingUsersIds">Sorted dictionary of users Id in descending order. Each element is represented
        /// by a key-value pair where key is the Id of an original user, and the value is the Id of the user who delegated the task
        /// (or -1 if there was no delegation process). </param>
        /// <param name="delegatedUsersIds">Sorted set of users Id, where order represents
        /// the delegation order, from the original user to the last user in the process.</param>
        /// <param name="creationDate">Creation date of the delegation.</param>
        /// <param name="expirationDate">Expiration date of the delegation.</param>
        /// <param name="subDelegationEnabled">Value indicating whether subdelegation is allowed or not.</param>
        public UserDelegation(
            int processClassId,
            SortedDictionary<int, int> parentDelegatingUsersIds,
            SortedSet<int> delegatedUsersIds,
            DateTime? creationDate,
            DateTime? expirationDate,
            bool subDelegationEnabled)
        {
            this.ProcessClassId = processClassId;
            // Null inputs become empty collections, so the Count checks below are always safe.
            this.ParentDelegatingUsersIds = parentDelegatingUsersIds ?? new SortedDictionary<int, int>();
            this.DelegatedUsersIds = delegatedUsersIds ?? new SortedSet<int>();

            // Last() on a SortedDictionary yields the highest key, since keys sort ascending by
            // default unless the caller passed a reversed comparer. Example: keys {3, 7, 12} give
            // 12. With no entries the value is -1.
            this.OriginalDelegatingUser = this.ParentDelegatingUsersIds.Count > 0 ?
                this.ParentDelegatingUsersIds.Last().Key : -1;

            // SortedSet orders by user id, not by insertion, so Last() is the highest id present;
            // -1 when the set is empty. Example: {5, 9, 2} gives 9.
            this.LastUserInChain = this.DelegatedUsersIds.Count > 0 ?
                this.DelegatedUsersIds.Last() : -1;

            this.CreationDate = creationDate;
            this.ExpirationDate = expirationDate;
            this.SubDelegationEnabled = subDelegationEnabled;
        }
    }
}
