namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Mapping task and X, Y locations regarding of the Milestone type 
    /// </summary>
    public enum MilestoneType
    {
        /// <summary>
        /// Represents a Creation Milestone, its first task
        /// at the process diagram
        /// </summary>
        CaseCreation = 1,

        /// <summary>
        /// Represents a Process Milestone
        /// at the process diagram
        /// </summary>
        Process = 2
    }
}
