using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;

namespace PrireNor.Log.Loggers.Assignation
{
    /// <summary>
    /// Service Layer to handle the Assignation Log in the paltform.
    /// </summary>
    public interface AssignationLogService : ILoggerService
    {
        /// <summary>
        /// Adds to assignation log.
        /// </summary>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="idTask">The id task.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="assignationLogType">The assignation log type.</param>
        void AddToAssignationLog(int idWorkflow, int idCase, int idTask, long idWorkItem, int idUser, DateTime dtEntryDate, EAssignationLogType assignationLogType);

        /// <summary>
        /// Adds to assignation_log_multi user.
        /// </summary>
        /// <param name="iProcDefId">The i proc def id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <param name="sUsersClause">The s users clause.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="assignationLogType">The assignation log type.</param>
        void AddToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, long iWorkItemId, string sUsersClause, DateTime dtEntryDate, EAssignationLogType assignationLogType);

        /// <summary>
        /// Gets the skipped assignations flag.
        /// </summary>
        /// <param name="iProcessId">The i process id.</param>
        /// <returns></returns>
        bool GetSkippedAssignationsFlag(int iProcessId);

        /// <summary>
        /// Gets the past assignees.
        /// </summary>
        /// <param name="iProcessId">The i process id.</param>
        /// <returns></returns>
        List<AssignationLogInfo> GetPastAssignees(int iProcessId);

        /// <summary>
        /// Gets the assignee ids from log.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <returns></returns>
        List<AssignationLogInfo> GetAssigneeIdsFromLog(int iProcId, int iTaskId);

        /// <summary>
        /// Gets the assignation log information query result.
        /// </summary>
        /// <returns></returns>
        List<AssignationLogInfo> GetAssignationLogInfoQueryResult();

        /// <summary>
        /// Gets the assignation log.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <returns></returns>
        List<AssignationUserLogInfo> GetAssignationLog(int iCaseId, long iWorkItemId, int iTaskId);

        /// <summary>
        /// Gets assignation accumulators from the Log , starting from the most recent authors.
        /// </summary>
        /// <param name="arUsersNonCached">ArrayList of users to generate query for.</param>
        /// <param name="iProcId">Reference identifier.</param>
        /// <returns>
        /// A dictionary with the assignees and number of assignations.
        /// </returns>
        List<AssignationUserLogInfo> GetUsersProcessAssignationCount(ArrayList arUsersNonCached, int iProcId);

        /// <summary>
        /// Gets the activator assig log.
        /// </summary>
        /// <param name="activator">The activator.</param>
        /// <param name="assignee">The assignee.</param>
        /// <returns></returns>
        List<AssignationUserLogInfo> GetActivatorAssigLog(EAssignationLogType activator, EAssignationLogType assignee);

        /// <summary>
        /// Get the Total assignation for a user (between iMaxDate and iMinDate) if they are defined
        /// </summary>
        /// <param name="iUserId">Identifier of the User</param>
        /// <param name="iProcDefId">Identifier of Process Definition</param>
        /// <returns>Total assignation for a user</returns>
        int GetAssignationCount(int iUserId, int iProcDefId);

        /// <summary>
        /// Get the Total assignation for a user (between iMaxDate and iMinDate) if they are defined
        /// </summary>
        /// <param name="iUserId">Identifier of the User</param>
        /// <param name="iProcId">Case identifier</param>
        /// <returns></returns>
        int GetProcessAssignationCount(int iUserId, int iProcId);

        /// <summary>
        /// Deletes the assignation log by the WorkItem Key
        /// </summary>
        /// <param name="iWorkItemId">WorkItem Key</param>
        void DeleteAssignationLogWorkItem(long iWorkItemId);

        /// <summary>
        /// Deletes the assignation log by the Case Key
        /// /// </summary>
        /// <param name="idCase">Case Key</param>
        void DeleteAssignationLogIdCase(int idCase);

        /// <summary>
        /// Deletes the assignation log by the Activator Key
        /// </summary>
        /// <param name="idUser">User ID</param>
        /// <param name="idCase">Case ID</param>
        /// <param name="idTask">Task ID</param>
        /// <param name="idWorkitem">Workitem ID</param>
        void DeleteAssignationLogActivator(int idUser, int idCase, int idTask, long idWorkitem);

        /// <summary>
        /// Deletes the assignation log by the Case Key and DeleteProcess activity type
        /// </summary>
        /// <param name="idCase">Case Key</param>
        void DeleteAssignationLogDeleteProcessIdCase(int idCase);

        /// <summary>
        /// Removes the assignees from log.
        /// </summary>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        void RemoveAssigneesFromLog(int iUserId, int iProcId, int iTaskId, long iWorkItemId);
    }


}
