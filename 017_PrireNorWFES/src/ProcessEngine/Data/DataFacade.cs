using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PrireNor.Cache;
using PrireNor.WFES.DA;
using PrireNor.WFES.ProcessEngine.Data.Assignations;
using Prirenor.BusinessEntities.Entities;
using Prirenor.DA;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.ProcessEngine.Data
{
    using PrireNor.EntityManager;

    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]    
    public class DataFacade : IDataFacade
    {        
        private readonly CAssignationManagerDA _assignationManagerDA;
        private readonly PreconditionDA _preconditionDA;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataFacade" /> class.
        /// </summary>
        public DataFacade()
        {            
            _preconditionDA = new PreconditionDA();
            _assignationManagerDA = new CAssignationManagerDA();
        }

        /// <summary>
        /// Gets the task last assignee.
        /// </summary>
        /// <param name="idTask">The id task.</param>
        /// <returns>ID of the user</returns>
        public int GetTaskLastAssignee(int idTask)
        {
            return _assignationManagerDA.getTaskLastAssignee(idTask);
        }

        /// <summary>
        /// Sets the task last assignee.
        /// </summary>
        /// <param name="idTask">Task Id</param>
        /// <param name="userId">User Id</param>
        public void SetTaskLastAssignee(int idTask, int userId)
        {
            _assignationManagerDA.setTaskLastAssignee(idTask, userId);
        }

        /// <summary>
        /// Retrieves the user with the less cases assigned
        /// </summary>
        /// <param name="userIds">User Ids</param>
        /// <returns>User Id</returns>
        public int GetLessAssignedUserId(List<int> userIds)
        {
            return _preconditionDA.GetLessAssignedUserId(userIds);
        }

        /// <summary>
        /// Retrieves de default Id to the process
        /// </summary>
        /// <param name="idProcess">Id process</param>
        /// <param name="idOrganization">Id Organization</param>
        /// <returns>Id user</returns>
        public int IdDefaultAssignedToProcess(int idProcess, int idOrganization)
        {
            return _preconditionDA.GetIdDefaultAssignedToProcess(idProcess, idOrganization);
        }

        /// <summary>
        /// Clears the current assignees.
        /// </summary>
        /// <param name="idWorkitem">Id Workitem</param>
        public void ClearCurrentAssignees(long idWorkitem)
        {
            // clean all current employees assigned.
            _assignationManagerDA.clearCurrentAssignees(idWorkitem);

            // clean the workitem assignees from cache
            CCacheManager.OperationCache.Remove("CAS", idWorkitem.ToString());
        }

        /// <summary>
        /// Har the skipped assignations flag.
        /// </summary>
        /// <param name="processId">Process Id</param>
        /// <returns>True - false</returns>
        public bool HasSkippedAssignationsFlag(int processId)
        {
            return _assignationManagerDA.getSkippedAssignationsFlag(processId);
        }

        /// <summary>
        /// Gets the total assigments historic: If it exists at least one employee in 
        /// assignation log for this workitem, compensations, skips, etc.
        /// </summary>
        /// <param name="workItemId">The work item identifier.</param>
        /// <returns>
        /// Total assignments
        /// </returns>
        public int GetWorkItemAllAssigneesCount(long workItemId)
        {
            return _assignationManagerDA.GetWorkItemAllAssigneesCount(workItemId);
        }
    }
}
