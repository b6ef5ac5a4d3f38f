using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;


using Prirenor.DA.Defs;

namespace PrireNor.Defs
{
    /// <summary>
    /// Interface to define all WFE business layer functions
    /// </summary>
    public interface IBLWFES : System.IDisposable
    {
		
        /// <summary>
        /// Returns a plain count for one process, so callers can size a list without loading the
        /// rows that GetTotalCases returns.
        /// </summary>
        int GetTotalCasesCount(string idProcess);

        /// <summary>
        /// The top argument caps how many rows come back, and wfClassIds narrows the result to
        /// those workflow classes. Both filters apply together.
        /// </summary>
        DataTable GetTotalCases(string idProcess, ArrayList wfClassIds, int top);

        /// <summary>
        /// Takes the numeric case id and returns the case's display number as a string. The two are
        /// different values and must not be swapped.
        /// </summary>
        string GetRadNumber(int idCase);

        /// <summary>
        /// Abort adhoc processes instances
        /// </summary>
        /// <param name="credential">Credential Object</param>
        /// <param name="idAdhocProcess">Process ID Reference</param>
        List<Tuple<string,bool>> AbortAdhocProcessInstances(ICredential credential, System.Guid idAdhocProcess);

        /// <summary>
        /// Gets the task id and its assign supervisor identification in xml format
        /// </summary>
        /// <param name="sWorkItemsIDs">the task identifications separated by ("," | ";").</param>
        /// <param name="cred">a generic object that contains the logged in user information.</param>
        /// <returns> the list of tasks with its assign supervisor identification in xml format</returns>
        string GetWorkItemsInfo(string sWorkItemsIDs, System.Object cred);

        /// <summary>
        /// Reassign a workitem to a different user
        /// </summary>
        /// <param name="credential">The Credential object with which to make the reassignation</param>
        /// <param name="iProcId">the Id of the case to which the task belongs</param>
        /// <param name="idWorkitem">the Id of the task to be reassigned</param>
        /// <param name="iNewUserId">the Id of the user to wich the task will be assigned</param>
        /// <param name="bReplace">true replaces the user in the task, false adds the user</param>
        /// <param name="validateRequesterUser">true if user validation for re-assign permissions should be done with the requester, false otherwise</param>
        Defs.WFES.CWorkItemVO assignWorkItemById(System.Object credential, int iProcId, long idWorkitem, int iNewUserId, bool bReplace, bool validateRequesterUser = false, bool logAssignation = true);

        /// <summary>
        /// Abort an existing process instance.
        /// </summary>
        /// <param name="credential">User Account Credential</param>
        /// <param name="iProcId">Process Instance ID</param>
        /// <param name="sReasonText">Source Text</param>
        void AbortProcessInstance(System.Object credential, int iProcId, String sReasonText);

        /// <summary>
        /// This method implements the Set Event orchestration service by setting an Event to the current process instance.
        /// <para>This method receive the current event Name to set.</para>
        /// </summary>
        /// <param name="credential">User Account Credential</param>
        /// <param name="iProcId">Process Instance ID</param>
        /// <param name="sEventName">Event Name</param>
        void setEventFromRule(System.Object credential, int iProcId, String sEventName);


        /// <summary>
        /// This method implements the Set Event orchestration service by setting an Event to the current process instance.
        /// <para>This method receive the current event ID to set.</para>
        /// </summary>
        /// <param name="credential">User Account Credential</param>
        /// <param name="iProcId">Process Instance ID</param>
        /// <param name="iEventTaskId">Event Task ID</param>
        void setEventFromRule(System.Object credential, int iProcId, int iEventTaskId);

        /// <summary>
        /// This method get the state of an existing process instance.
        /// </summary>
        /// <param name="credential">User Account Credential</param>
        /// <param name="iProcId">Process Instance ID</param>
        EProcessState getProcessInstanceState(System.Object credential, int iProcId);

        /// <summary>
        /// Releases a workitem assigned to a user and returns it to the assigned people queue.
        /// </summary>
        /// <param name="idWorkItem">Workitem Id</param>
        /// <param name="idCase">Case Id</param>
        void ReleaseActivity(System.Object credential, long idWorkItem, int idCase);

        /// <summary>
        /// Starts the workflow engine
        /// </summary>
        void startWFE();

        /// <summary>
        /// Verifies the flag to delete temporary files
        /// </summary>
        void VerifyDeleteTemoraryFilesFlag();
		
        #region Asynchronous Execution
        /// <summary>
        /// Gets all pending asynchronous executions
        /// </summary>
		System.Data.DataTable getPendingAsynchExecutions();

        /// <summary>
        /// Gets all disabled asynchronous executions with retry count exceed or not configured attempts number
        /// </summary>
        System.Data.DataTable getDisabledAsynchExecutions();

        /// <summary>
        /// Gets all disabled asynchronous executions
        /// </summary>
        System.Data.DataTable getDisabledAsynchExecutionsAll();

        /// <summary>
        /// Gets all disabled asynchronous executions by task
        /// </summary>
        System.Data.DataTable getDisabledAsynchExecutionsByTask();

        /// <summary>
        /// Gets all the execution logs for a case and workitem
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="idWorkitem">The id workitem</param>
        System.Data.DataTable getAsynchExecutionLog(int idCase, long idWorkitem);

        /// <summary>
        /// Retrieve asynchrony log information for an execution
        /// </summary>
        /// <param name="idAsynchWorkitem">Asynchrony Id Number</param>
        System.Data.DataTable getAsynchExecutionLog(long idAsynchWorkitem);

        /// <summary>
        /// Gets current asynchronous execution information or null of not exists
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="idAsynchWorkitem">The id workitem</param>
        CAsynchExecutionDTO getCurrentAsynchExecution(int idCase, long idAsynchWorkitem);

        /// <summary>
        /// Gets current asynchronous execution information offline or null if not exists
        /// </summary>
        /// <param name="idAsynchWorkitem">The IdWorkItem associated to the asynchrony execution</param>
        CAsynchExecutionDTO getCurrentAsynchExecutionOffline(long idAsynchWorkitem);

        /// <summary>
        /// Gets the asynchronous configuration for one case and workitem
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="idWorkitem">The id workitem</param>
        CAsynchExecutionDTO getAsynchExecution(int idCase, long idWorkitem);

        /// <summary>
        /// Enables the asynchronous execution by identifier
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="idWorkitem">The id asynchronous workitem</param>
        void enableAsynchExecution(int idCase, long idWorkitem);

        /// <summary>
        /// Enables the asynchronous execution
        /// </summary>
        /// <param name="idAsynchWorkitem">Workitem Id number</param>
        void enableAsynchExecution(long idAsynchWorkitem);

        /// <summary>
        /// Process an asynchronous execution by id case, id Workitem and user SAMaccount
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <param name="idWorkitem">The id Workitem</param>
        /// <param name="sSAMAccount">The login sAMAccountName Name to execute the process</param>
        void processAsynchExecution(int idCase, long idWorkitem, string sSAMAccount);

        /// <summary>
        /// Process an asynchronous execution by the idCase, idAsynchWorkitem and sSAMAccountName
        /// </summary>
        /// <param name="idCase">Case Id Number</param>
        /// <param name="idAsynchWorkitem">Asynchrony Workitem Id number</param>
        /// <param name="sSAMAccount">User account to use in asynchrony process</param>
        void processAsynchExecutionById(int idCase, long idAsynchWorkitem, string sSAMAccount);

        /// <summary>
        /// Remove asynchrony attempts log for one case
        /// </summary>
        /// <param name="idCase">The case id</param>
        void deleteAsynchExecutions(int idCase);
        #endregion

        #region Subprocess
        /// <summary>
        /// Devuelve la clase de workflow (process classification) a partir del id del caso de su subproceso
        /// </summary>
        int getProcessWfClassFromSubProcessCaseId(int idCase);

        /// <summary>
        /// Habilita todas las ejecuciones asíncronas fallidas para una tarea específica de todos los casos de un tipo de proceso específico.
        /// </summary>
        /// <param name="idWFClass">WFClass Id</param>
        /// <param name="idTask">Task Id</param>
        void enableAsynchExecutions(int idWFClass, int idTask);
        #endregion
        #region Current User Cases
        /// <summary>
        /// Gives the expiration used for the current user's case cache. The unit is not stated
        /// here, so check the implementation before mixing it with other time values.
        /// </summary>
        int GetCasesCacheExpiration();
        #endregion
    }
}
