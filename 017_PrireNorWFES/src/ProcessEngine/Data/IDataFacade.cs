namespace PrireNor.WFES.ProcessEngine.Data
{
    using System.Collections.Generic;

    using Prirenor.Injection.Attributes;

    /// <summary>
    /// Resolved as transient, so every resolution gets a new instance.
    /// </summary>
    [DependencyResolver(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public interface IDataFacade
    {
        /// <summary>
        /// Gets the task last assignee.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        /// <returns></returns>
        int GetTaskLastAssignee(int idTask);

        /// <summary>
        /// Sets the task last assignee.
        /// </summary>
        /// <param name="idTask">Task Id</param>
        /// <param name="userId">User Id</param>
        void SetTaskLastAssignee(int idTask, int userId);

        /// <summary>
        /// Retrieves the user with the less cases assigned
        /// </summary>
        /// <param name="userIds">User Ids</param>
        /// <returns>User Id</returns>
        int GetLessAssignedUserId(List<int> userIds);

        /// <summary>
        /// Retrieves de default Id to the process
        /// </summary>
        /// <param name="idProcess">Id process</param>
        /// <param name="idOrganization">Id Organization</param>
        /// <returns>Id user</returns>
        int IdDefaultAssignedToProcess(int idProcess, int idOrganization);

        /// <summary>
        /// Clears the current assignees.
        /// </summary>
        /// <param name="idWorkitem">Id Workitem</param>
        void ClearCurrentAssignees(long idWorkitem);

        /// <summary>
        /// Har the skipped assignations flag.
        /// </summary>
        /// <param name="processId">Process Id</param>
        /// <returns>True - false</returns>
        bool HasSkippedAssignationsFlag(int processId);

        /// <summary>
        /// Gets the total assigments historic: If it exists at least one employee in 
        /// assignation log for this workitem, compensations, skips, etc.
        /// </summary>
        /// <param name="workItemId">The work item identifier.</param>
        /// <returns>Total assignments</returns>
        int GetWorkItemAllAssigneesCount(long workItemId);
    }
}
