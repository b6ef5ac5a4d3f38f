/*
 * Adapts the engine's assignation logging, tracing and SOA flags to static helpers. The
 * assignation methods convert generic lists into the DataTable, ArrayList or comma-separated
 * string forms that CLogger takes, and copy its results back into lists. Tracing goes to the
 * Workflow_Assignment tracer, and LogStart and LogEnd go to ExtendedLog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using PrireNor.Cache;
using PrireNor.EntityManager;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using PrireNor.WFES;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;

namespace PrireNor.WFES.ProcessEngine.Settings
{
    using PrireNor.Log.Extended;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class Logger : ILogger
    {
        /// <summary>
        /// The tracer is looked up again on every access rather than kept in a field.
        /// </summary>
        private Tracer Tracer
        {
            get
            {
                return TraceManager.GetTrace(
                    PrireNorTraces.Workflow_Assignment);
            }
        }

        /// <summary>
        /// Copies the ids in the order CLogger returns them. Each element is cast to int, so a
        /// non-int element throws.
        /// </summary>
        public List<int> GetAssigneesIdsFromLog(int procId, int taskId)
        {
            var assignees = new List<int>();
            foreach (int id in CLogger.getAssigneesIdsFromLog(procId, taskId))
            {
                assignees.Add(id);
            }
            return assignees;
        }

        /// <summary>
        /// Sends the ids as a one-column DataTable of idUser rows and returns the ids that CLogger
        /// reports as not cached. An empty list sends an empty table.
        /// </summary>
        public List<int> GetProcessAssignationNonCachedUsers(List<int> users)
        {
            var assignees = new List<int>();
            var usersTable = new DataTable();
            // The column type is Int32.
            usersTable.Columns.Add("idUser", typeof(int));
            foreach (var id in users)
            {
                var row = usersTable.NewRow();
                row["idUser"] = id;
                usersTable.Rows.Add(row);
            }
            foreach (int id in CLogger.getProcessAssignationNonCachedUsers(usersTable))
            {
                assignees.Add(id);
            }
            return assignees;
        }

        /// <summary>
        /// Copies the ids into an ArrayList, the form CLogger takes, before filling the process
        /// assignation cache for procId.
        /// </summary>
        public void FillProcessAssignationCache(List<int> usersNonCachedIds, int procId)
        {
            var list = new ArrayList();
            foreach (var id in usersNonCachedIds)
            {
                list.Add(id);
            }
            CLogger.fillProcessAssignationCache(list, procId);
        }

        public int GetProcessAssignationCount(int userId, int procId)
        {
            return CLogger.getProcessAssignationCount(userId, procId);
        }

        public void AddToAssignationLog(int iProcDefId,
            int iProcId,
            int iTaskId,
            long idWorkitem,
            List<int> userIds,
            DateTime dtEntryDate,
            EAssignationLogType assignationLogType)
        {
            // A null list or an empty list logs nothing.
            if (userIds != null)
            {
                if (userIds.Count == 1)
                {
                    CLogger.addToAssignationLog(
                        iProcDefId,
                        iProcId,
                        iTaskId,
                        idWorkitem,
                        Convert.ToInt32(userIds[0]),
                        dtEntryDate,
                        assignationLogType);
                }
                else if (userIds.Count > 1)
                {
                    // Builds a comma-separated id string; ids 4, 7, 9 first give "4,7,9,".
                    // Removing the last character then drops the trailing comma, giving "4,7,9".
                    var userIdsStr = new StringBuilder();
                    foreach (var userId in userIds)
                    {
                        userIdsStr.Append(userId + ",");
                    }
                    userIdsStr.Remove(userIdsStr.Length - 1, 1);
                    CLogger.addToAssignationLog_multiUser(
                        iProcDefId,
                        iProcId,
                        iTaskId,
                        idWorkitem,
                        userIdsStr.ToString(),
                        dtEntryDate,
                        assignationLogType);
                }
            }
        }        

        public bool IsLevelEnabled(TraceLevel tracerLevel)
        {
            return Tracer.IsLevelEnabled(tracerLevel);
        }

        public void TraceInformation(string information)
        {
            Tracer.TraceInformation(information);
        }

        public void LogStart(string information)
        {
            ExtendedLog.Start(information, "");
        }

        public void LogEnd(string information, int id)
        {
            ExtendedLog.End(information, id);
        }

        /// <summary>
        /// Only when the SOA logger's TesterFlag is 1 is the case id stored in GlobalCache. It goes
        /// under prefix TST, with the id text as both key and value.
        /// </summary>
        public void LoggerSOA(int idCase)
        {
            if (CSOALogger.getSOALogger().TesterFlag == 1)
            {
                CCacheManager.GlobalCache.Add("TST", idCase.ToString(), idCase.ToString());
            }
        }

        public void LoggerSOAException()
        {
            var blResult = false;

            if (CSOALogger.getSOALogger().FlagSOA == 1)
            {
                blResult = true;
            }
            if (blResult)
            {
                CSOALogger.getSOALogger().FlagSOA = 1;
            }
        }
    }
}
