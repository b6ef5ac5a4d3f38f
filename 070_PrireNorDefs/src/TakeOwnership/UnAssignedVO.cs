namespace PrireNor.Defs.TakeOwnership
{
    /// <summary>
    /// VO for TO/TT framework information
    /// </summary>
    public class UnAssignedVO
    {
        /// <summary>
        /// Gets/sets if the Assignation method is everyone
        /// </summary>
        public bool IsAssignationMethodEveryone { get; set; }

        /// <summary>
        /// Gets/sets if the "Read only for Assignee" value configured in the Studio is set to everyone
        /// </summary>
        public bool IsEnabledReadOnlyForAsigneeToEveryone { get; set; }

        /// <summary>
        /// Get/sets if the current user is equal to the asignee of the task
        /// </summary>
        public bool IsCurrentUserCurrentAsignee { get; set; }

        /// <summary>
        /// Get/sets if the current user can take the task
        /// </summary>
        public bool CanWorkOnThisTask { get; set; }

        /// <summary>
        /// Gets/sets the total number of asignees
        /// </summary>
        public int TotalAssigneesCount { get; set; }

        /// <summary>
        /// Gets/sets if the task does not require to be taken
        /// </summary>
        public bool ReleaseFromTask { get; set; }
        
        /// <summary>
        /// Get/Sets if the task is released from a studio configuration
        /// </summary>
        public bool ReleaseFromStudioConfiguration { get; set; }

        /// <summary>
        /// Gets/sets if the task is an adhoc task
        /// </summary>
        public bool IsAdhocTask { get; set; }

        /// <summary>
        /// Sets/gets if the task allow the case to be cancelled
        /// </summary>
        public bool AllowCancelCase{ get; set; }

        /// <summary>
        /// One shared instance with every flag false and a count of 0. Its setters are public, so a
        /// change made through DEFAULT is seen by every user of it.
        /// </summary>
        public static readonly UnAssignedVO DEFAULT = new UnAssignedVO();
    }
}
