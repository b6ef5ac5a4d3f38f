using System;
using System.Collections.Generic;
using Prirenor.Interfaces.AssignationLog;

namespace PrireNor.Log.Loggers.Assignation
{
	/// <summary>
	/// Service Layer to handle the ReAssign Log in the platform
	/// </summary>
	public interface ReAssignLogService : ILoggerService
    {
        /// <summary>
        /// Adds to reassign log.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        /// <param name="iOldUserId">The old user id.</param>
        /// <param name="iNewUserId">The new user id.</param>
        /// <param name="dtEntryDate">The date of entry.</param>
        /// <param name="iAdmonUserId">The administrator user id.</param>
        /// <param name="iWorkflowId">The workflow id.</param>
        /// <param name="iCaseId">The case id.</param>
        /// <param name="iTaskId">The task id.</param>
        void AddToReassignLog(long iWorkItemId, int iOldUserId, int iNewUserId, DateTime dtEntryDate, int iAdmonUserId, int iWorkflowId, int iCaseId, int iTaskId);

        /// <summary>
        /// Gets the re assign log information query result.
        /// </summary>
        /// <returns></returns>
        List<ReAssignLogInfo> GetReAssignLogInfoQueryResult();
    }
}
