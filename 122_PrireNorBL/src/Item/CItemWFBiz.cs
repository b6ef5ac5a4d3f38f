/*
 * Serves workflow callers with case, work-item, assignee and inbox data. Some calls delegate to
 * the process and work-item managers and their data-access classes. Others run parameterized SQL
 * through BLData against both the open-case views and tables and their closed-case counterparts,
 * usually joined with UNION or UNION ALL so that a case is found whichever side holds it. Many
 * GUID overloads first turn the GUID into a case id and then reuse the id overload, so both follow
 * the same rules. The private UserWorkItems query and the TaskState classifier are shared by the
 * inbox counters (CountAllActiveUserWorkitems, GetProccessData), so both always bucket work items
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Authentication;
using PrireNor.BL.User;
using PrireNor.Defs;
using PrireNor.WFES;
using PrireNor.WFES.DA;
using PrireNor.WFES.Util;

namespace PrireNor.BL.Item
{
    /// <summary>
    /// The item as the workflow pages and REST handlers use it (072's case, process, inbox and
    /// user handlers): cases, sub-processes and parents go through 017's <see cref="CProcessManager"/>
    /// and its DA classes (<see cref="CProcessManagerDA"/>, <see cref="CWorkItemManagerDA"/>,
    /// <see cref="CWorkItemDA"/>), process definitions and tasks through 017's managers; the rest are
    /// plain reads of the tables and views 017's SQL names.
    /// </summary>
    public class CItemWFBiz : CItem
    {
        /// <summary>
        /// Asks the manager with a one-element batch. A case missing from the returned dictionary
        /// counts as closed, exactly like one reported false.
        /// </summary>
        public bool IsCaseOpen(int idCase)
        {
            bool open;
            return CProcessManager.AreCasesOpen(new[] { idCase }).TryGetValue(idCase, out open) && open;
        }

        public bool IsCaseOpen(Guid guid)
        {
            return IsCaseOpen(CProcessManager.getIdCaseByGuid(guid));
        }

        /// <summary>
        /// Passes straight through. Checking many cases here costs one batch instead of one call
        /// per case.
        /// </summary>
        public IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds)
        {
            return CProcessManager.AreCasesOpen(caseIds);
        }

        public int GetParentProcess(int idCase)
        {
            // The id of the parent case (017).
            return CProcessManager.FindIdParentCase(idCase);
        }

        /// <summary>
        /// Loads the case as a process instance under the credential and returns the parent process
        /// object. The credential-less overload returns only the parent's id.
        /// </summary>
        public CProcess GetParentProcess(int idCase, CCredential credential)
        {
            return CProcessManager.getProcessInstance(credential, idCase).getParentProcess();
        }

        public CProcess GetParentProcess(Guid guid, CCredential credential)
        {
            return CProcessManager.getProcessInstance(credential, guid).getParentProcess();
        }

        /// <summary>
        /// Walks from the case GUID to the case id, then to the parent id, then to the parent GUID.
        /// With no parent, or a null or DBNull GUID, it returns Guid.Empty's text instead of null.
        /// </summary>
        public string GetParentProcessGuid(Guid guid)
        {
            int idParentCase = CProcessManager.FindIdParentCase(CProcessManager.getIdCaseByGuid(guid));
            // The GUID is looked up only for a positive parent id. Any other value is treated as
            // having no parent.
            object parentGuid = idParentCase > 0 ? new CProcessManagerDA().getProcessGuid(idParentCase) : null;
            return parentGuid == null || parentGuid == DBNull.Value ? Guid.Empty.ToString() : parentGuid.ToString();
        }

        /// <summary>
        /// CaseInfoSql reads the union of open and closed cases, so this finds the case in either
        /// state. BLData.Row gives null when nothing matches, as the ?? fallbacks below rely on.
        /// </summary>
        public DataRow GetCaseInfo(int idCase)
        {
            return BLData.Row(CaseInfoSql + " WHERE CASES.idCase = @idCase", "@idCase", idCase);
        }

        public DataRow GetCaseInfo(Guid guid)
        {
            return BLData.Row(CaseInfoSql + " WHERE CASES.CaseGUID = @guid", "@guid", guid);
        }

        /// <summary>
        /// Tries the open-case view first, then the closed one. The result is null only when
        /// neither view has the case.
        /// </summary>
        public DataRow GetCaseInfoView(int idCase)
        {
            return GetCaseInfoView(idCase, true) ?? GetCaseInfoView(idCase, false);
        }

        public DataRow GetCaseInfoView(Guid guid)
        {
            // Uses the same open-then-closed order as the id overload, but matches on CaseGUID.
            return BLData.Row("SELECT WFCASE.* FROM VWBA_WFE_WFCASE WFCASE WHERE WFCASE.CaseGUID = @guid", "@guid", guid)
                ?? BLData.Row("SELECT WFCASECL.* FROM VWBA_WFE_WFCASECL WFCASECL WHERE WFCASECL.CaseGUID = @guid", "@guid", guid);
        }

        /// <summary>
        /// Looks only in the open-case view. A closed or unknown case therefore yields null with
        /// isCaseOpen false; it is never found in the closed view here.
        /// </summary>
        public DataRow GetCaseInfoView(int idCase, ref bool isCaseOpen)
        {
            DataRow row = GetCaseInfoView(idCase, true);
            isCaseOpen = row != null;
            return row;
        }

        public DataRow GetCaseInfoView(int idCase, bool isCaseOpen)
        {
            // The open cases' view, or the closed cases' one.
            return isCaseOpen
                ? BLData.Row("SELECT WFCASE.* FROM VWBA_WFE_WFCASE WFCASE WHERE WFCASE.idCase = @idCase", "@idCase", idCase)
                : BLData.Row("SELECT WFCASECL.* FROM VWBA_WFE_WFCASECL WFCASECL WHERE WFCASECL.idCase = @idCase", "@idCase", idCase);
        }

        /// <summary>
        /// BLData.InList adds the placeholder name/value pairs to parameters and returns the
        /// placeholder text. The same text goes into both halves of the UNION ALL, so one parameter
        /// array serves both. Each listed case comes back from the view that holds it, with
        /// IsCaseOpen 1 for the open view and 0 for the closed one.
        /// </summary>
        public DataTable GetCaseRows(string commaSeparatedCaseIds)
        {
            // The dates of each listed case, open or closed, with whether it is open.
            List<object> parameters = new List<object>();
            string ids = BLData.InList("idCase", BLData.Ids(commaSeparatedCaseIds), parameters);
            return BLData.Table("SELECT idCase AS IDCASE, casCreationDate AS CASCREATIONDATE, casSolutionDate AS CASSOLUTIONDATE, 1 AS IsCaseOpen FROM VWBA_WFE_WFCASE WHERE idCase IN (" + ids + ")"
                + " UNION ALL SELECT idCase, casCreationDate, casSolutionDate, 0 FROM VWBA_WFE_WFCASECL WHERE idCase IN (" + ids + ")", parameters.ToArray());
        }

        public DataTable GetTaskInfoTable(int idCase, int idUser)
        {
            return new CWorkItemManagerDA().getProcWorkItems(idUser, idCase);
        }

        public DataRow GetTaskInfo(int idCase, int idWfClass, int idUser)
        {
            // The first of the user's work items in the case.
            DataTable workItems = GetTaskInfoTable(idCase, idUser);
            // Returns null, not an empty row, when the user has no work items in the case.
            return workItems.Rows.Count > 0 ? workItems.Rows[0] : null;
        }

        public string GetWFClassNameByCase(int idCase)
        {
            // Finds the case's workflow first, then the class display name. It returns an empty
            // string when no class row matches or the name is null.
            object name = BLData.Scalar("SELECT WFCLASS.wfClsDisplayName FROM WFCLASS INNER JOIN WORKFLOW ON WORKFLOW.idWfClass = WFCLASS.idWfClass WHERE WORKFLOW.idWorkflow = @idWorkflow", "@idWorkflow", GetIdWorkFlow(idCase));
            return name == null || name == DBNull.Value ? string.Empty : name.ToString();
        }

        public DataTable GetWorkItemAssignees(long idWorkitem)
        {
            // Gives one row per current assignee of the work item, with the case creator repeated
            // on each row. Because it joins the open views only, a closed work item gives an empty
            // table.
            return BLData.Table("SELECT CURRENTASSIGNEE.idUser, WFCASE.idCreatorUser FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE"
                + " INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem"
                + " INNER JOIN VWBA_WFE_WFCASE WFCASE ON WFCASE.idCase = WORKITEM.idCase WHERE CURRENTASSIGNEE.idWorkItem = @idWorkItem", "@idWorkItem", idWorkitem);
        }

        /// <summary>
        /// This and the four event methods below hand the user's credential and the auto-testing
        /// flag straight to the work-item manager's data access.
        /// </summary>
        public DataTable GetEventsByIdCase(int idCase, CUser user, bool isAutoTesting)
        {
            return new CWorkItemManagerDA().getEventWorkItems(user.Credential, idCase, isAutoTesting);
        }

        public DataTable GetEventsByGuid(Guid guid, CUser user, bool isAutoTesting)
        {
            return new CWorkItemManagerDA().getEventWorkItems(user.Credential, guid, isAutoTesting);
        }

        public DataTable GetEventsByRadNumber(string radNumber, CUser user, bool isAutoTesting)
        {
            return new CWorkItemManagerDA().getEventWorkItemsbyRadNumber(user.Credential, radNumber, isAutoTesting);
        }

        public int GetEventsCountByRadNumber(string radNumber, CUser user, bool isAutoTesting)
        {
            return new CWorkItemManagerDA().getEventWorkItemsCountbyRadNumber(user.Credential, radNumber, isAutoTesting);
        }

        public int GetCountEventsByGuid(Guid guid, CUser user, bool isAutoTesting)
        {
            return new CWorkItemManagerDA().getCountEventWorkItems(user.Credential, guid, isAutoTesting);
        }

        public DataTable GetSubProcesses(int idCase, CCredential credential)
        {
            // Without a credential every sub-process; with one, those the user may see (case access).
            CProcessManagerDA cases = new CProcessManagerDA();
            return credential == null ? cases.GetAllChildProcesses(idCase) : cases.GetAllChildProcesses(idCase, credential.iUserId);
        }

        /// <summary>
        /// Applies the same credential rule as the id overload, resolved by the case GUID.
        /// </summary>
        public DataTable GetSubProcesses(Guid guid, CCredential credential)
        {
            CProcessManagerDA cases = new CProcessManagerDA();
            return credential == null ? cases.getAllChildProcesses(guid) : cases.getAllChildProcesses(guid, credential.iUserId);
        }

        /// <summary>
        /// Lists only direct children (idParentCase equals this case), open ones tagged CaseClosed
        /// 0 and closed ones 1. The shared column list keeps both halves of the UNION ALL aligned.
        /// </summary>
        public List<SubProcessInfoExtended> GetListSubProcesses(int idCase, CCredential credential)
        {
            List<SubProcessInfoExtended> subProcesses = new List<SubProcessInfoExtended>();
            string columns = "idCase, radNumber, wfClsDisplayName, idWFClass, idCaseState, guidWFClass";
            DataTable table = BLData.Table("SELECT " + columns + ", 0 AS CaseClosed FROM VWBA_WFE_WFCASE WHERE idParentCase = @idParentCase"
                + " UNION ALL SELECT " + columns + ", 1 FROM VWBA_WFE_WFCASECL WHERE idParentCase = @idParentCase", "@idParentCase", idCase);
            foreach (DataRow row in table.Rows)
            {
                // Every row needs numeric ids and GUID text in guidWFClass, because the Convert
                // calls and the Guid constructor read them without null checks.
                subProcesses.Add(new SubProcessInfoExtended
                {
                    IdCase = Convert.ToInt32(row["idCase"]),
                    RadNumber = Convert.ToString(row["radNumber"]),
                    WfClsDisplayName = Convert.ToString(row["wfClsDisplayName"]),
                    IdWfClass = Convert.ToInt32(row["idWFClass"]),
                    IdCaseState = Convert.ToInt32(row["idCaseState"]),
                    GuidWFClass = new Guid(row["guidWFClass"].ToString()),
                    CaseClosed = Convert.ToInt32(row["CaseClosed"]) == 1
                });
            }
            return subProcesses;
        }

        /// <summary>
        /// Counts child processes with the same credential rule as GetSubProcesses: all of them
        /// without a credential, otherwise those filtered by the user id.
        /// </summary>
        public int GetSubProcessesCount(int idCase, CCredential credential)
        {
            CProcessManagerDA cases = new CProcessManagerDA();
            return credential == null ? cases.getAllChildProcessesCount(idCase) : cases.getAllChildProcessesCount(idCase, credential.iUserId);
        }

        public DataTable GetAssignees(int idCase, int idTask, Guid? idActivity, Guid? idAdhocTask)
        {
            // The case's current assignees (017) of the plan activity, the ad hoc task or else the task.
            DataTable assignees = new CWorkItemDA().loadAssigneesWithProcId(idCase);
            // Clone copies only the schema. ImportRow then copies the matching rows with their
            // values, leaving the loader's table unchanged.
            DataTable result = assignees.Clone();
            foreach (DataRow row in assignees.Rows)
            {
                // Activity takes precedence over ad hoc task, and ad hoc task over task id. If
                // both an activity and an ad hoc task are given, only guidActivity is compared.
                bool match = idActivity.HasValue ? SameGuid(row, "guidActivity", idActivity.Value)
                    : idAdhocTask.HasValue ? SameGuid(row, "guidAdhocTask", idAdhocTask.Value)
                    : Convert.ToInt32(row["idTask"]) == idTask;
                if (match)
                {
                    result.ImportRow(row);
                }
            }
            return result;
        }

        public DataTable GetAssignees(Guid guid, int idTask, Guid? idActivity, Guid? idAdhocTask)
        {
            // Resolves the GUID to the case id and reuses the id overload's filtering.
            return GetAssignees(CProcessManager.getIdCaseByGuid(guid), idTask, idActivity, idAdhocTask);
        }

        public int GetAssigneesCount(int idCase, int idTask)
        {
            // With no activity or ad hoc task given, rows are matched by task id alone.
            return GetAssignees(idCase, idTask, null, null).Rows.Count;
        }

        public DataTable GetAssigneesByRadNumber(string radNumber, bool onlyCurrent, bool isAdhocProcess)
        {
            // 017's loader takes the open work items of every case with the number and the asynchronous
            // ones still running, for processes and ad hoc processes alike.
            return new CWorkItemDA().loadAssigneesWithRadNumber(radNumber);
        }

        public int GetAssigneesCountByRadNumber(string radNumber)
        {
            // Counts every row the loader returns for the number.
            return GetAssigneesByRadNumber(radNumber, false, false).Rows.Count;
        }

        /// <summary>
        /// Unknown ids simply produce no row. The names are joined with ", " in the order the query
        /// returns them, and no match gives an empty string.
        /// </summary>
        public string GetUserFullNamesByUserIds(string commaSeparatedUserIds)
        {
            List<object> parameters = new List<object>();
            string ids = BLData.InList("idUser", BLData.Ids(commaSeparatedUserIds), parameters);
            List<string> names = new List<string>();
            foreach (DataRow row in BLData.Table("SELECT fullName FROM WFUSER WHERE idUser IN (" + ids + ")", parameters.ToArray()).Rows)
            {
                names.Add(row["fullName"].ToString());
            }
            return string.Join(", ", names);
        }

        public int GetIdWFClassByIdCase(int idCase)
        {
            // Takes two lookups, from case to workflow and from workflow to process class.
            return GetIdWFClass(GetIdWorkFlow(idCase));
        }

        public int GetIdWFClass(int idWorkflow)
        {
            return BLData.Int("SELECT idWfClass FROM WORKFLOW WHERE idWorkflow = @idWorkflow", "@idWorkflow", idWorkflow);
        }

        public int GetIdWorkFlow(int idCase)
        {
            // UNION, not UNION ALL, collapses identical workflow ids, so a case present in both
            // the open and closed tables still yields a single value.
            return BLData.Int("SELECT idWorkflow FROM WFCASE WHERE idCase = @idCase UNION SELECT idWorkflow FROM WFCASECL WHERE idCase = @idCase", "@idCase", idCase);
        }

        public long GetIdWorkItem(int idCase, int idTask)
        {
            return new CWorkItemManagerDA().getWorkItemId(idCase, idTask);
        }

        public int GetTaskType(int idTask)
        {
            // Reads the task definition and returns its task type enum as an int.
            return (int)CProcessDefinition.getTaskDefinition(idTask).TaskVO.TaskType;
        }

        public EFormsRenderVersion GetCaseFormsRenderVersion(int idCase)
        {
            // Uses the exact process definition of the case's own workflow version, not any other
            // version of the process.
            return CProcessDefinitionManager.GetExactProcessDefinition(GetIdWorkFlow(idCase)).FormsRenderVersion;
        }

        public EFormsRenderVersion GetCaseFormsRenderVersion(Guid guid)
        {
            return GetCaseFormsRenderVersion(CProcessManager.getIdCaseByGuid(guid));
        }

        public DataTable GetFirstTransitionLogCycleByCase(int idCase, int idWorkflow)
        {
            // The case's transitions in the workflow in the order they were taken, each the first time only.
            DataTable log = BLData.Table("SELECT t.guidTransition, tl.idTransitionLog, tl.idWorkItemFrom, tl.idWorkItemTo, tl.tlEntryDate,"
                + " tf.guidTask guidTaskFrom, tf.tskName tskNameFrom, tt.guidTask guidTaskTo, tt.idTask idTaskTo, tt.tskName tskNameTo"
                + " FROM TRANSITIONLOG tl INNER JOIN TRANSITION t ON t.idTransition = tl.idTransition"
                + " INNER JOIN TASK tf ON t.idTaskFrom = tf.idTask INNER JOIN TASK tt ON t.idTaskTo = tt.idTask"
                + " WHERE tl.idCase = @idCase AND t.idWorkflow = @idWorkflow ORDER BY tl.tlEntryDate, tl.idTransitionLog",
                "@idCase", idCase, "@idWorkflow", idWorkflow);
            // HashSet.Add returns false for a transition GUID already seen. Because the log is
            // ordered by entry date and then log id, the row kept is always the earliest. For
            // example, with A→B, B→A, A→B, the second A→B row is removed.
            HashSet<string> taken = new HashSet<string>();
            // Select() returns an array snapshot of the rows, which is what allows removing rows
            // from the table inside this loop.
            foreach (DataRow row in log.Select())
            {
                if (!taken.Add(row["guidTransition"].ToString()))
                {
                    log.Rows.Remove(row);
                }
            }
            return log;
        }

        public DataTable GetCurrentWorkItems(int idCase, int idWorkflow, CCredential credential)
        {
            // Every work item of the case on the workflow's tasks, open or closed (the callers pass no credential).
            string columns = "WORKITEM.idWorkItem, WORKITEM.idTask, WORKITEM.idWorkItemState, WORKITEM.wiClosed, TASK.idTaskType, TASK.tskName, TASK.tskDisplayName, TASK.guidTask, TASK.idSubWorkflow";
            // ORDER BY 1 sorts the combined open and closed result by its first column,
            // idWorkItem.
            return BLData.Table("SELECT " + columns + " FROM VWBA_WFE_WORKITEM WORKITEM INNER JOIN TASK ON TASK.idTask = WORKITEM.idTask WHERE WORKITEM.idCase = @idCase AND TASK.idWorkflow = @idWorkflow"
                + " UNION ALL SELECT " + columns + " FROM VWBA_WFE_WORKITEMCL WORKITEM INNER JOIN TASK ON TASK.idTask = WORKITEM.idTask WHERE WORKITEM.idCase = @idCase AND TASK.idWorkflow = @idWorkflow ORDER BY 1",
                "@idCase", idCase, "@idWorkflow", idWorkflow);
        }

        public DataTable GetCurrentWorkItems(Guid guid, int idWorkflow, CCredential credential)
        {
            return GetCurrentWorkItems(CProcessManager.getIdCaseByGuid(guid), idWorkflow, credential);
        }

        public DataTable GetWFCLASS(int idWorkflow)
        {
            // Returns the process class with the workflow's version for one workflow id.
            return BLData.Table("SELECT WFCLASS.idWfClass, WFCLASS.guidWFClass, WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, WORKFLOW.idWorkflow, WORKFLOW.wfVersion"
                + " FROM WORKFLOW INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass WHERE WORKFLOW.idWorkflow = @idWorkflow", "@idWorkflow", idWorkflow);
        }

        public DataTable GetOpenWorkItemDateExecution(long idWorkitem)
        {
            // Reads the open work-item view only, so a closed work item yields an empty table.
            return BLData.Table("SELECT wiEntryDate, wiEstimatedSolutionDate FROM VWBA_WFE_WORKITEM WHERE idWorkItem = @idWorkItem", "@idWorkItem", idWorkitem);
        }

        public Dictionary<string, int> CountAllActiveUserWorkitems(CUser user, bool bCountAllItems)
        {
            // The user's open work items by due-date state (Expired, ExpiresToday, ExpiresInTheFuture and,
            // with extended durations, ExtendedExpired), classified as 017 does.
            Dictionary<string, int> counts = new Dictionary<string, int>();
            // bCountAllItems becomes UserWorkItems' allItems, so true counts the work items of
            // every user. The mobile filter is always off here.
            foreach (DataRow row in UserWorkItems(user.idUser, bCountAllItems, false).Rows)
            {
                string state = TaskState(row).ToString();
                int count;
                // TryGetValue leaves count at 0 for a new key, so the first item of a state stores
                // 1. States with no items are absent from the dictionary, not zero.
                counts.TryGetValue(state, out count);
                counts[state] = count + 1;
            }
            return counts;
        }

        public Guid GetIdSummaryForm(int idWorkflow)
        {
            return CProcessDefinitionManager.GetExactProcessDefinition(idWorkflow).SummaryForm;
        }

        public DataTable GetProccessData(CUser user, string stateName, bool onlyFavorites, int idFolder, List<int> listCases, bool isSmartFolder, bool myActivities, bool isMobileDevice)
        {
            // The number of cases per process among the user's open work items in the state (all states
            // when it is blank), within the custom folder or the folders' case list when given.
            HashSet<int> folderCases = null;
            // The folder's cases are loaded only for a positive folder id. Otherwise no folder
            // restriction applies.
            if (idFolder > 0)
            {
                folderCases = new HashSet<int>(BLData.Table("SELECT idCase FROM BAWPFOLDERCASE WHERE idWPFolder = @idWPFolder", "@idWPFolder", idFolder)
                    .AsEnumerable().Select(row => Convert.ToInt32(row["idCase"])));
            }
            // In a smart folder with a null or empty list, every row fails the list test, so the
            // result is an empty table.
            bool byList = isSmartFolder || (listCases != null && listCases.Count > 0);
            DataTable processes = new DataTable("PROCESSES");
            foreach (string column in new[] { "Idwfclass", "BAWORKFLOWPATH", "guidWFClass", "WFCLSDISPLAYNAME", "IDCATEGORY", "guidCategory", "Catdisplayname" })
            {
                processes.Columns.Add(column);
            }
            processes.Columns.Add("count", typeof(int));
            Dictionary<int, HashSet<int>> casesByProcess = new Dictionary<int, HashSet<int>>();
            // myActivities false asks for every user's work items, and true for this user's only.
            foreach (DataRow row in UserWorkItems(user.idUser, !myActivities, isMobileDevice).Rows)
            {
                int idCase = Convert.ToInt32(row["idCase"]);
                // stateName must not be null, because it is trimmed. A blank name disables the
                // state filter, and any other name must equal TaskState's enum text exactly.
                if ((stateName.Trim().Length > 0 && TaskState(row).ToString() != stateName)
                    || (folderCases != null && !folderCases.Contains(idCase))
                    || (byList && (listCases == null || !listCases.Contains(idCase))))
                {
                    continue;
                }
                int idWfClass = Convert.ToInt32(row["idWfClass"]);
                HashSet<int> cases;
                // The first work item of a class creates its result row with a placeholder count
                // of 0. Idwfclass and BAWORKFLOWPATH both receive the class id.
                if (!casesByProcess.TryGetValue(idWfClass, out cases))
                {
                    casesByProcess[idWfClass] = cases = new HashSet<int>();
                    processes.Rows.Add(idWfClass, idWfClass, row["guidWFClass"], row["wfClsDisplayName"], row["idCategory"], row["guidCategory"], row["catDisplayName"], 0);
                }
                // The set counts distinct cases, not work items. For example, items (case 5, class
                // 3), (case 5, class 3) and (case 8, class 3) give class 3 a count of 2.
                cases.Add(idCase);
            }
            // Counts are written only after all rows are seen. Each result row has a matching set,
            // because both were added together.
            foreach (DataRow process in processes.Rows)
            {
                process["count"] = casesByProcess[Convert.ToInt32(process["Idwfclass"])].Count;
            }
            return processes;
        }

        public DataTable GetRecentCasesByUser(int idUser, string processFilter, bool mobileDevice, int numberOfProcess)
        {
            // The processes of the cases the user created, the latest first; processFilter is the caller's own
            // clause on WFCLASS ("and wfclass.IdWFClass in (3,7,12)", ids from its authorization).
            return BLData.Table("SELECT WFCLASS.idWfClass, WFCLASS.wfClsDisplayName, WFCLASS.guidWFClass, WFCLASS.wfClsDescription, WORKFLOW.wfVersion, CASES.casCreationDate"
                + " FROM (SELECT idCase, idWorkflow, idCreatorUser, casCreationDate FROM WFCASE UNION ALL SELECT idCase, idWorkflow, idCreatorUser, casCreationDate FROM WFCASECL) CASES"
                + " INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass"
                + " WHERE CASES.idCreatorUser = @idUser " + processFilter + " ORDER BY CASES.casCreationDate DESC", "@idUser", idUser);
        }

        public DataTable GetCaseByWorkFlows(int idUser, List<int> idWorkflows)
        {
            // The cases of the processes where the user has an open work item.
            List<object> parameters = new List<object> { "@idUser", idUser };
            string ids = BLData.InList("idWfClass", idWorkflows, parameters);
            return BLData.Table("SELECT DISTINCT WORKITEM.idCase AS IDCASE FROM VWBA_WFE_WORKITEM WORKITEM"
                + " INNER JOIN VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ON CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem"
                + " INNER JOIN VWBA_WFE_WFCASE WFCASE ON WFCASE.idCase = WORKITEM.idCase INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = WFCASE.idWorkflow"
                + " WHERE CURRENTASSIGNEE.idUser = @idUser AND WORKFLOW.idWfClass IN (" + ids + ")", parameters.ToArray());
        }

        public CUser GetUserByIdCase(int idCase)
        {
            // The creator of the case, loaded as the session user is.
            return LoadUser(BLData.Row("SELECT WFUSER.domain, WFUSER.userName FROM WFUSER WHERE idUser IN (SELECT idCreatorUser FROM WFCASE WHERE idCase = @idCase UNION SELECT idCreatorUser FROM WFCASECL WHERE idCase = @idCase)", "@idCase", idCase));
        }

        public CUser GetUserByGuid(Guid guid)
        {
            // Finds the creator through the case GUID in the open or closed table.
            return LoadUser(BLData.Row("SELECT WFUSER.domain, WFUSER.userName FROM WFUSER WHERE idUser IN (SELECT idCreatorUser FROM WFCASE WHERE CaseGUID = @guid UNION SELECT idCreatorUser FROM WFCASECL WHERE CaseGUID = @guid)", "@guid", guid));
        }

        /// <summary>The case with its process, workflow and creator (open or closed), as 072's case summary reads it.</summary>
        private const string CaseInfoSql = "SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, CASES.idParentCase, CASES.casCreationDate, CASES.casSolutionDate,"
            + " WFCLASS.idWfClass, WFCLASS.guidWFClass, WFCLASS.wfClsDisplayName, WORKFLOW.idWorkflow, u.idUser, u.userName, u.fullName"
            + " FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow"
            + " INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass LEFT JOIN WFUSER u ON u.idUser = CASES.idCreatorUser";

        /// <summary>
        /// Returns false when the column is absent or DBNull. Rows from a loader without that
        /// column therefore never match instead of throwing.
        /// </summary>
        private static bool SameGuid(DataRow row, string column, Guid value)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value && new Guid(row[column].ToString()) == value;
        }

        /// <summary>
        /// The open work items of the inbox (the task types 017 counts as the user's work) with their
        /// process and category: the user's own, or with allItems those of every user.
        /// </summary>
        internal static DataTable UserWorkItems(int idUser, bool allItems, bool isMobileDevice)
        {
            // The task-type placeholders are added to parameters first and @idUser after them. The
            // same order is appended to the SQL.
            List<object> parameters = new List<object>();
            // DISTINCT collapses the repeats that the assignee join produces when several users
            // share a work item, which matters when allItems drops the user filter.
            string sql = "SELECT DISTINCT WORKITEM.idWorkItem, WORKITEM.idCase, WORKITEM.wiEstimatedSolutionDate, WORKITEM.wiExtEstimatedSolutionDate,"
                + " WFCLASS.idWfClass, WFCLASS.guidWFClass, WFCLASS.wfClsDisplayName, CATEGORY.idCategory, CATEGORY.guidCategory, CATEGORY.catDisplayName"
                + " FROM VWBA_WFE_WORKITEM WORKITEM INNER JOIN TASK ON TASK.idTask = WORKITEM.idTask"
                + " INNER JOIN VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ON CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem"
                + " INNER JOIN VWBA_WFE_WFCASE WFCASE ON WFCASE.idCase = WORKITEM.idCase INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = WFCASE.idWorkflow"
                + " INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass INNER JOIN CATEGORY ON CATEGORY.idCategory = WFCLASS.idCategory"
                + " WHERE TASK.idTaskType IN (" + BLData.InList("type", new[] { ETaskType.UserInteraction, ETaskType.Singleton, ETaskType.ManualTask, ETaskType.ComplexGateway, ETaskType.ConditionalTask }.Select(type => (int)type), parameters) + ")";
            if (!allItems)
            {
                sql += " AND CURRENTASSIGNEE.idUser = @idUser";
                parameters.Add("@idUser");
                parameters.Add(idUser);
            }
            if (isMobileDevice)
            {
                // On mobile devices only tasks flagged for mobile access are included.
                sql += " AND TASK.tskMobileAccess = 1";
            }
            return BLData.Table(sql, parameters.ToArray());
        }

        /// <summary>The due-date state of an open work item (017's TaskUtility), past its extended date first.</summary>
        internal static ETaskState TaskState(DataRow workItem)
        {
            // The extended date is checked only when extended durations are enabled and the date
            // is set. If that date has passed, ExtendedExpired wins regardless of the normal
            // estimated date.
            if (CWorkflowManager.ExtendedDurationEnabled && workItem["wiExtEstimatedSolutionDate"] != DBNull.Value
                && Convert.ToDateTime(workItem["wiExtEstimatedSolutionDate"]) < DateTime.Now)
            {
                return ETaskState.ExtendedExpired;
            }
            // A work item without an estimated date always counts as ExpiresInTheFuture. Otherwise
            // TaskUtility classifies the date.
            return workItem["wiEstimatedSolutionDate"] == DBNull.Value ? ETaskState.ExpiresInTheFuture : TaskUtility.GetTaskState(Convert.ToDateTime(workItem["wiEstimatedSolutionDate"]));
        }

        private static CUser LoadUser(DataRow user)
        {
            // Always returns a CUserWFBiz. When the row is null the user is never loaded, and the
            // empty object is returned.
            CUser result = new CUserWFBiz();
            if (user != null)
            {
                result.LoadUser(user["domain"].ToString(), user["userName"].ToString());
            }
            return result;
        }
    }
}
