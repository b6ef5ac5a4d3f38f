namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Indicates if the workflow will be available to the users of
    /// the system also the task assign.
    /// </summary>
    public enum WorkflowSecurityType
    {
        /// <summary>
        /// Public: The workflow is available to all users of the system.
        /// </summary>
        Public = 1,

        /// <summary>
        /// Private: The workflow only available for a list of users
        /// specified on the options of the workflow.
        /// </summary>
        Private = 2,

        /// <summary>
        /// AsParent: The access level is inherited from the parent task that launches it.
        /// </summary>
        AsParent = 3
    }
}
