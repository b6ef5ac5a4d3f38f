using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Authentication;
using PrireNor.BL.User;
using PrireNor.Defs;
using PrireNor.WFES;

namespace PrireNor.BL.Item
{
    /// <summary>
    /// The item as the workflow pages and REST handlers use it (072's case, process, inbox and
    /// user handlers): case state and parents are read through 017's <see cref="CTorleLinager"/>.
    /// Members whose work is not known from the tree throw <see cref="NotImplementedException"/>
    /// (listed in the part's notes).
    /// </summary>
    public class CItemWFBiz : CItem
    {
        public bool IsCaseOpen(int idCase)
        {
            bool open;
            return CTorleLinager.AreCasesOpen(new[] { idCase }).TryGetValue(idCase, out open) && open;
        }

        public bool IsCaseOpen(Guid guid)
        {
            return IsCaseOpen(CTorleLinager.getIdCaseByGuid(guid));
        }

        public IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds)
        {
            return CTorleLinager.AreCasesOpen(caseIds);
        }

        public int GetParentProcess(int idCase)
        {
            // The id of the parent case (017).
            return CTorleLinager.FindIdParentCase(idCase);
        }

        public CProcess GetParentProcess(int idCase, CCredential credential)
        {
            return CTorleLinager.getProcessInstance(credential, idCase).getParentProcess();
        }

        public CProcess GetParentProcess(Guid guid, CCredential credential)
        {
            return CTorleLinager.getProcessInstance(credential, guid).getParentProcess();
        }

        public string GetParentProcessGuid(Guid guid)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfo(int idCase)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfo(Guid guid)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfoView(int idCase)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfoView(Guid guid)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfoView(int idCase, ref bool isCaseOpen)
        {
            throw new NotImplementedException();
        }

        public DataRow GetCaseInfoView(int idCase, bool isCaseOpen)
        {
            throw new NotImplementedException();
        }

        public DataTable GetCaseRows(string commaSeparatedCaseIds)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTaskInfoTable(int idCase, int idUser)
        {
            throw new NotImplementedException();
        }

        public DataRow GetTaskInfo(int idCase, int idWfClass, int idUser)
        {
            throw new NotImplementedException();
        }

        public string GetWFClassNameByCase(int idCase)
        {
            throw new NotImplementedException();
        }

        public DataTable GetWorkItemAssignees(long idWorkitem)
        {
            throw new NotImplementedException();
        }

        public DataTable GetEventsByIdCase(int idCase, CUser user, bool isAutoTesting)
        {
            throw new NotImplementedException();
        }

        public DataTable GetEventsByGuid(Guid guid, CUser user, bool isAutoTesting)
        {
            throw new NotImplementedException();
        }

        public DataTable GetEventsByRadNumber(string radNumber, CUser user, bool isAutoTesting)
        {
            throw new NotImplementedException();
        }

        public int GetEventsCountByRadNumber(string radNumber, CUser user, bool isAutoTesting)
        {
            throw new NotImplementedException();
        }

        public int GetCountEventsByGuid(Guid guid, CUser user, bool isAutoTesting)
        {
            throw new NotImplementedException();
        }

        public DataTable GetSubProcesses(int idCase, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public DataTable GetSubProcesses(Guid guid, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public List<SubProcessInfoExtended> GetListSubProcesses(int idCase, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public int GetSubProcessesCount(int idCase, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAssignees(int idCase, int idTask, Guid? idActivity, Guid? idAdhocTask)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAssignees(Guid guid, int idTask, Guid? idActivity, Guid? idAdhocTask)
        {
            throw new NotImplementedException();
        }

        public int GetAssigneesCount(int idCase, int idTask)
        {
            throw new NotImplementedException();
        }

        public DataTable GetAssigneesByRadNumber(string radNumber, bool onlyCurrent, bool isAdhocProcess)
        {
            throw new NotImplementedException();
        }

        public int GetAssigneesCountByRadNumber(string radNumber)
        {
            throw new NotImplementedException();
        }

        public string GetUserFullNamesByUserIds(string commaSeparatedUserIds)
        {
            throw new NotImplementedException();
        }

        public int GetIdWFClassByIdCase(int idCase)
        {
            throw new NotImplementedException();
        }

        public int GetIdWFClass(int idWorkflow)
        {
            throw new NotImplementedException();
        }

        public int GetIdWorkFlow(int idCase)
        {
            throw new NotImplementedException();
        }

        public long GetIdWorkItem(int idCase, int idTask)
        {
            throw new NotImplementedException();
        }

        public int GetTaskType(int idTask)
        {
            throw new NotImplementedException();
        }

        public EFormsRenderVersion GetCaseFormsRenderVersion(int idCase)
        {
            throw new NotImplementedException();
        }

        public EFormsRenderVersion GetCaseFormsRenderVersion(Guid guid)
        {
            throw new NotImplementedException();
        }

        public DataTable GetFirstTransitionLogCycleByCase(int idCase, int idWorkflow)
        {
            throw new NotImplementedException();
        }

        public DataTable GetCurrentWorkItems(int idCase, int idWorkflow, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public DataTable GetCurrentWorkItems(Guid guid, int idWorkflow, CCredential credential)
        {
            throw new NotImplementedException();
        }

        public DataTable GetWFCLASS(int idWorkflow)
        {
            throw new NotImplementedException();
        }

        public DataTable GetOpenWorkItemDateExecution(long idWorkitem)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, int> CountAllActiveUserWorkitems(CUser user, bool bCountAllItems)
        {
            throw new NotImplementedException();
        }

        public Guid GetIdSummaryForm(int idWorkflow)
        {
            throw new NotImplementedException();
        }

        public DataTable GetProccessData(CUser user, string stateName, bool onlyFavorites, int idFolder, List<int> listCases, bool isSmartFolder, bool myActivities, bool isMobileDevice)
        {
            throw new NotImplementedException();
        }

        public DataTable GetRecentCasesByUser(int idUser, string processFilter, bool mobileDevice, int numberOfProcess)
        {
            throw new NotImplementedException();
        }

        public DataTable GetCaseByWorkFlows(int idUser, List<int> idWorkflows)
        {
            throw new NotImplementedException();
        }

        public CUser GetUserByIdCase(int idCase)
        {
            throw new NotImplementedException();
        }

        public CUser GetUserByGuid(Guid guid)
        {
            throw new NotImplementedException();
        }
    }
}
