using System;

namespace PrireNor.Defs {

    /// <summary>
    /// This defines the type of process assignations
    /// </summary>
    public enum EAssignationLogType {

        /// <summary>
        /// Assignee, the assignations that are sent activiting rules
        /// </summary>
        Assignee = 1,

        /// <summary>
        /// Candidate, the assignations created configuring workflow assignations
        /// </summary>
        Candidate = 2,
        /// <summary>
        /// This value is the best candidate chosen among the candidate assignations.
        /// </summary>
        BestCandidate = 3,

        /// <summary>
        /// Process withount assignations
        /// </summary>
        ProcessWithoutAssignations = 4,

        /// <summary>
        /// Assignee, the assignation created in runtime because a "Find user rule" is assigned in this task
        /// </summary>
        Activator = 5,

        /// <summary>
        /// Assignee, the assignation created when a worktiem is released
        /// </summary>
        ReleaseActivity = 6
    }
}
