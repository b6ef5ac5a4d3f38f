using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using PrireNor.Authentication;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using Prirenor.Settings;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the workflow engine: hands each call on to 017's
    /// <see cref="CWorkflowManager.WfManager"/>.
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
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
            if (File.Exists(flagFile))
            {
                File.Delete(flagFile);
            }
        }

        public int GetTotalCasesCount(string idProcess)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTotalCases(string idProcess, ArrayList wfClassIds, int top)
        {
            throw new NotImplementedException();
        }

        public string GetRadNumber(int idCase)
        {
            return CWorkflowManager.WfManager.getProcessInstanceWithoutAuthorization(idCase).RadicationNumber;
        }

        public List<Tuple<string,bool>> AbortAdhocProcessInstances(ICredential credential, System.Guid idAdhocProcess)
        {
            throw new NotImplementedException();
        }

        public string GetWorkItemsInfo(string sWorkItemsIDs, System.Object cred)
        {
            throw new NotImplementedException();
        }

        public Defs.WFES.CWorkItemVO assignWorkItemById(System.Object credential, int iProcId, long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser = false, bool logAssignation = true)
        {
            return CWorkflowManager.WfManager.assignWorkItemById((CCredential)credential, iProcId, idWorkitem, iNewUserId, bReplace, validateRequesterUser, logAssignation);
        }

        public void AbortProcessInstance(System.Object credential, int iProcId, String sReasonText)
        {
            CWorkflowManager.WfManager.abortProcessInstance((CCredential)credential, iProcId, sReasonText);
        }

        public void setEventFromRule(System.Object credential, int iProcId, String sEventName)
        {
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
                foreach (string file in Directory.GetFiles(temporaryFolder, "*", SearchOption.AllDirectories))
                {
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
            CWorkflowManager.WfManager.DisableDeleteTemporaryFilesFlag();
        }

        public System.Data.DataTable getPendingAsynchExecutions()
        {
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
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
