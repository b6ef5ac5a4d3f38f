/*
 * Exposes the static process manager through an injectable object. Every method passes its
 * arguments, in the same order, to the CProcessManager member of the same name and returns that
 * result untouched. The class keeps no fields, so one shared instance can serve all callers, and
 * the calls need no particular order. Nothing is checked, defaulted, cached or translated here:
 * nulls, missing cases and exceptions behave exactly as CProcessManager makes them behave. The
 * only change on the way is the credential cast in the ICredential overload of getProcessInstance.
 */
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
    /// Singleton instance that forwards every call unchanged to the static CProcessManager, so
    /// callers can depend on IProcessManagerFacade instead of the static class.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CProcessManagerFacade : IProcessManagerFacade
    {
        /// <summary>
        /// Returns the bool from CProcessManager unchanged; a false result is not turned into an
        /// exception here.
        /// </summary>
        public bool addProcessUsers(int idCase, int idUser)
        {
            return CProcessManager.addProcessUsers(idCase, idUser);
        }

        /// <summary>
        /// Returns one open flag per requested case id.
        /// </summary>
        public IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds)
        {
            return CProcessManager.AreCasesOpen(caseIds);
        }

        /// <summary>
        /// Resolves the parent with a single forwarded call, so whatever CProcessManager returns
        /// for a case without a parent comes back as is.
        /// </summary>
        public int FindIdParentCase(int idCase)
        {
            return CProcessManager.FindIdParentCase(idCase);
        }

        /// <summary>
        /// The int and Guid overloads both return an untyped ArrayList, so callers must cast its
        /// items to whatever type CProcessManager puts in it.
        /// </summary>
        public ArrayList getAllChildProcesses(CCredential credential, int iProcId)
        {
            return CProcessManager.getAllChildProcesses(credential, iProcId);
        }

        public ArrayList getAllChildProcesses(CCredential credential, Guid guid)
        {
            return CProcessManager.getAllChildProcesses(credential, guid);
        }

        /// <summary>
        /// Calls a different static method from getAllChildProcesses(credential, int). Both take an
        /// int id, so the method name, not the argument type, decides which query runs.
        /// </summary>
        public ArrayList GetAllChildProcessesByIdCase(CCredential credential, int processId)
        {
            return CProcessManager.GetAllChildProcessesByIdCase(credential, processId);
        }

        /// <summary>
        /// Gets its count from its own static call rather than from the list overload, so reading
        /// the count does not load the list here.
        /// </summary>
        public int getAllChildProcessesCount(CCredential credential, int iProcId)
        {
            return CProcessManager.getAllChildProcessesCount(credential, iProcId);
        }

        /// <summary>
        /// throwException is forwarded as is; what happens when the case is missing depends on
        /// CProcessManager.
        /// </summary>
        public CProcess GetCasePlanInstance(CCredential credential, int idCase, bool throwException)
        {
            return CProcessManager.GetCasePlanInstance(credential, idCase, throwException);
        }

        /// <summary>
        /// The DataTable is passed as the same reference, so any change CProcessManager makes to
        /// its rows is visible to the caller afterwards.
        /// </summary>
        public List<CProcess> GetCases(CCredential credential, string caseNumber, DataTable cases)
        {
            return CProcessManager.GetCases(credential, caseNumber, cases);
        }

        /// <summary>
        /// The two GetCasesWithPlan overloads differ only by the plan Guid; this shorter one passes
        /// no plan and leaves any default to CProcessManager.
        /// </summary>
        public List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber)
        {
            return CProcessManager.GetCasesWithPlan(credential, caseNumber);
        }

        public List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber, Guid idPlan)
        {
            return CProcessManager.GetCasesWithPlan(credential, caseNumber, idPlan);
        }

        public ArrayList getChildProcesses(CCredential credential, int iProcId)
        {
            return CProcessManager.getChildProcesses(credential, iProcId);
        }

        /// <summary>
        /// Both the class name and the class id are forwarded; CProcessManager decides which of
        /// them filters the result.
        /// </summary>
        public ArrayList getChildProcessesId(CCredential credential, int iProcId, string sWfClassName, int iWfClassId)
        {
            return CProcessManager.getChildProcessesId(credential, iProcId, sWfClassName, iWfClassId);
        }

        /// <summary>
        /// Reads the default assignee for a workflow class and organization. The setter below takes
        /// idUser between those two ids, so the int arguments of the pair sit in different
        /// positions and a swap would compile silently.
        /// </summary>
        public int getDefaultAssignationUserToProcess(int idWfClass, int idOrganization)
        {
            return CProcessManager.getDefaultAssignationUserToProcess(idWfClass, idOrganization);
        }

        public int getIdCaseByGuid(Guid guid)
        {
            return CProcessManager.getIdCaseByGuid(guid);
        }

        /// <summary>
        /// Takes no credential, unlike getProcesses and getProcessId, which look up by the same
        /// kind of number but pass the caller's credential.
        /// </summary>
        public ArrayList getOpenProcessesId(string sRadNumber, int iWfClassId)
        {
            return CProcessManager.getOpenProcessesId(sRadNumber, iWfClassId);
        }

        public List<CProcess> GetPlanOfCase(CCredential credential, string caseNumber, int idCase)
        {
            return CProcessManager.GetPlanOfCase(credential, caseNumber, idCase);
        }

        public List<int> GetProcDefIdsHavingSignalAsStartEvent(string signalName, string signalDisplayName)
        {
            return CProcessManager.GetProcDefIdsHavingSignalAsStartEvent(signalName, signalDisplayName);
        }

        public ArrayList getProcesses(CCredential credential, string sRadNumber)
        {
            return CProcessManager.getProcesses(credential, sRadNumber);
        }

        public int getProcessId(CCredential credential, string sRadNumber)
        {
            return CProcessManager.getProcessId(credential, sRadNumber);
        }

        /// <summary>
        /// The case guid arrives as a string and is passed on unparsed, so a malformed value is
        /// dealt with by CProcessManager, not here.
        /// </summary>
        public int getProcessIdFromGuid(CCredential credential, string sCaseGuid)
        {
            return CProcessManager.getProcessIdFromGuid(credential, sCaseGuid);
        }

        public List<int> GetProcessIdsHavingSignalAsAttachedIntEvent(string signalName, string signalDisplayName)
        {
            return CProcessManager.GetProcessIdsHavingSignalAsAttachedIntEvent(signalName, signalDisplayName);
        }

        public List<int> GetProcessIdsHavingSignalAsIntEvent(string signalName, string signalDisplayName)
        {
            return CProcessManager.GetProcessIdsHavingSignalAsIntEvent(signalName, signalDisplayName);
        }

        /// <summary>
        /// The "as" cast yields null for any ICredential that is not a CCredential, and that null
        /// is passed on rather than rejected here.
        /// </summary>
        public IProcess getProcessInstance(ICredential credential, int iProcId)
        {
            return CProcessManager.getProcessInstance(credential as CCredential, iProcId);
        }

        /// <summary>
        /// The CCredential overloads return CProcess and the ICredential overload returns IProcess.
        /// An ICredential variable with an int id always binds to the overload that uses the as
        /// cast.
        /// </summary>
        public CProcess getProcessInstance(CCredential credential, Guid guid)
        {
            return CProcessManager.getProcessInstance(credential, guid);
        }

        public CProcess getProcessInstance(CCredential credential, Guid guid, bool bThrowException)
        {
            return CProcessManager.getProcessInstance(credential, guid, bThrowException);
        }

        public CProcess getProcessInstance(CCredential credential, int iProcId, bool bThrowException)
        {
            return CProcessManager.getProcessInstance(credential, iProcId, bThrowException);
        }

        /// <summary>
        /// These two overloads take no credential and return the DataTable from CProcessManager
        /// instead of a CProcess object.
        /// </summary>
        public DataTable getProcessInstance(int iProcId)
        {
            return CProcessManager.getProcessInstance(iProcId);
        }

        public DataTable getProcessInstance(Guid guid)
        {
            return CProcessManager.getProcessInstance(guid);
        }

        /// <summary>
        /// The three overloads carry the same filters as a string, a two-dimensional object array
        /// or a Hashtable. Each goes to the matching static overload, and nothing converts one form
        /// into another here.
        /// </summary>
        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters)
        {
            return CProcessManager.getProcessInstanceList(credential, iAppId, sFilters);
        }

        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters)
        {
            return CProcessManager.getProcessInstanceList(credential, iAppId, filters);
        }

        public ArrayList getProcessInstanceList(CCredential credential, int iAppId, Hashtable filters)
        {
            return CProcessManager.getProcessInstanceList(credential, iAppId, filters);
        }

        /// <summary>
        /// Loads the case without passing a credential, unlike the other getProcessInstance
        /// overloads.
        /// </summary>
        public CProcess getProcessInstanceWithoutAutorization(int iProcId, bool bThrowException)
        {
            return CProcessManager.getProcessInstanceWithoutAutorization(iProcId, bThrowException);
        }

        /// <summary>
        /// This form does not choose a value for bIncludeInactives; it calls the static
        /// three-argument method, so any default is set in CProcessManager.
        /// </summary>
        public ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId)
        {
            return CProcessManager.getSiblingProcessesId(iProcId, iParentProcId, iWfClassId);
        }

        public ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId, bool bIncludeInactives)
        {
            return CProcessManager.getSiblingProcessesId(iProcId, iParentProcId, iWfClassId, bIncludeInactives);
        }

        /// <summary>
        /// Returns one int rather than a list like the neighbouring signal lookups, exactly as
        /// CProcessManager returns it.
        /// </summary>
        public int GetSignalAttachedIntEventTaskIdsForTransition(int transitionId)
        {
            return CProcessManager.GetSignalAttachedIntEventTaskIdsForTransition(transitionId);
        }

        public List<int> GetSignalAttachedIntEventTransitionIdsForProcess(string signalName, string signalDisplayName, int processId)
        {
            return CProcessManager.GetSignalAttachedIntEventTransitionIdsForProcess(signalName, signalDisplayName, processId);
        }

        public List<int> GetSignalIntEventTaskIdsForProcess(string signalName, string signalDisplayName, int processId)
        {
            return CProcessManager.GetSignalIntEventTaskIdsForProcess(signalName, signalDisplayName, processId);
        }

        public List<int> GetSignalStartEventTaskIdsForProcDef(string signalName, string signalDisplayName, int procDefId)
        {
            return CProcessManager.GetSignalStartEventTaskIdsForProcDef(signalName, signalDisplayName, procDefId);
        }

        /// <summary>
        /// An idUser of -1 is the default when only the guid is given.
        /// </summary>
        public CUser GetUserInfoById(Guid? guidUser, long idUser = -1)
        {
            return CProcessManager.GetUserInfoById(guidUser, idUser);
        }

        public bool isCaseOpen(Guid guid)
        {
            return CProcessManager.isCaseOpen(guid);
        }

        /// <summary>
        /// Returns nothing, so a failure can reach the caller only as an exception thrown by
        /// CProcessManager.
        /// </summary>
        public void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            CProcessManager.setDefaultAssignationUserToProcess(idWfClass, idUser, idOrganization);
        }
    }
}
