/*
 * Exposes the workflow engine to the layers above. Most methods cast the untyped credential to
 * CCredential and hand the call to CWorkflowManager.WfManager. Case counts, case lists, ad hoc
 * aborts and work item info instead query the workflow tables directly through BLData with named
 * parameters. No state is kept, so the calls may come in any order. The two flag methods also act
 * on folders under the project paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using PrireNor.Authentication;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.Settings;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the workflow engine: hands each call on to 017's
    /// <see cref="CWorkflowManager.WfManager"/>; case counts and lists read WFCASE with parameters.
    /// </summary>
    public class CBLWFES : IBLWFES
    {
        /// <summary>
        /// Deletes the component library flag ("componentlibrary.flag" in the component library
        /// folder, the one 009's CLibraryLoader checks), so the library is generated again.
        /// </summary>
        public static void DeleteComponentLibraryFlag()
        {
            string folder = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.ComponentLibrary);
            string flagFile = Path.Combine(folder, "componentlibrary.flag");
            // When the flag file is missing, the method does nothing.
            if (File.Exists(flagFile))
            {
                File.Delete(flagFile);
            }
        }

        /// <summary>
        /// idProcess is the workflow class id as text, and Convert.ToInt32 throws for non-numeric
        /// text. The query counts every WFCASE row whose workflow has that class and has no
        /// condition on state.
        /// </summary>
        public int GetTotalCasesCount(string idProcess)
        {
            // The open cases of the process (017's WFCASE).
            return BLData.Int("SELECT COUNT(*) FROM WFCASE INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = WFCASE.idWorkflow WHERE WORKFLOW.idWfClass = @idWfClass", "@idWfClass", Convert.ToInt32(idProcess));
        }

        public DataTable GetTotalCases(string idProcess, ArrayList wfClassIds, int top)
        {
            // The next open cases of the process, at most top of them, when the process is among the given ones.
            List<object> parameters = new List<object> { "@idWfClass", Convert.ToInt32(idProcess) };
            // InList builds the text for IN (...) from the allowed class ids, with "authorized"
            // naming their parameters. The same list, already holding @idWfClass, is sent with the
            // query. If the process is not among the allowed ids, no row matches.
            string ids = BLData.InList("authorized", wfClassIds.Cast<object>().Select(Convert.ToInt32), parameters);
            DataTable cases = BLData.Table("SELECT WFCASE.idCase FROM WFCASE INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = WFCASE.idWorkflow"
                + " WHERE WORKFLOW.idWfClass = @idWfClass AND WORKFLOW.idWfClass IN (" + ids + ") ORDER BY WFCASE.idCase", parameters.ToArray());
            // Rows come ordered by idCase, so trimming from the end keeps the lowest ids. For
            // example, 8 rows with top 5 lose the last 3, and top 0 leaves the table empty.
            while (cases.Rows.Count > top)
            {
                cases.Rows.RemoveAt(cases.Rows.Count - 1);
            }
            return cases;
        }

        public string GetRadNumber(int idCase)
        {
            // Reads the instance without an authorization check, so no credential is needed.
            return CWorkflowManager.WfManager.getProcessInstanceWithoutAuthorization(idCase).RadicationNumber;
        }

        public List<Tuple<string,bool>> AbortAdhocProcessInstances(ICredential credential, System.Guid idAdhocProcess)
        {
            // Every open case of the ad hoc process is aborted (017); each case number says whether it was.
            List<Tuple<string, bool>> results = new List<Tuple<string, bool>>();
            foreach (DataRow row in BLData.Table("SELECT idCase, radNumber FROM VWBA_WFE_WFCASE WHERE guidAdhocProcess = @guidAdhocProcess", "@guidAdhocProcess", idAdhocProcess).Rows)
            {
                try
                {
                    // The credential cast sits inside the try, so a credential that is not a
                    // CCredential marks every case false instead of throwing. A failure on one
                    // case does not stop the others from being tried. The reason text passed is
                    // empty.
                    CWorkflowManager.WfManager.abortProcessInstance((CCredential)credential, Convert.ToInt32(row["idCase"]), string.Empty);
                    results.Add(Tuple.Create(row["radNumber"].ToString(), true));
                }
                catch (Exception)
                {
                    results.Add(Tuple.Create(row["radNumber"].ToString(), false));
                }
            }
            return results;
        }

        public string GetWorkItemsInfo(string sWorkItemsIDs, System.Object cred)
        {
            // Each work item's task and its assignees' boss, as XML.
            List<object> parameters = new List<object>();
            // Ids may be split by commas or semicolons with spaces, so "12, 15;;20" gives 12, 15
            // and 20. Blank parts are dropped, and a non-numeric part makes long.Parse throw
            // before any query runs.
            string ids = BLData.InList("idWorkItem", (sWorkItemsIDs ?? string.Empty).Split(',', ';').Select(id => id.Trim()).Where(id => id.Length > 0).Select(long.Parse), parameters);
            StringBuilder xml = new StringBuilder("<WorkItems>");
            // The LEFT JOINs keep a work item that has no current assignee, and its DBNull
            // idBossUser is written as an empty attribute. A work item with several current
            // assignees appears once per assignee.
            foreach (DataRow row in BLData.Table("SELECT WORKITEM.idWorkItem, WORKITEM.idTask, WFUSER.idBossUser FROM VWBA_WFE_WORKITEM WORKITEM"
                + " LEFT JOIN VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ON CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem LEFT JOIN WFUSER ON WFUSER.idUser = CURRENTASSIGNEE.idUser"
                + " WHERE WORKITEM.idWorkItem IN (" + ids + ")", parameters.ToArray()).Rows)
            {
                xml.AppendFormat("<WorkItem idWorkItem=\"{0}\" idTask=\"{1}\" idBossUser=\"{2}\" />", row["idWorkItem"], row["idTask"], row["idBossUser"]);
            }
            return xml.Append("</WorkItems>").ToString();
        }

        public Defs.WFES.CWorkItemVO assignWorkItemById(System.Object credential, int iProcId, long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser = false, bool logAssignation = true)
        {
            // The optional flags go on unchanged. By default there is no requester check and the
            // assignment is logged.
            return CWorkflowManager.WfManager.assignWorkItemById((CCredential)credential, iProcId, idWorkitem, iNewUserId, bReplace, validateRequesterUser, logAssignation);
        }

        public void AbortProcessInstance(System.Object credential, int iProcId, String sReasonText)
        {
            CWorkflowManager.WfManager.abortProcessInstance((CCredential)credential, iProcId, sReasonText);
        }

        public void setEventFromRule(System.Object credential, int iProcId, String sEventName)
        {
            // Here the event is named by text, and in the overload below by task id. Both pass
            // null and false as the manager's last two arguments.
            CWorkflowManager.WfManager.setEventFromRule((CCredential)credential, iProcId, sEventName, null, false);
        }

        public void setEventFromRule(System.Object credential, int iProcId, int iEventTaskId)
        {
            CWorkflowManager.WfManager.setEventFromRule((CCredential)credential, iProcId, iEventTaskId, null, false);
        }

        public EProcessState getProcessInstanceState(System.Object credential, int iProcId)
        {
            return CWorkflowManager.WfManager.getProcessInstance((CCredential)credential, iProcId).ProcessState;
        }

        public void ReleaseActivity(System.Object credential, long idWorkItem, int idCase)
        {
            // The manager takes the case before the work item, the reverse of this method's
            // parameter order.
            CWorkflowManager.WfManager.ReleaseActivity((CCredential)credential, idCase, idWorkItem);
        }

        public void startWFE()
        {
            CWorkflowManager.WfManager.startWFE();
        }

        public void VerifyDeleteTemoraryFilesFlag()
        {
            // The flag (PrirenorInfo "DeleteTemporaryFiles") asks for the temporary files to be removed once;
            // the files are deleted and the flag is switched off so the next start keeps them.
            if (!CWorkflowManager.WfManager.VerifyDeleteTemoraryFilesFlag())
            {
                return;
            }
            string temporaryFolder = CPathManager.PrireNorPaths.GetProjectFolder(CPathManager.EProjectFolder.Temporary);
            if (Directory.Exists(temporaryFolder))
            {
                // Files in every subfolder are deleted, but the folders themselves remain.
                foreach (string file in Directory.GetFiles(temporaryFolder, "*", SearchOption.AllDirectories))
                {
                    // Each file is deleted on its own, so one failure does not stop the rest.
                    // Files that are read-only or denied access are skipped like files in use.
                    try
                    {
                        File.Delete(file);
                    }
                    catch (IOException)
                    {
                        // A file in use stays; it is removed on a later run.
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            }
            // The flag is switched off even when the folder is missing or some files remained, so
            // the cleanup runs once per request.
            CWorkflowManager.WfManager.DisableDeleteTemporaryFilesFlag();
        }

        public System.Data.DataTable getPendingAsynchExecutions()
        {
            // This and the asynchronous execution methods below pass their arguments to the
            // workflow manager unchanged. The overloads select either by case and work item, or by
            // the asynchronous work item id alone.
            return CWorkflowManager.WfManager.getPendingAsynchExecutions();
        }

        public System.Data.DataTable getDisabledAsynchExecutions()
        {
            return CWorkflowManager.WfManager.getDisabledAsynchExecutions();
        }

        public System.Data.DataTable getDisabledAsynchExecutionsAll()
        {
            return CWorkflowManager.WfManager.getDisabledAsynchExecutionsAll();
        }

        public System.Data.DataTable getDisabledAsynchExecutionsByTask()
        {
            return CWorkflowManager.WfManager.getDisabledAsynchExecutionsByTask();
        }

        public System.Data.DataTable getAsynchExecutionLog(int idCase, long idWorkitem)
        {
            return CWorkflowManager.WfManager.getAsynchExecutionLog(idCase, idWorkitem);
        }

        public System.Data.DataTable getAsynchExecutionLog(long idAsynchWorkitem)
        {
            return CWorkflowManager.WfManager.getAsynchExecutionLog(idAsynchWorkitem);
        }

        public CAsynchExecutionDTO getCurrentAsynchExecution(int idCase, long idAsynchWorkitem)
        {
            return CWorkflowManager.WfManager.getCurrentAsynchExecution(idCase, idAsynchWorkitem);
        }

        public CAsynchExecutionDTO getCurrentAsynchExecutionOffline(long idAsynchWorkitem)
        {
            // Takes only the asynchronous work item id, with no case id, unlike
            // getCurrentAsynchExecution.
            return CWorkflowManager.WfManager.getCurrentAsynchExecutionOffline(idAsynchWorkitem);
        }

        public CAsynchExecutionDTO getAsynchExecution(int idCase, long idWorkitem)
        {
            return CWorkflowManager.WfManager.getAsynchExecution(idCase, idWorkitem);
        }

        public void enableAsynchExecution(int idCase, long idWorkitem)
        {
            CWorkflowManager.WfManager.enableAsynchExecution(idCase, idWorkitem);
        }

        public void enableAsynchExecution(long idAsynchWorkitem)
        {
            CWorkflowManager.WfManager.enableAsynchExecution(idAsynchWorkitem);
        }

        public void processAsynchExecution(int idCase, long idWorkitem, string sSAMAccount)
        {
            CWorkflowManager.WfManager.processAsynchExecution(idCase, idWorkitem, sSAMAccount);
        }

        public void processAsynchExecutionById(int idCase, long idAsynchWorkitem, string sSAMAccount)
        {
            CWorkflowManager.WfManager.processAsynchExecutionById(idCase, idAsynchWorkitem, sSAMAccount);
        }

        public void deleteAsynchExecutions(int idCase)
        {
            CWorkflowManager.WfManager.deleteAsynchExecutions(idCase);
        }

        public int getProcessWfClassFromSubProcessCaseId(int idCase)
        {
            return CWorkflowManager.WfManager.getProcessWfClassFromSubProcessCaseId(idCase);
        }

        public void enableAsynchExecutions(int idWFClass, int idTask)
        {
            CWorkflowManager.WfManager.enableAsynchExecutions(idWFClass, idTask);
        }

        public int GetCasesCacheExpiration()
        {
            // Minutes a case kept in the application cache stays valid (setting CasesCacheExpiration; 0 keeps none).
            return CSettingsFactory.GetValue<int>("CasesCacheExpiration", 0);
        }

        public void Dispose()
        {
        }
    }
}
