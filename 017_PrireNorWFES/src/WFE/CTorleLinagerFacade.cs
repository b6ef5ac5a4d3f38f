using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Organization;
using Prirenor.Injection.Attributes;

namespace PrireNor.WFES.WFE
{
    /// <summary>
    /// Singleton instance that forwards every call unchanged to the static CTorleLinager, so
    /// callers can depend on ITorleLinagerFacade instead of the static class.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CTorleLinagerFacade : ITorleLinagerFacade
    {
        public bool addProcessUsers(int idCase, int idUser)
        {
            return CTorleLinager.addProcessUsers(idCase, idUser);
        }

        /// <summary>
        /// Returns one open flag per requested case id.
        /// </summary>
        public IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds)
        {
            return CTorleLinager.AreCasesOpen(caseIds);
        }

        public int FindIdParentCase(int idCase)
        {
            return CTorleLinager.FindIdParentCase(idCase);
        }

        public ArrayList getAllChildProcesses(CCredential credential, int iProcId)
        {
            return CTorleLinager.getAllChildProcesses(credential, iProcId);
        }

        public ArrayList getAllChildProcesses(CCredential credential, Guid guid)
        {
            return CTorleLinager.getAllChildProcesses(credential, guid);
        }

        public ArrayList GetAllChildProcessesByIdCase(CCredential credential, int processId)
        {
            return CTorleLinager.GetAllChildProcessesByIdCase(credential, processId);
        }

        public int getAllChildProcessesCount(CCredential credential, int iProcId)
        {
            return CTorleLinager.getAllChildProcessesCount(credential, iProcId);
        }

        /// <summary>
        /// throwException is forwarded as is; what happens when the case is missing depends on
        /// CTorleLinager.
        /// </summary>
        public CProcess GetCasePlanInstance(CCredential credential, int idCase, bool throwException)
        {
            return CTorleLinager.GetCasePlanInstance(credential, idCase, throwException);
        }

        public List<CProcess> GetCases(CCredential credential, string caseNumber, DataTable cases)
        {
            return CTorleLinager.GetCases(credential, caseNumber, cases);
        }

        public List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber)
        {
            return CTorleLinager.GetCasesWithPlan(credential, caseNumber);
        }

        public List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber, Guid idPlan)
        {
            return CTorleLinager.GetCasesWithPlan(credential, caseNumber, idPlan);
        }

        public ArrayList getChildProcesses(CCredential credential, int iProcId)
        {
            return CTorleLinager.getChildProcesses(credential, iProcId);
        }

        public ArrayList getChildProcessesId(CCredential credential, int iProcId, string sWfClassName, int iWfClassId)
        {
            return CTorleLinager.getChildProcessesId(credential, iProcId, sWfClassName, iWfClassId);
        }

        public int getDefaultAssignationUserToProcess(int idWfClass, int idOrganization)
        {
            return CTorleLinager.getDefaultAssignationUserToProcess(idWfClass, idOrganization);
        }

        public int getIdCaseByGuid(Guid guid)
        {
            return CTorleLinager.getIdCaseByGuid(guid);
        }

        public ArrayList getOpenProcessesId(string sRadNumber, int iWfClassId)
        {
            return CTorleLinager.getOpenProcessesId(sRadNumber, iWfClassId);
        }

        public List<CProcess> GetPlanOfCase(CCredential credential, string caseNumber, int idCase)
        {
            return CTorleLinager.GetPlanOfCase(credential, caseNumber, idCase);
        }

        public List<int> GetProcDefIdsHavingSignalAsStartEvent(string signalName, string signalDisplayName)
        {
            return CTorleLinager.GetProcDefIdsHavingSignalAsStartEvent(signalName, signalDisplayName);
        }

        public ArrayList getProcesses(CCredential credential, string sRadNumber)
        {
            return CTorleLinager.getProcesses(credential, sRadNumber);
        }

        public int getProcessId(CCredential credential, string sRadNumber)
        {
            return CTorleLinager.getProcessId(credential, sRadNumber);
        }

        public int getProcessIdFromGuid(CCredential credential, string sCaseGuid)
        {
            return CTorleLinager.getProcessIdFromGuid(credential, sCaseGuid);
        }

        public List<int> GetProcessIdsHavingSignalAsAttachedIntEvent(string signalName, string signalDisplayName)
        {
            return CTorleLinager.GetProcessIdsHavingSignalAsAttachedIntEvent(signalName, signalDisplayName);
        }

        public List<int> GetProcessIdsHavingSignalAsIntEvent(string signalName, string signalDisplayName)
        {
            return CTorleLinager.GetProcessIdsHavingSignalAsIntEvent(signalName, signalDisplayName);
        }

        /// <summary>
        /// The "as" cast yields null for any ICredential that is not a CCredential, and that null
        /// is passed on rather than rejected here.
        /// </summary>
        public IProcess getProcessInstance(ICredential credential, int iProcId)
        {
            return CTorleLinager.getProcessInstance(credential as CCredential, iProcId);
        }

        public CProcess getProcessInstance(CCredential credential, Guid guid)
        {
            return CTorleLinager.getProcessInstance(credential, guid);
        }

        public CProcess getProcessInstance(CCredential credential, Guid guid, bool bThrowException)
        {
            return CTorleLinager.getProcessInstance(credential, guid, bThrowException);
        }

        public CProcess getProcessInstance(CCredential credential, int iProcId, bool bThrowException)
        {
            return CTorleLinager.getProcessInstance(credential, iProcId, bThrowException);
        }

        public DataTable getProcessInstance(int iProcId)
        {
            return CTorleLinager.getProcessInstance(iProcId);
        }

        public DataTable getProcessInstance(Guid guid)
        {
            return CTorleLinager.getProcessInstance(guid);
        }

        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters)
        {
            return CTorleLinager.getProcessInstanceList(credential, iAppId, sFilters);
        }

        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters)
        {
            return CTorleLinager.getProcessInstanceList(credential, iAppId, filters);
        }

        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, Hashtable filters)
        {
            return CTorleLinager.getProcessInstanceList(credential, iAppId, filters);
        }

        /// <summary>
        /// Loads the case without passing a credential, unlike the other getProcessInstance
        /// overloads.
        /// </summary>
        public CProcess getProcessInstanceWithoutAutorization(int iProcId, bool bThrowException)
        {
            return CTorleLinager.getProcessInstanceWithoutAutorization(iProcId, bThrowException);
        }

        public ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId)
        {
            return CTorleLinager.getSiblingProcessesId(iProcId, iParentProcId, iWfClassId);
        }

        public ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId, bool bIncludeInactives)
        {
            return CTorleLinager.getSiblingProcessesId(iProcId, iParentProcId, iWfClassId, bIncludeInactives);
        }

        public int GetSignalAttachedIntEventTaskIdsForTransition(int transitionId)
        {
            return CTorleLinager.GetSignalAttachedIntEventTaskIdsForTransition(transitionId);
        }

        public List<int> GetSignalAttachedIntEventTransitionIdsForProcess(string signalName, string signalDisplayName, int processId)
        {
            return CTorleLinager.GetSignalAttachedIntEventTransitionIdsForProcess(signalName, signalDisplayName, processId);
        }

        public List<int> GetSignalIntEventTaskIdsForProcess(string signalName, string signalDisplayName, int processId)
        {
            return CTorleLinager.GetSignalIntEventTaskIdsForProcess(signalName, signalDisplayName, processId);
        }

        public List<int> GetSignalStartEventTaskIdsForProcDef(string signalName, string signalDisplayName, int procDefId)
        {
            return CTorleLinager.GetSignalStartEventTaskIdsForProcDef(signalName, signalDisplayName, procDefId);
        }

        /// <summary>
        /// An idUser of -1 is the default when only the guid is given.
        /// </summary>
        public CUser GetUserInfoById(Guid? guidUser, long idUser = -1)
        {
            return CTorleLinager.GetUserInfoById(guidUser, idUser);
        }

        public bool isCaseOpen(Guid guid)
        {
            return CTorleLinager.isCaseOpen(guid);
        }

        public void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            CTorleLinager.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }
    }
}
