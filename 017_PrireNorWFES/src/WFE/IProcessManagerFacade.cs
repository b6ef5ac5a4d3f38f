using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Organization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.WFES.WFE
{
    /// <summary>
    /// Proxy for CProcessManager without any references with WFE Module and PALII
    /// </summary>
    public interface IProcessManagerFacade
    {
        #region getProcessInstance Methods

        /// <summary>
        /// Gets a Process instance data from a database using an specific process id.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="iProcId">Process unique id</param>
        /// <returns>Returns an IProcess object with Process data</returns>
        IProcess getProcessInstance(ICredential credential, int iProcId);

        /// <summary>
        /// Gets a Process instance data from a database using a Guid.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="guid">Process unique id</param>
        /// <returns>Returns a CProcess object with Process data</returns>
        CProcess getProcessInstance(CCredential credential, Guid guid);

        /// <summary>
        /// Gets a Process instance data from a database using a Guid.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="guid">Process unique id</param>
        /// <returns>Returns a CProcess object with Process data</returns>
        CProcess getProcessInstance(CCredential credential, Guid guid, bool bThrowException);

        /// <summary>
        /// Gets a Process instance data from a database using an specific process id.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="iProcId">Process unique id</param>
        /// <returns>Returns a CProcess object with Process data</returns>
        CProcess getProcessInstance(CCredential credential, int iProcId, bool bThrowException);

        /// <summary>
        /// Gets a Process instance data from a database using process id.
        /// </summary>
        /// <param name="iProcId">Process unique identifier</param>
        /// <returns>Returns a CProcess object with Process data</returns>
        /// <remarks>Exceptions are thrown in this method. CWorkflowProcessProvider is responsible of exceptions handling.</remarks>
        /// <exception cref="ApplicationException">If something going wrong while getting process data.</exception>
        CProcess getProcessInstanceWithoutAutorization(int iProcId, bool bThrowException);

        #endregion getProcessInstance Methods

        /// <summary>
        /// Returns the case id for the given case guid.
        /// </summary>
        int getIdCaseByGuid(Guid guid);

        /// <summary>
        /// Lists the cases with the given case number that have a plan.
        /// </summary>
        List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber);

        /// <summary>
        /// Get the parent process and plan by idCase
        /// </summary>
        List<CProcess> GetPlanOfCase(CCredential credential, string caseNumber, int idCase);

        /// <summary>
        /// Restricts the result to the case whose plan has the given guid.
        /// </summary>
        List<CProcess> GetCasesWithPlan(CCredential credential, string caseNumber, Guid idPlan);

        /// <summary>
        /// Builds process objects from the rows of the cases table passed in.
        /// </summary>
        List<CProcess> GetCases(CCredential credential, string caseNumber, DataTable cases);

        /// <summary>
        /// throwException chooses whether failure throws or not.
        /// </summary>
        CProcess GetCasePlanInstance(CCredential credential, int idCase, bool throwException);

        /// <summary>
        /// Returns the raw row data rather than a process object.
        /// </summary>
        DataTable getProcessInstance(int iProcId);

        DataTable getProcessInstance(Guid guid);

        /// <summary>
        /// Finds the processes with an intermediate event listening to the given signal.
        /// </summary>
        List<int> GetProcessIdsHavingSignalAsIntEvent(string signalName, string signalDisplayName);

        /// <summary>
        /// Returns the task ids of the signal's intermediate events within one process.
        /// </summary>
        List<int> GetSignalIntEventTaskIdsForProcess(string signalName, string signalDisplayName, int processId);

        /// <summary>
        /// Finds the processes where the signal is attached to a task as an intermediate event.
        /// </summary>
        List<int> GetProcessIdsHavingSignalAsAttachedIntEvent(string signalName, string signalDisplayName);

        /// <summary>
        /// Returns the transition ids of the signal's attached events within one process.
        /// </summary>
        List<int> GetSignalAttachedIntEventTransitionIdsForProcess(string signalName, string signalDisplayName, int processId);

        /// <summary>
        /// Maps an attached-event transition to its task id.
        /// </summary>
        int GetSignalAttachedIntEventTaskIdsForTransition(int transitionId);

        /// <summary>
        /// Finds the process definitions that start from the given signal.
        /// </summary>
        List<int> GetProcDefIdsHavingSignalAsStartEvent(string signalName, string signalDisplayName);

        /// <summary>
        /// Returns the start-event task ids for the signal within one process definition.
        /// </summary>
        List<int> GetSignalStartEventTaskIdsForProcDef(string signalName, string signalDisplayName, int procDefId);

        #region getChildrenProcess methods

        /// <summary>
        /// Gets all direct child process of a parent process using the parent process id.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="iProcId">Parent Process unique id</param>
        /// <returns>Returns a data set with children process data with columns (idWorkflow, Radnumber...)</returns>
        ArrayList getChildProcesses(CCredential credential, int iProcId);

        /// <summary>
        /// Retrieve all child cases for a case id
        /// </summary>
        ArrayList GetAllChildProcessesByIdCase(CCredential credential, int processId);

        /// <summary>
        /// Gets all direct child process of a parent process using the parent process radnumber
        /// Gets all direct child process of a parent process using the parent process id.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="iProcId">Parent Process unique id</param>
        /// <returns>Returns a data set with children process data with columns (idWorkflow, Radnumber...)</returns>
        ArrayList getAllChildProcesses(CCredential credential, int iProcId);

        /// <summary>
        /// Returns the count of the same set that getAllChildProcesses returns.
        /// </summary>
        int getAllChildProcessesCount(CCredential credential, int iProcId);

        /// <summary>
        /// Gets all direct child process of a parent process using the parent process guid.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="guid">Parent Process unique id</param>
        /// <returns>Returns a data set with children process data with columns (idWorkflow, Radnumber...)</returns>
        ArrayList getAllChildProcesses(CCredential credential, Guid guid);

        /// <summary>
        /// Gets identifiers of all direct child process of a parent process.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="iProcId">Parent process unique identifier</param>
        /// <param name="sWfClassName">Child process class name</param>
        /// <param name="iWfClassId">Child process class unique identifier</param>
        /// <returns>An Arraylist with child process indentifiers.</returns>
        ArrayList getChildProcessesId(CCredential credential, int iProcId, string sWfClassName, int iWfClassId);

        /// <summary>
        /// Gets identifiers of all sibling processes (processes with same class and same parent) of a process.
        /// </summary>
        /// <param name="iProcId">Process unique identifier</param>
        /// <param name="iParentProcId">Parent process unique identifier</param>
        /// <param name="iWfClassId">Process class unique identifier</param>
        /// <returns>An Arraylist with sibling process indentifiers.</returns>
        ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId);

        /// <summary>
        /// Gets identifiers of all sibling processes (processes with same class and same parent) of a process.
        /// </summary>
        /// <param name="iProcId">Process unique identifier</param>
        /// <param name="iParentProcId">Parent process unique identifier</param>
        /// <param name="iWfClassId">Process class unique identifier</param>
        /// <returns>An Arraylist with sibling process indentifiers.</returns>
        ArrayList getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId, bool bIncludeInactives);

        /// <summary>
        /// Gets identifiers of all open processes with an specific radnumber and class.
        /// </summary>
        /// <param name="sRadNumber">Process radnumber</param>
        /// <param name="iWfClassId">Process class unique identifier</param>
        /// <returns>An Arraylist with child process indentifiers.</returns>
        ArrayList getOpenProcessesId(string sRadNumber, int iWfClassId);

        #endregion getChildrenProcess methods

        #region getProcessId methods

        /// <summary>
        /// Gets a process id with an specific radnumber.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="sRadNumber">Process radnumber</param>
        /// <returns>Returns the process id</returns>
        int getProcessId(CCredential credential, string sRadNumber);

        /// <summary>
        /// Find the Id from the parent case
        /// </summary>
        int FindIdParentCase(int idCase);

        /// <summary>
        /// Gets the processes with an specific radnumber.
        /// </summary>
        /// <param name="credential">Prirenor user authentication credential.</param>
        /// <param name="sRadNumber">Process radnumber</param>
        /// <returns>Returns an ArrayList with process data</returns>
        ArrayList getProcesses(CCredential credential, string sRadNumber);

        #endregion getProcessId methods

        /// <summary>
        /// The case guid is passed in as a string.
        /// </summary>
        int getProcessIdFromGuid(CCredential credential, string sCaseGuid);

        /// <summary>
        /// The three overloads differ only in how the filters are passed.
        /// </summary>
        ArrayList getProcessInstanceList(CCredential credential, int iAppId, string sFilters);

        ArrayList getProcessInstanceList(CCredential credential, int iAppId, object[,] filters);

        ArrayList getProcessInstanceList(CCredential credential, int iAppId, Hashtable filters);

        /// <summary>
        /// Tells whether the case with the given guid is still open.
        /// </summary>
        bool isCaseOpen(Guid guid);

        /// <summary>
        /// Returns if the cases are open. Cases are uniquely identified by id.
        /// Only returns Cases that can be read by the user, using the entity Cases
        /// </summary>
        /// <param name="caseIds">A list containing ids of Cases</param>
        /// <returns>A dictionary mapping case ids to isOpen values.
        /// For all cases requested, the dictionary contains either a value it both keys and values,
        /// or contains no value when the key is not found in the set, including when the user can not read the case based on the entity case.
        /// Never contains null values nor null keys </returns>
        IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds);

        /// <summary>
        /// Adds the user to the users of the case and reports the outcome.
        /// </summary>
        bool addProcessUsers(int idCase, int idUser);

        /// <summary>
        /// Returns the default assignee for a workflow class within an organization.
        /// </summary>
        int getDefaultAssignationUserToProcess(int idWfClass, int idOrganization);

        /// <summary>
        /// Sets the default assignee for a workflow class within an organization.
        /// </summary>
        void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization);

        /// <summary>
        /// This method used to return to user information from a
        /// GUID or a idUser
        /// </summary>
        /// <param name="guidUser">
        /// Guid user to search
        /// </param>
        /// <returns>
        /// try to return user info
        /// </returns>
        CUser GetUserInfoById(Guid? guidUser, long idUser = -1);
    }
}
