/*
 * Declares two groups of operations. The assignation group reads assignee ids from a log, records
 * new assignations for a process task and work item, and counts assignations per user and process
 * through a cache that can be filled for the users not yet in it. The monitoring group traces
 * messages gated by a TraceLevel and marks the start and end of logged work.
 */
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    public interface ILogger
    {
        #region Assignations

        List<int> GetAssigneesIdsFromLog(int iProcId, int iTaskId);

        List<int> GetProcessAssignationNonCachedUsers(List<int> users);

        void FillProcessAssignationCache(List<int> usersNonCached, int procId);

        int GetProcessAssignationCount(int userId, int procId);

        void AddToAssignationLog(
            int iProcDefId,
            int iProcId,
            int iTaskId,
            long idWorkitem,
            List<int> userIds,
            DateTime dtEntryDate,
            EAssignationLogType assignationLogType);

        #endregion Assignations

        #region System Monitoring

        bool IsLevelEnabled(TraceLevel tracerLevel);

        void TraceInformation(string information);

        void LogStart(string information);

        /// <summary>
        /// Takes an int id with the message, which LogStart does not.
        /// </summary>
        void LogEnd(string information, int id);

        void LoggerSOA(int idCase);
        void LoggerSOAException();
        #endregion System Monitoring
    }
}
