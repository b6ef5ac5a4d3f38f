#region Using Directives

using System;
using System.Linq;
using System.Data;
using System.Text;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Defs;
using PrireNor.Defs.WFES;

using PrireNor.WFES.ExceptionManagement;

using PrireNor.WFES.ExceptionManagement.DA;

using PrireNor.Commons.LinQExtensions;
using LanguageExt;

#endregion

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Provides access to the database relative to process and workflows instances.
    /// </summary>
    public class CProcessManagerDA
    {
        #region Variables

        /// <summary>
        /// The data access instance
        /// </summary>
        private IDataAccess dataAccess;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CProcessManagerDA"/> class.
        /// </summary>
        public CProcessManagerDA()
        {
            dataAccess = DataAccess.Instance();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inserts a new process and returns an instance of that process.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idCaseAccess">The id case access.</param>
        /// <param name="dtCreationDate">The creation date.</param>
        /// <param name="dDuration">Limit duration, in days, which the process should be in the machine.</param>
        /// <param name="dtSolutionDate">Solution date: date in which the machine should end.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iProcessDefinitionId">Id of the process the new instance of.</param>
        /// <param name="iCreatorUserId">Id of the user who created the process' case.</param>
        /// <param name="iProcessManagerId">Id of the process manager the new process will be executed in.</param>
        /// <param name="processState">State of the process.</param>
        /// <param name="iParentProcessId">Id of the realted parent process.</param>
        /// <param name="ancestorPath">The ancestor path.</param>
        /// <param name="iParentTaskId">Id of the related parent task .</param>
        /// <param name="idParentWorkItem">Id of the related parent workitem.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="dtExtendedSolutionDate">
        /// Extended solution date: date in which the machine should end (date given when extending durations)
        /// </param>
        /// <returns>
        /// Inserted row's data table.
        /// </returns>
        /// <exception cref="BAGeneralException">Thrown when the data could not be inserted.</exception>
        internal DataTable createProcess
        (
            int idCase,
            int? idCaseAccess,
            DateTime dtCreationDate,
            double dDuration,
            DateTime dtSolutionDate,
            EPriority priority,
            ESeverity severity,
            int iProcessDefinitionId,
            int iCreatorUserId,
            int iProcessManagerId,
            EProcessState processState,
            int iParentProcessId,
            string ancestorPath,
            int iParentTaskId,
            long idParentWorkItem,
            ESubProcessType subProcessType,
            DateTime dtExtendedSolutionDate,
            int idOrganization)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" INSERT INTO WFCASE ")
                .Append(
                    "(idCase, casCreationDate, casSolutionDate, priority, severity, idWorkflow, idCreatorUser, " +
                    "idCaseManager, idCaseState, idParentCase, idParentTask, idSubProcType, " +
                    "idParentWorkItem, idCaseAccess, hasCaseNumber, ancestorPath");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", casExtEstimatedSolutionDate");
            }

            sb.Append(", idOrg) VALUES (@idCase, @casCreationDate, @casSolutionDate, @priority, @severity, @idWorkflow, @idCreatorUser, " +
                        "@idCaseManager, @idCaseState, @idParentCase, @idParentTask, @idSubProcType, @idParentWorkItem, @idCaseAccess," +
                        " @hasCaseNumber, @ancestorPath");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", @casExtEstimatedSolutionDate");
            }

            sb.Append(", @idOrg)");

			executeStatement(
				sb.ToString(),
				_oDataProvider =>
				{
					_oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
					_oDataProvider.AddParameter("@casCreationDate", EDataType.DateTime, 8, dtCreationDate);
					_oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 8, dtSolutionDate);
					_oDataProvider.AddParameter("@priority", EDataType.SmallInt, 1, (int)priority);
					_oDataProvider.AddParameter("@severity", EDataType.SmallInt, 1, (int)severity);

					_oDataProvider.AddParameter("@idWorkflow", EDataType.Int, 4, iProcessDefinitionId);
					_oDataProvider.AddParameter("@idCreatorUser", EDataType.Int, 4, iCreatorUserId);
					_oDataProvider.AddParameter("@idCaseManager", EDataType.Int, 4, iProcessManagerId);
					_oDataProvider.AddParameter("@idCaseState", EDataType.Int, 4, (int)processState);
					_oDataProvider.AddParameter("@idParentCase", EDataType.Int, 4, (iParentProcessId == 0), iParentProcessId);
					_oDataProvider.AddParameter("@idParentTask", EDataType.Int, 4, (iParentTaskId == 0), iParentTaskId);
					_oDataProvider.AddParameter("@idSubProcType", EDataType.Int, 4, subProcessType);
					_oDataProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, (idParentWorkItem == 0), idParentWorkItem);
					_oDataProvider.AddParameter("@idCaseAccess", EDataType.Int, 4, idCaseAccess ==null, idCaseAccess);
					_oDataProvider.AddParameter("@hasCaseNumber", EDataType.Boolean, 0, false);
					_oDataProvider.AddParameter("@ancestorPath", EDataType.Text, 50, string.IsNullOrEmpty(ancestorPath), ancestorPath);

					if (CWorkflowManager.WfManager.ExtendedDurationSupported)
					{
						_oDataProvider.AddParameter("@casExtEstimatedSolutionDate", EDataType.DateTime, 8, (dtExtendedSolutionDate == DateTime.MinValue), dtExtendedSolutionDate);
					}

					_oDataProvider.AddParameter("@idOrg", EDataType.Int, 4, (idOrganization == 0), idOrganization);
				});

            return getFromDBAsDataTable("Select * from WFCASE where idcase = ?", "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("idcase", EDataType.Int, 4, idCase);
            });
        }


        /// <summary>
        /// Inserts a new adhoc process and returns an instance of that process.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idCaseAccess">The id case access.</param>
        /// <param name="dtCreationDate">The creation date.</param>
        /// <param name="dDuration">Limit duration, in days, which the process should be in the machine.</param>
        /// <param name="dtSolutionDate">Solution date: date in which the machine should end.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iProcessDefinitionId">Id of the process the new instance of.</param>
        /// <param name="iCreatorUserId">Id of the user who created the process' case.</param>
        /// <param name="iProcessManagerId">Id of the process manager the new process will be executed in.</param>
        /// <param name="processState">State of the process.</param>
        /// <param name="iParentProcessId">Id of the realted parent process.</param>
        /// <param name="iParentTaskId">Id of the related parent task .</param>
        /// <param name="idParentWorkItem">Id of the related parent workitem.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="dtExtendedSolutionDate">
        /// Extended solution date: date in which the machine should end (date given when extending durations)
        /// </param>
        /// <returns>
        /// Inserted row's data table.
        /// </returns>
        /// <exception cref="BAGeneralException">Thrown when the data could not be inserted.</exception>
        public DataTable CreateAdhocProcess
        (
            int idCase,
            int? idCaseAccess,
            DateTime dtCreationDate,
            double dDuration,
            DateTime dtSolutionDate,
            EPriority priority,
            ESeverity severity,
            int iProcessDefinitionId,
            int iCreatorUserId,
            int iProcessManagerId,
            EProcessState processState,
            int iParentProcessId,
            int iParentTaskId,
            long idParentWorkItem,
            ESubProcessType subProcessType,
            DateTime dtExtendedSolutionDate,
            int idOrganization,
            Guid idAdhocProcess)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" INSERT INTO WFCASE ")
                .Append(
                    "(idCase, guidAdhocProcess, casCreationDate, casSolutionDate, priority, severity, idCreatorUser, " +
                    "idCaseManager, idCaseState, idParentCase, idParentTask, idSubProcType, " +
                    "idParentWorkItem, idCaseAccess, hasCaseNumber");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", casExtEstimatedSolutionDate");
            }

            sb.Append(", idOrg) VALUES (@idCase, @guidAdhocProcess, @casCreationDate, @casSolutionDate, @priority, @severity, @idCreatorUser, " +
                        "@idCaseManager, @idCaseState, @idParentCase, @idParentTask, @idSubProcType, @idParentWorkItem, @idCaseAccess," +
                        " @hasCaseNumber");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", @casExtEstimatedSolutionDate");
            }

            sb.Append(", @idOrg)");

			executeStatement(
				sb.ToString(),
				_oDataProvider =>
				{
					_oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
					_oDataProvider.AddParameter("@casCreationDate", EDataType.DateTime, 8, dtCreationDate);
					_oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 8, dtSolutionDate);
					_oDataProvider.AddParameter("@priority", EDataType.SmallInt, 1, (int)priority);
					_oDataProvider.AddParameter("@severity", EDataType.SmallInt, 1, (int)severity);
					_oDataProvider.AddParameter("@idCreatorUser", EDataType.Int, 4, iCreatorUserId);
					_oDataProvider.AddParameter("@idCaseManager", EDataType.Int, 4, iProcessManagerId);
					_oDataProvider.AddParameter("@idCaseState", EDataType.Int, 4, (int)processState);
					_oDataProvider.AddParameter("@idParentCase", EDataType.Int, 4, (iParentProcessId == 0), iParentProcessId);
					_oDataProvider.AddParameter("@idParentTask", EDataType.Int, 4, (iParentTaskId == 0), iParentTaskId);
					_oDataProvider.AddParameter("@idSubProcType", EDataType.Int, 4, subProcessType);
					_oDataProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, (idParentWorkItem == 0), idParentWorkItem);
					_oDataProvider.AddParameter("@idCaseAccess", EDataType.Int, 4, idCaseAccess ==null, idCaseAccess);
					_oDataProvider.AddParameter("@hasCaseNumber", EDataType.Boolean, 0, false);
					_oDataProvider.AddParameter("@guidAdhocProcess", EDataType.Guid, 0, idAdhocProcess);

					if (CWorkflowManager.WfManager.ExtendedDurationSupported)
					{
						_oDataProvider.AddParameter("@casExtEstimatedSolutionDate", EDataType.DateTime, 8, (dtExtendedSolutionDate == DateTime.MinValue), dtExtendedSolutionDate);
					}

					_oDataProvider.AddParameter("@idOrg", EDataType.Int, 4, (idOrganization == 0), idOrganization);
				});

            return getFromDBAsDataTable("Select * from WFCASE where idcase = ?", "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("idcase", EDataType.Int, 4, idCase);
            });
        }


        /// <summary>
        /// Inserts a new plan case and returns an instance of that process.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idCaseAccess">The id case access.</param>
        /// <param name="dtCreationDate">The creation date.</param>
        /// <param name="dDuration">Limit duration, in days, which the process should be in the machine.</param>
        /// <param name="dtSolutionDate">Solution date: date in which the machine should end.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="severity">The severity.</param>
        /// <param name="iProcessDefinitionId">Id of the process the new instance of.</param>
        /// <param name="iCreatorUserId">Id of the user who created the process' case.</param>
        /// <param name="iProcessManagerId">Id of the process manager the new process will be executed in.</param>
        /// <param name="processState">State of the process.</param>
        /// <param name="iParentProcessId">Id of the realted parent process.</param>
        /// <param name="iParentTaskId">Id of the related parent task .</param>
        /// <param name="idParentWorkItem">Id of the related parent workitem.</param>
        /// <param name="subProcessType">Type of the sub process.</param>
        /// <param name="dtExtendedSolutionDate">
        /// Extended solution date: date in which the machine should end (date given when extending durations)
        /// </param>
        /// <returns>
        /// Inserted row's data table.
        /// </returns>
        /// <exception cref="BAGeneralException">Thrown when the data could not be inserted.</exception>
        public DataTable CreatePlanCase
        (
            int idCase,
            int? idCaseAccess,
            DateTime dtCreationDate,
            double dDuration,
            DateTime dtSolutionDate,
            EPriority priority,
            ESeverity severity,
            int iProcessDefinitionId,
            int iCreatorUserId,
            int iProcessManagerId,
            EProcessState processState,
            int iParentProcessId,
            int iParentTaskId,
            long idParentWorkItem,
            ESubProcessType subProcessType,
            DateTime dtExtendedSolutionDate,
            int idOrganization,
            Guid idPlan)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(" INSERT INTO WFCASE ")
                .Append(
                    "(idCase, guidPlan, casCreationDate, casSolutionDate, priority, severity, idCreatorUser, " +
                    "idCaseManager, idCaseState, idParentCase, idParentTask, idSubProcType, " +
                    "idParentWorkItem, idCaseAccess, hasCaseNumber");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", casExtEstimatedSolutionDate");
            }

            sb.Append(", idOrg) VALUES (@idCase, @guidPlan, @casCreationDate, @casSolutionDate, @priority, @severity, @idCreatorUser, " +
                        "@idCaseManager, @idCaseState, @idParentCase, @idParentTask, @idSubProcType, @idParentWorkItem, @idCaseAccess," +
                        " @hasCaseNumber");

            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
            {
                sb.Append(", @casExtEstimatedSolutionDate");
            }

            sb.Append(", @idOrg)");

			executeStatement(
				sb.ToString(),
				_oDataProvider =>
				{
					_oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
					_oDataProvider.AddParameter("@casCreationDate", EDataType.DateTime, 8, dtCreationDate);
					_oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 8, dtSolutionDate);
					_oDataProvider.AddParameter("@priority", EDataType.SmallInt, 1, (int)priority);
					_oDataProvider.AddParameter("@severity", EDataType.SmallInt, 1, (int)severity);
					_oDataProvider.AddParameter("@idCreatorUser", EDataType.Int, 4, iCreatorUserId);
					_oDataProvider.AddParameter("@idCaseManager", EDataType.Int, 4, iProcessManagerId);
					_oDataProvider.AddParameter("@idCaseState", EDataType.Int, 4, (int)processState);
					_oDataProvider.AddParameter("@idParentCase", EDataType.Int, 4, (iParentProcessId == 0), iParentProcessId);
					_oDataProvider.AddParameter("@idParentTask", EDataType.Int, 4, (iParentTaskId == 0), iParentTaskId);
					_oDataProvider.AddParameter("@idSubProcType", EDataType.Int, 4, subProcessType);
					_oDataProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, (idParentWorkItem == 0), idParentWorkItem);
					_oDataProvider.AddParameter("@idCaseAccess", EDataType.Int, 4, idCaseAccess ==null, idCaseAccess);
					_oDataProvider.AddParameter("@hasCaseNumber", EDataType.Boolean, 0, false);
					_oDataProvider.AddParameter("@guidPlan", EDataType.Guid, 0, idPlan);

					if (CWorkflowManager.WfManager.ExtendedDurationSupported)
					{
						_oDataProvider.AddParameter("@casExtEstimatedSolutionDate", EDataType.DateTime, 8, (dtExtendedSolutionDate == DateTime.MinValue), dtExtendedSolutionDate);
					}

					_oDataProvider.AddParameter("@idOrg", EDataType.Int, 4, (idOrganization == 0), idOrganization);
				});

            return getFromDBAsDataTable("Select * from WFCASE where idcase = ?", "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("idcase", EDataType.Int, 4, idCase);
            });
        }

        /// <summary>
        /// Marks a process as closed.
        /// </summary>
        /// <param name="iProcDefId">Id of the process definition of which the case is instance of.</param>
        /// <param name="iProcId">Process id.</param>
        public void markProcessAsClosed(int iProcDefId, int iProcId,string sReasonText)
        {
            StringBuilder sb = new StringBuilder("UPDATE WFCASE SET CaseClosed=1, casEstimatedSolutionDate=casSolutionDate, casSolutionDate=@casSolutionDate WHERE idCase = @idCase");
			executeStatement(
				sb.ToString(),
				_oDataProvider =>
				{
					_oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
					_oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 8, DateTime.Now);
				});
            InsertIntoWFCaseAbortReason(iProcId, sReasonText);

        }
        /// <summary>
        /// //Inserts a new data intro WFCaseAbortReason.
        /// </summary>
        /// <param name="iProcId">The process id.</param>
        /// <param name="sReasonText">The reason.</param>
        public void InsertIntoWFCaseAbortReason(int iProcId, string sReasonText)
        {
            if (sReasonText!= null && sReasonText != string.Empty)
            {
                StringBuilder sb = new StringBuilder(" INSERT INTO WFCASEABORTREASON (idCase, abortReason) VALUES (@idCase, @abortReason)");
                executeStatement(
                 sb.ToString(),
                 _oDataProvider =>
                 {
                     _oDataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
                     _oDataProvider.AddParameter("@abortReason", EDataType.Text, 1000, sReasonText);
                 });
            }
        }

        internal DataTable GetCasesOfPlans(string caseNumber)
        {
            string query = "SELECT WFCASE.* FROM VWBA_WFE_WFCASE WFCASE join WFPLAN on WFCASE.guidPlan = WFPLAN.guidPlan where radNumber = @caseNumber AND WFCASE.guidPlan IS NOT NULL AND WFPLAN.currentState != 3";
            return getFromDBAsDataTable(query, "PLANS", provider =>
            {
                provider.AddParameter("@caseNumber", caseNumber);
            });
        }

        internal DataTable GetCasesOfPlansBySpecificCase(string caseNumber, int idCase)
        {
            string query = "SELECT WFCASE.* FROM VWBA_WFE_WFCASE WFCASE join WFPLAN on WFCASE.guidPlan = WFPLAN.guidPlan join WORKITEM on WFPLAN.parentWorkItem = WORKITEM.guidWorkitem where radNumber = @caseNumber  AND WFCASE.guidPlan IS NOT NULL AND WFPLAN.currentState != 3 AND WORKITEM.idCase = @idCase";
            return getFromDBAsDataTable(query, "PLANS", provider =>
            {
                provider.AddParameter("@caseNumber", caseNumber);
                provider.AddParameter("@idCase", idCase);
            });
        }

        internal object GetIdCaseParentOfPlan(int idProc)
        {
            string query = "select wi.idCase from WFCASE as wc inner join WFPLAN as wp On wc.guidPlan = wp.guidPlan inner join WORKITEM as wi on wp.parentWorkItem = wi.guidWorkitem where wc.idCase = @idCase";
            return getFromDbAsScalar(query, provider =>
            {
                provider.AddParameter("@idCase", idProc);
            });
        }

        internal DataTable GetCasesOfPlan(string caseNumber, Guid idPlan)
        {
            string query = "SELECT WFCASE.* FROM VWBA_WFE_WFCASE WFCASE join WFPLAN on WFCASE.guidPlan = WFPLAN.guidPlan where radNumber = @caseNumber AND WFCASE.guidPlan IS NOT NULL AND WFPLAN.currentState != 3 AND WFPLAN.guidPlan = @idPlan";
            return getFromDBAsDataTable(query, "PLANS", provider =>
            {
                provider.AddParameter("@caseNumber", caseNumber);
                provider.AddParameter("@idPlan", EDataType.Guid, 0, idPlan);

            });
        }

        /// <summary>
        /// Gets a process from its id. If not found, it look for it in the closed processes.
        /// </summary>
        /// <param name="iProcId">The process id.</param>
        /// <returns>Data row from VWBA_WFE_WFCASE or WFCASECL, or null if not found.</returns>
        public DataTable getProcess(int iProcId)
        {
            DataTable dt = getFromDBAsDataTable(" SELECT WFCASE.*  FROM VWBA_WFE_WFCASE WFCASE  WHERE WFCASE.idCase = @idCase ", "PROCESS", dataProvider =>
            {
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
            });
            if (dt.Rows.Count > 0)
            {
                return dt;
            }

            // Otherwise, return closed process
            return getClosedProcess(iProcId);
        }

        /// <summary>
        /// Method getProcess
        /// </summary>
        /// <param name="guid">Parameter of type Guid</param>
        /// <returns>A value of type DataTable</returns>
        public DataTable getProcess(Guid guid)
        {
            DataTable dt;

            string query = " SELECT WFCASE.*  FROM VWBA_WFE_WFCASE WFCASE  WHERE WFCASE.caseguid = '" + guid + "'";
            dt = getFromDBAsDataTable(query, "PROCESS");

            if (dt.Rows.Count > 0)
            {
                return dt;
            }

            // Otherwise, return closed process
            return getClosedProcess(guid);
        }

        /// <summary>
        /// Gets the id case of the case with the given guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public int getIdCaseByGuid(Guid guid)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("select idCase from wfcase where Caseguid='{0}' union (select idCase from wfcaseCL where CaseGuid='{0}')", guid);


            object id = getFromDbAsScalar(sb.ToString());

            if (id == null || id == DBNull.Value)
                return 0;

            return Convert.ToInt32(id);
        }

        /// <summary>
        /// Retrieves the list of processes having a signal as an intermediate event in some activity.<br />
        /// The Data Table returned contains the id of only one process per row.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <returns>DataTable with the processes containing the signal.</returns>
        public DataTable GetProcessIdsHavingSignalAsIntEvent(string signalName, string signalDisplayName)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT WFCASE.idCase 
					FROM VWBA_WFE_WFCASE WFCASE 
					INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase 
					INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask 
					WHERE TASK.idTaskType = {0} 
					AND TASK.isThrow = 0 
					AND (TASK.tskName = @signalName OR TASK.tskDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETaskType.SignalIntEvent));
            return getFromDBAsDataTable(query, "WFCASE", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }

        /// <summary>
        /// Retrieves the list of activities belonging to a process having signal as an intermediate event.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <param name="processId">The process id.</param>
        /// <returns>DataTable with the tasks containing the signal.</returns>
        public DataTable GetSignalIntEventTaskIdsForProcess(string signalName, string signalDisplayName,
                                                                   int processId)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT TASK.idTask 
					FROM VWBA_WFE_WFCASE WFCASE 
					INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase 
					INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask 
					WHERE TASK.idTaskType = {0} 
					AND TASK.isThrow = 0 
					AND WFCASE.idCase = {1} 
					AND (TASK.tskName = @signalName OR TASK.tskDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETaskType.SignalIntEvent), processId);

            return getFromDBAsDataTable(query, "TASK", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }

        /// <summary>
        /// Retrieves the list of processes having a signal as an intermediate event attached to some activity.<br />
        /// The Data Table returned contains the id of only one process per row.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <returns>DataTable with the processes containing the signal.</returns>
        public DataTable GetProcessIdsHavingSignalAsAttachedIntEvent(string signalName, string signalDisplayName)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT WFCASE.idCase 
					FROM VWBA_WFE_WFCASE WFCASE 
					INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase 
					INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask 
					INNER JOIN VWBA_TRANSITION ON TASK.idTask = VWBA_TRANSITION.idTaskFrom 
					WHERE VWBA_TRANSITION.idTransitionType = {0} 
					AND (VWBA_TRANSITION.trName = @signalName OR VWBA_TRANSITION.trDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETransitionType.SignalEvent));
            return getFromDBAsDataTable(query, "WFCASE", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }

        /// <summary>
        /// Retrieves the list of transitions belonging to a process having signal as an attached event.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <param name="processId">The process id.</param>
        /// <returns>DataTable with the transitions containing the signal.</returns>
        public DataTable GetSignalAttachedIntEventTransitionIdsForProcess(string signalName, string signalDisplayName,
                                                                                 int processId)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT VWBA_TRANSITION.idTransition 
					FROM VWBA_WFE_WFCASE WFCASE 
					INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase 
					INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask 
					INNER JOIN VWBA_TRANSITION ON TASK.idTask = VWBA_TRANSITION.idTaskFrom 
					WHERE VWBA_TRANSITION.idTransitionType = {0} 
					AND WFCASE.idCase = {1} 
					AND (VWBA_TRANSITION.trName = @signalName OR VWBA_TRANSITION.trDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETransitionType.SignalEvent), processId);

            return getFromDBAsDataTable(query, "TRANSITION", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }

        /// <summary>
        /// Retrieves the list of the tasks having attached the transition with the given id.
        /// </summary>
        /// <param name="transitionId">The id of the transition.</param>
        /// <returns>DataTable with the tasks containing the signal.</returns>
        /// <exception cref="BAGeneralException">Thrown when the data table could not be retrieved.</exception>
        public DataTable GetSignalAttachedIntEventTaskIdsForTransition(int transitionId)
        {
            string query = @"SELECT DISTINCT TASK.idTask FROM TASK " +
                           "INNER JOIN VWBA_TRANSITION ON TASK.idTask = VWBA_TRANSITION.idTaskFrom " +
                           "WHERE VWBA_TRANSITION.idTransition = @idTransition";

            return getFromDBAsDataTable(query, "TASK", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idTransition", EDataType.Int, 0, transitionId);
            });
        }

        /// <summary>
        /// Retrieves the list of processdefinitions having a signal as a start event.<br />
        /// The Data Table returned contains the id of only one processdefinition per row.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <returns>DataTable with the processes containing the signal.</returns>
        public DataTable GetProcDefIdsHavingSignalAsStartEvent(string signalName, string signalDisplayName)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT WORKFLOW.idWorkflow 
					FROM WORKFLOW 
					INNER JOIN VWBA_TASK ON WORKFLOW.idWorkflow = VWBA_TASK.idWorkflow 
					WHERE VWBA_TASK.idTaskType = {0}  AND WORKFLOW.wfActive = 1
					AND (VWBA_TASK.tskName = @signalName OR VWBA_TASK.tskDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETaskType.SignalStartEvent));
            return getFromDBAsDataTable(query, "WORKFLOW", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }

        /// <summary>
        /// Retrieves the list of tasks of a process having a signal as a start event.
        /// </summary>
        /// <param name="signalName">Name of the signal.</param>
        /// <param name="signalDisplayName">Display name of the signal.</param>
        /// <param name="procDefId">The id of the procdef.</param>
        /// <returns>DataTable with the tasks containing the signal.</returns>
        public DataTable GetSignalStartEventTaskIdsForProcDef(string signalName, string signalDisplayName,
                                                                     int procDefId)
        {
            string query =
                string.Format(
                    @" SELECT DISTINCT VWBA_TASK.idTask 
					FROM WORKFLOW 
					INNER JOIN VWBA_TASK ON WORKFLOW.idWorkflow = VWBA_TASK.idWorkflow 
					WHERE VWBA_TASK.idTaskType = {0} 
					AND WORKFLOW.idWorkflow = {1} 
					AND (VWBA_TASK.tskName = @signalName OR VWBA_TASK.tskDisplayName = @signalDisplayName)",
                    Convert.ToInt32(ETaskType.SignalStartEvent), procDefId);

            return getFromDBAsDataTable(query, "TASK", provider =>
            {
                provider.AddParameter("@signalName", signalName ?? string.Empty);
                provider.AddParameter("@signalDisplayName", signalDisplayName ?? string.Empty);
            });
        }


        /// <summary>
        /// Method getChildProcesses
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        public DataTable getChildProcesses(int iProcId)
        {
            return this.RunCustomQuery(dProvider =>
            {
                StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
                sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE " + dProvider.DatabaseProperties.SelectWithNoLock + " ");
                sbSQL.AppendFormat(" WHERE WFCASE.idParentCase = @idParentCase");
                dProvider.AddParameter("@idParentCase", EDataType.Int, 0, iProcId);
                return dProvider.RunQuery(sbSQL.ToString(), "PROCESS").Tables["PROCESS"];
            });
        }

        /// <summary>
        /// Method getChildProcesses for closed and non-closed childprocesses
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        public DataTable GetAllChildProcesses(int iProcId)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" WHERE WFCASE.idParentCase = @idParentCase");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.idParentCase = @idParentCase");

        
            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 0, iProcId);
            });
        }

        /// <summary>
        /// Gets all child processes (both closed and open) based on the provided guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public DataTable getAllChildProcesses(Guid guid)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" WHERE WFCASE.idParentCase in (select idCase from wfcase where caseguid='" + guid + "' )");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.idParentCase in (select idCase from wfcasecl where caseguid='" + guid + "' )");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS");
        }

        /// <summary>
        /// Method getChildProcesses for closed and non-closed childprocesses
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        public DataTable GetAllChildProcesses(int iProcId, int idUser)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" LEFT JOIN BACASEACCESSOPEN ON BACASEACCESSOPEN.idCaseAccess = WFCASE.idCaseAccess");
            sbSQL.Append(" WHERE WFCASE.idParentCase = @idParentCase");
            sbSQL.Append(" AND (WFCASE.idCaseAccess IS NULL OR BACASEACCESSOPEN.idUser = @idUser)");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASECL.idCaseAccess");
            sbSQL.Append(" WHERE WFCASECL.idParentCase = @idParentCase");
            sbSQL.Append(" AND (WFCASECL.idCaseAccess IS NULL OR BACASEACCESS.idUser = @idUser)");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 0, iProcId);
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
            });
        }

        /// <summary>
        /// Gets all child processes (both closed and open) based on the provided guid
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public DataTable getAllChildProcesses(Guid guid, int idUser)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" LEFT JOIN BACASEACCESSOPEN ON BACASEACCESSOPEN.idCaseAccess = WFCASE.idCaseAccess");
            sbSQL.Append(" WHERE WFCASE.idParentCase in (select idCase from wfcase where caseguid='" + guid + "' )");
            sbSQL.Append(" AND (WFCASE.idCaseAccess IS NULL OR BACASEACCESSOPEN.idUser = @idUser)");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASECL.idCaseAccess");
            sbSQL.Append(" WHERE WFCASECL.idParentCase  in (select idCase from wfcasecl where caseguid='" + guid +
                         "' )");
            sbSQL.Append(" AND (WFCASECL.idCaseAccess IS NULL OR BACASEACCESS.idUser = @idUser)");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
            });
        }

        /// <summary>
        /// Method getChildProcesses
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        public int getAllChildProcessesCount(int iProcId)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT SUM(SubProcCount) FROM (SELECT COUNT(WFCASE.idCase) SubProcCount ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" WHERE WFCASE.idParentCase = @idParentCase");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT COUNT(WFCASECL.idCase) SubProcCount ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.idParentCase = @idParentCase) A");

            return Convert.ToInt32(getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 0, iProcId);
            }));
        }

        /// <summary>
        /// Method getChildProcesses
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        public int getAllChildProcessesCount(int iProcId, int idUser)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT SUM(SubProcCount) FROM(SELECT COUNT(WFCASE.idCase) SubProcCount ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE");
            sbSQL.Append(" LEFT JOIN BACASEACCESSOPEN ON BACASEACCESSOPEN.idCaseAccess = WFCASE.idCaseAccess");
            sbSQL.Append(" WHERE WFCASE.idParentCase = @idParentCase");
            sbSQL.Append(" AND (WFCASE.idCaseAccess IS NULL OR BACASEACCESSOPEN.idUser = @idUser)");
            sbSQL.Append(" UNION ALL ");
            sbSQL.Append(" SELECT COUNT(WFCASECL.idCase) SubProcCount ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASECL.idCaseAccess");
            sbSQL.Append(" WHERE WFCASECL.idParentCase = @idParentCase");
            sbSQL.Append(" AND (WFCASECL.idCaseAccess IS NULL OR BACASEACCESS.idUser = @idUser)) A");

            return Convert.ToInt32(getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 0, iProcId);
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
            }));
        }

        /// <summary>
        /// Method getChildProcessesId
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <param name="sWFClassName">Parameter of type string</param>
        /// <param name="iWfClassId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getChildProcessesId(int iProcId, string sWFClassName, int iWfClassId)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE, WORKFLOW, WFCLASS ");
            sbSQL.Append(" WHERE WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
            sbSQL.Append(" AND WORKFLOW.idWFClass = WFCLASS.idWFClass ");
            sbSQL.AppendFormat(" AND WFCASE.idParentCase = {0}", iProcId);

            if (sWFClassName != null)
            {
                sbSQL.Append(" AND WFCLASS.wfClsName = @wfClsName");
            }

            if (iWfClassId != 0)
            {
                sbSQL.AppendFormat(" AND WFCLASS.idWfClass = {0}", iWfClassId);
            }
            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", provider =>
            {
                if (sWFClassName != null)
                {
                    provider.AddParameter("@wfClsName", sWFClassName);
                }
            });
        }

        /// <summary>
        /// Method HasChildProcesses
        /// </summary>
        /// <param name="idParentCase">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public bool HasChildProcesses(int idParentCase)
        {
            string sql;

            sql = " SELECT COUNT(idCase) FROM WFCASE WHERE idParentCase = @idParentCase ";
            if (Convert.ToInt32(getFromDbAsScalar(sql, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 4, idParentCase);
            })) > 0)
            {
                return true;
            }

            sql = " SELECT COUNT(idCase) FROM WFCASECL WHERE idParentCase = @idParentCase ";

            if (Convert.ToInt32(getFromDbAsScalar(sql, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idParentCase", EDataType.Int, 4, idParentCase);
            })) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method getSiblingProcessesId
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <param name="iParentProcId">Parameter of type int</param>
        /// <param name="iWfClassId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId)
        {
            return getSiblingProcessesId(iProcId, iParentProcId, iWfClassId, false);
        }

        /// <summary>
        /// Method getSiblingProcessesId
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <param name="iParentProcId">Parameter of type int</param>
        /// <param name="iWfClassId">Parameter of type int</param>
        /// <param name="bIncludeInactives">Parameter of type bool</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getSiblingProcessesId(int iProcId, int iParentProcId, int iWfClassId, bool bIncludeInactives)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE, WORKFLOW, WFCLASS ");
            sbSQL.Append(" WHERE WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
            sbSQL.Append(" AND WORKFLOW.idWFClass = WFCLASS.idWFClass ");
            if (!bIncludeInactives)
            {
                sbSQL.Append(" AND WORKFLOW.wfActive = 1 ");
            }
            sbSQL.AppendFormat(" AND WFCASE.idParentCase = {0} ", iParentProcId);
            sbSQL.AppendFormat(" AND WFCLASS.idWfClass = {0} ", iWfClassId);
            sbSQL.AppendFormat(" AND WFCASE.idCase <> {0} ", iProcId);

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS");
        }

        /// <summary>
        /// Method getOpenProcessesId
        /// </summary>
        /// <param name="sRadNumber">Parameter of type string</param>
        /// <param name="iWfClassId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getOpenProcessesId(string sRadNumber, int iWfClassId)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.AppendFormat(" FROM VWBA_WFE_WFCASE WFCASE {0} ", (iWfClassId == 0) ? string.Empty : ", WORKFLOW, WFCLASS");
            sbSQL.Append(" WHERE WFCASE.radNumber = @sRadNumber ");

            if (iWfClassId != 0)
            {
                sbSQL.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbSQL.Append(" AND WORKFLOW.idWFClass = WFCLASS.idWFClass ");
                sbSQL.Append(" AND WORKFLOW.wfActive = 1 ");
                sbSQL.Append(" AND WFCLASS.idWfClass = @iWfClassId ");
            }

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sRadNumber", EDataType.VarChar, sRadNumber.Length, sRadNumber);

                if (iWfClassId != 0)
                {
                    _oDataProvider.AddParameter("@iWfClassId", EDataType.Int, 0, iWfClassId);
                }
            });
        }

        /// <summary>
        /// Method getClosedProcess
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getClosedProcess(int iProcId)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.idCase = @idCase");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
            });
        }

        /// <summary>
        /// Method getClosedProcess
        /// </summary>
        /// <param name="guid">Parameter of type Guid</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getClosedProcess(Guid guid)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.caseguid = @guid");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@guid", EDataType.Guid, 0, guid);
            });
        }

        /// <summary>
        /// Method getProcessId
        /// </summary>
        /// <param name="sRadNumber">Parameter of type string</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getProcessId(string sRadNumber)
        {
            object oResult;
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
            sbSQL.Append(" WHERE WFCASE.radNumber = @sRadNumber");

            oResult = getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sRadNumber", EDataType.VarChar, 40, sRadNumber);
            });

            // If not found in opened cases,look for it in the closed cases
            if (oResult == null || oResult == DBNull.Value)
            {
                return getClosedProcessId(sRadNumber);
            }

            // Return only the first case number found in opened cases.
            return oResult;

        }

        /// <summary>
        /// Method getProcessId
        /// </summary>
        /// <param name="guid">Parameter of type Guid</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getProcessIdByGUID(string guid)
        {
            object oResult;
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
            sbSQL.Append(" WHERE WFCASE.caseguid = @guid");

            oResult = getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@guid", EDataType.Guid, 0, guid);
            });

            // If not found in opened cases,look for it in the closed cases
            if (oResult == null || oResult == DBNull.Value)
            {
                return getClosedProcessIdFromGuid(guid);
            }

            // Return only the first case number found in opened cases.
            return oResult;

        }

        /// <summary>
        /// Find the id case of parent case
        /// </summary>
        /// <param name="idCase">The id case</param>
        /// <returns>A integer with the id case of parent</returns>
        public int FindIdParentCase(int idCase)
        {
            int idParentCase = 0;
            using (IDataProvider oDataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string query = string.Format("SELECT idParentCase FROM WFCASE where idcase = @idCase UNION " +
                    " SELECT idParentCase FROM WFCASECL where idcase = @idCase");

                oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);

                var result = oDataProvider.RunQuery(query, "ParentCase").Tables[0];
                if (result.Rows.Count > 0)
                {
                    idParentCase = result.Rows[0]["idParentCase"].Equals(DBNull.Value) ? 0 :
                        int.Parse(result.Rows[0]["idParentCase"].ToString());
                }
            }

            return idParentCase;
        }
        /// <summary>
        /// Method getProcesses
        /// </summary>
        /// <param name="sRadNumber">Parameter of type string</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getProcesses(string sRadNumber)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
            sbSQL.Append(" WHERE WFCASE.radNumber = @sRadNumber");

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sRadNumber", EDataType.VarChar, 40, sRadNumber);
            });
        }

        /// <summary>
        /// Method getProcesses
        /// </summary>
        /// <param name="sCaseGuid">Parameter of type string</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getProcessIdFromGuid(string sCaseGuid)
        {
            object oResult;
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
            sbSQL.Append(" WHERE WFCASE.CaseGUID= @sCaseGuid");

            oResult = getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sCaseGuid", EDataType.Guid, 0, sCaseGuid);
            });

            // If not found in opened cases,look for it in the closed cases
            if (oResult == null || oResult == DBNull.Value)
            {
                return getClosedProcessIdFromGuid(sCaseGuid);
            }

            // Return only the first case number found in opened cases.
            return oResult;
        }

        /// <summary>
        /// Method getClosedProcessId
        /// </summary>
        /// <param name="sRadNumber">Parameter of type string</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getClosedProcessId(string sRadNumber)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.radNumber = @sRadNumber");

            return getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sRadNumber", EDataType.VarChar, 40, sRadNumber);
            });
        }

        /// <summary>
        /// Method getClosedProcessId
        /// </summary>
        /// <param name="sCaseGuid">Parameter of type string</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getClosedProcessIdFromGuid(string sCaseGuid)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.idCase ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.CaseGUID = @sCaseGuid");

            return getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@sCaseGuid", EDataType.Guid, 0, sCaseGuid);
            });
        }

        /// <summary>
        /// Method getProcessGuid
        /// </summary>
        /// <param name="idCase">Parameter of type int</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getProcessGuid(int idCase)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.CaseGUID ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
            sbSQL.Append(" WHERE WFCASE.idCase = ").Append(idCase);

            object oResult = getFromDbAsScalar(sbSQL.ToString());

            // If not found in opened cases,look for it in the closed cases
            if (oResult == null || oResult == DBNull.Value)
            {
                return getClosedProcessGuid(idCase);
            }

            // Return only the first case number found in opened cases.
            return oResult;
        }
        /// <summary>
        /// Method getClosedProcessGuid
        /// </summary>
        /// <param name="idCase">Parameter of type int</param>
        /// <returns>A value of type object</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public object getClosedProcessGuid(int idCase)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.CaseGUID ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
            sbSQL.Append(" WHERE WFCASECL.idCase = @idCase");

            return getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
            });
        }

        /// <summary>
        /// Method getProcessInstanceList
        /// </summary>
        /// <param name="iAppId">Parameter of type int</param>
        /// <param name="sFilter">Parameter of type string</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getProcessInstanceList(int iAppId, string sFilter)
        {
            string sAppTable = getAppTableName(iAppId);

            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* ");
            sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE, CASESTATE, WORKFLOW, WFCLASS, CATEGORY, APPLICATION, ");
            sbSQL.Append(sAppTable);
            sbSQL.Append(" WHERE WFCASE.idCaseState = CASESTATE.idCaseState ");
            sbSQL.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
            sbSQL.Append(" AND WORKFLOW.idWFClass = WFCLASS.idWFClass ");
            sbSQL.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
            sbSQL.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
            sbSQL.Append(" AND WFCASE.idCase = ").Append(sAppTable).Append(".idCase ");
            sbSQL.Append(" AND ").Append((sFilter.Length == 0) ? "1 = 1" : sFilter);

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS");
        }

        /// <summary>
        /// Method getClosedProcessInstanceList
        /// </summary>
        /// <param name="iAppId">Parameter of type int</param>
        /// <param name="sFilter">Parameter of type string</param>
        /// <returns>A value of type DataTable</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public DataTable getClosedProcessInstanceList(int iAppId, string sFilter)
        {
            string sAppTable = getAppTableName(iAppId);

            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASECL.* ");
            sbSQL.Append(" FROM WFCASECL, CASESTATE, WORKFLOW, WFCLASS, CATEGORY, APPLICATION, ");
            sbSQL.Append(sAppTable);
            sbSQL.Append(" WHERE WFCASECL.idCaseState = CASESTATE.idCaseState ");
            sbSQL.Append(" AND WFCASECL.idWorkflow = WORKFLOW.idWorkflow ");
            sbSQL.Append(" AND WORKFLOW.idWFClass = WFCLASS.idWFClass ");
            sbSQL.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
            sbSQL.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
            sbSQL.Append(" AND WFCASECL.idCase = ").Append(sAppTable).Append(".idCase ");
            sbSQL.Append(" AND ").Append((sFilter.Length == 0) ? "1 = 1" : sFilter);

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS");
        }

        /// <summary>
        /// Method isCaseOpen
        /// </summary>
        /// <param name="iProcId">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public bool isCaseOpen(int iProcId)
        {
            string sSQL;

            sSQL = "SELECT idCase FROM VWBA_WFE_WFCASE WHERE idCase = @idCase ";

            if (getFromDbAsScalar(sSQL, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
            }) != null)
            {
                return true;
            }

            sSQL = "SELECT idCase FROM VWBA_WFE_WFCASECL WHERE idCase = @idCase";

            if (getFromDbAsScalar(sSQL, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
            }) != null)
            {
                return false;
            }

            throw new Exception("Case " + iProcId + " not found");
        }

        /// <summary>
        /// Method isCaseOpen
        /// </summary>
        /// <param name="guid">Parameter of type Guid</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public bool isCaseOpen(Guid guid)
        {
            string sSQL;

            sSQL = "SELECT idCase FROM VWBA_WFE_WFCASE WHERE caseGUID = '" + guid + "'";

            if (getFromDbAsScalar(sSQL) != null)
            {
                return true;
            }

            sSQL = "SELECT idCase FROM VWBA_WFE_WFCASECL WHERE caseGUID = '" + guid + "'";

            if (getFromDbAsScalar(sSQL) != null)
            {
                return false;
            }

            throw new Exception("Case guid " + guid + " not found");
        }

        /// <summary>
        /// Checks if the cases are open or not
        /// </summary>
        /// <param name="caseIds">the case ids</param>
        /// <returns>a hash map with the case ids and if they are open</returns>
        public IReadOnlyDictionary<int, bool> AreCasesOpen(IEnumerable<int> caseIds)
        {
            List<int> caseIdsList = caseIds.ToList();

			var hash = LanguageExt.Prelude.HashMap<int, bool>();

			string ids = string.Join(",", caseIdsList);

			hash = hash.AddOrUpdateRange(caseIdsList.ToDictionary(c => c, c => false));

			var sqlTemplate = "SELECT idCase FROM {0} WHERE idCase in (" + ids + ")";

			var dt = getFromDBAsDataTable(string.Format(sqlTemplate, "VWBA_WFE_WFCASE"), "VWBA_WFE_WFCASE", dProvider => { });

			hash = hash.AddOrUpdateRange(dt.Rows.ToList().Map(r => LanguageExt.Prelude.Tuple(Convert.ToInt32(r["idCase"]), true)));
			return hash.ToReadOnlyDictionary();
        }

        /// <summary>
        /// Get all the processes associated with the configured filters.
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        public DataTable getProcesses(CProcessFilters filters)
        {
            StringBuilder sbSQL = new StringBuilder();

            string query = string.Empty;

            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.ApplicationName) ? string.Empty : "AND APPLICATION.appName = @ApplicationName ";
            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.CategoryName) ? string.Empty : "AND CATEGORY.catName = @CategoryName ";
            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.ProcessName) ? string.Empty : "AND WFCLASS.wfClsName = @ProcessName ";
            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.Domain) ? string.Empty : "AND WFUSER.domain = @Domain ";
            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.UserName) ? string.Empty : "AND WFUSER.userName = @UserName ";

            if (filters.ProcessStatus == EProcessStatus.Open)
            {
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASE.radNumber = @RadNumber ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : "AND WFCASE.idCase = @IdCase ";
                query += filters.CreationFrom == DateTime.MinValue ? string.Empty : "AND WFCASE.casCreationDate > @CreationFrom ";
                query += filters.CreationTo == DateTime.MinValue ? string.Empty : "AND WFCASE.casCreationDate < @CreationTo ";
                query += filters.ExpirationFrom == DateTime.MinValue ? string.Empty : "AND WFCASE.casSolutionDate > @ExpirationFrom ";
                query += filters.ExpirationTo == DateTime.MinValue ? string.Empty : "AND WFCASE.casSolutionDate > @ExpirationTo ";

                sbSQL.Append(" SELECT DISTINCT WFCASE.* ");
                sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
                sbSQL.Append(" INNER JOIN WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbSQL.Append(" INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass ");
                sbSQL.Append(" INNER JOIN VWBA_WFE_WORKITEM ON WFCASE.idCase = VWBA_WFE_WORKITEM.idCase ");
                sbSQL.Append(" INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory ");
                sbSQL.Append(" INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication ");
                sbSQL.Append(" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE ON VWBA_WFE_WORKITEM.idWorkItem = VWBA_WFE_CURRENTASSIGNEE.idWorkItem ");
                sbSQL.Append(" LEFT OUTER JOIN WFUSER ON VWBA_WFE_CURRENTASSIGNEE.idUser = WFUSER.idUser  ");
                sbSQL.AppendFormat(" WHERE 1=1 {0} ", query);
            }

            if (filters.ProcessStatus == EProcessStatus.Closed)
            {
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASECL.radNumber = @RadNumber ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : "AND WFCASECL.idCase = @IdCase ";
                query += filters.CreationFrom == DateTime.MinValue ? string.Empty : "AND WFCASECL.casCreationDate > @CreationFrom ";
                query += filters.CreationTo == DateTime.MinValue ? string.Empty : "AND WFCASECL.casCreationDate < @CreationTo ";
                query += filters.ExpirationFrom == DateTime.MinValue ? string.Empty : "AND WFCASECL.casSolutionDate > @ExpirationFrom ";
                query += filters.ExpirationTo == DateTime.MinValue ? string.Empty : "AND WFCASECL.casSolutionDate > @ExpirationTo ";

                sbSQL.Append(" SELECT DISTINCT WFCASECL.* ");
                sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL");
                sbSQL.Append(" INNER JOIN WORKFLOW ON WFCASECL.idWorkflow = WORKFLOW.idWorkflow ");
                sbSQL.Append(" INNER JOIN WFCLASS ON WORKFLOW.idWFClass = WFCLASS.idWfClass ");
                sbSQL.Append(" INNER JOIN VWBA_WFE_WORKITEMCL ON WFCASECL.idCase = VWBA_WFE_WORKITEMCL.idCase ");
                sbSQL.Append(" INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory ");
                sbSQL.Append(" INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication ");
                sbSQL.Append(" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE ON VWBA_WFE_WORKITEMCL.idWorkItem = VWBA_WFE_CURRENTASSIGNEE.idWorkItem ");
                sbSQL.Append(" LEFT OUTER JOIN WFUSER ON VWBA_WFE_CURRENTASSIGNEE.idUser = WFUSER.idUser  ");
                sbSQL.AppendFormat(" WHERE 1=1 {0} ", query);
            }

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.ApplicationName))
                {
                    _oDataProvider.AddParameter("@ApplicationName", EDataType.VarChar, 26, filters.ApplicationName);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.CategoryName))
                {
                    _oDataProvider.AddParameter("@CategoryName", EDataType.VarChar, 26, filters.CategoryName);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.ProcessName))
                {
                    _oDataProvider.AddParameter("@ProcessName", EDataType.VarChar, 26, filters.ProcessName);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.Domain))
                {
                    _oDataProvider.AddParameter("@Domain", EDataType.VarChar, 25, filters.Domain);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.UserName))
                {
                    _oDataProvider.AddParameter("@UserName", EDataType.VarChar, 100, filters.UserName);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber))
                {
                    _oDataProvider.AddParameter("@RadNumber", EDataType.VarChar, 20, filters.RadNumber);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase))
                {
                    _oDataProvider.AddParameter("@IdCase", EDataType.Int, 0, string.IsNullOrEmpty(filters.IdCase) ? 0 : Convert.ToInt32(filters.IdCase));
                }

                if (filters.CreationFrom != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@CreationFrom", EDataType.DateTime, 8, filters.CreationFrom);
                }

                if (filters.CreationTo != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@CreationTo", EDataType.DateTime, 8, filters.CreationTo);
                }

                if (filters.ExpirationFrom != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@ExpirationFrom", EDataType.DateTime, 8, filters.ExpirationFrom);
                }

                if (filters.ExpirationTo != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@ExpirationTo", EDataType.DateTime, 8, filters.ExpirationTo);
                }
            });
        }

        /// <summary>
        /// Get all the adhoc processes associated with the configured filters.
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        public DataTable getAdhocProcesses(CProcessFilters filters)
        {
            StringBuilder sbSQL = new StringBuilder();

            string query = string.Empty;

            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.Domain) ? string.Empty : "AND WFUSER.domain = @Domain ";
            query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.UserName) ? string.Empty : "AND WFUSER.userName = @UserName ";

            if (filters.ProcessStatus == EProcessStatus.Open)
            {
                query += (filters.AdhocProcessId == null) ? string.Empty : "AND WFCASE.guidAdhocProcess = @AdhocProcessId ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASE.radNumber = @RadNumber ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : "AND WFCASE.idCase = @IdCase ";
                query += filters.CreationFrom == DateTime.MinValue ? string.Empty : "AND WFCASE.casCreationDate > @CreationFrom ";
                query += filters.CreationTo == DateTime.MinValue ? string.Empty : "AND WFCASE.casCreationDate < @CreationTo ";
                query += filters.ExpirationFrom == DateTime.MinValue ? string.Empty : "AND WFCASE.casSolutionDate > @ExpirationFrom ";
                query += filters.ExpirationTo == DateTime.MinValue ? string.Empty : "AND WFCASE.casSolutionDate > @ExpirationTo ";

                sbSQL.Append(" SELECT DISTINCT WFCASE.* ");
                sbSQL.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
                sbSQL.Append(" INNER JOIN VWBA_WFE_WORKITEM ON WFCASE.idCase = VWBA_WFE_WORKITEM.idCase ");
                sbSQL.Append(" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE ON VWBA_WFE_WORKITEM.idWorkItem = VWBA_WFE_CURRENTASSIGNEE.idWorkItem ");
                sbSQL.Append(" LEFT OUTER JOIN WFUSER ON VWBA_WFE_CURRENTASSIGNEE.idUser = WFUSER.idUser  ");
                sbSQL.AppendFormat(" WHERE 1=1 {0} ", query);
            }

            if (filters.ProcessStatus == EProcessStatus.Closed)
            {
                query += (filters.AdhocProcessId == null) ? string.Empty : "AND WFCASECL.guidAdhocProcess = @AdhocProcessId ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASECL.radNumber = @RadNumber ";
                query += Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : "AND WFCASECL.idCase = @IdCase ";
                query += filters.CreationFrom == DateTime.MinValue ? string.Empty : "AND WFCASECL.casCreationDate > @CreationFrom ";
                query += filters.CreationTo == DateTime.MinValue ? string.Empty : "AND WFCASECL.casCreationDate < @CreationTo ";
                query += filters.ExpirationFrom == DateTime.MinValue ? string.Empty : "AND WFCASECL.casSolutionDate > @ExpirationFrom ";
                query += filters.ExpirationTo == DateTime.MinValue ? string.Empty : "AND WFCASECL.casSolutionDate > @ExpirationTo ";

                sbSQL.Append(" SELECT DISTINCT WFCASECL.* ");
                sbSQL.Append(" FROM VWBA_WFE_WFCASECL WFCASECL");
                sbSQL.Append(" INNER JOIN VWBA_WFE_WORKITEMCL ON WFCASECL.idCase = VWBA_WFE_WORKITEMCL.idCase ");
                sbSQL.Append(" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE ON VWBA_WFE_WORKITEMCL.idWorkItem = VWBA_WFE_CURRENTASSIGNEE.idWorkItem ");
                sbSQL.Append(" LEFT OUTER JOIN WFUSER ON VWBA_WFE_CURRENTASSIGNEE.idUser = WFUSER.idUser  ");
                sbSQL.AppendFormat(" WHERE 1=1 {0} ", query);
            }

            return getFromDBAsDataTable(sbSQL.ToString(), "PROCESS", _oDataProvider =>
            {
                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.Domain))
                {
                    _oDataProvider.AddParameter("@Domain", EDataType.VarChar, 25, filters.Domain);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.UserName))
                {
                    _oDataProvider.AddParameter("@UserName", EDataType.VarChar, 100, filters.UserName);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.RadNumber))
                {
                    _oDataProvider.AddParameter("@RadNumber", EDataType.VarChar, 20, filters.RadNumber);
                }

                if (!Prirenor.UtilCommon.UtilCommons.IsEmpty(filters.IdCase))
                {
                    _oDataProvider.AddParameter("@IdCase", EDataType.Int, 0, string.IsNullOrEmpty(filters.IdCase) ? 0 : Convert.ToInt32(filters.IdCase));
                }

                if (filters.CreationFrom != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@CreationFrom", EDataType.DateTime, 8, filters.CreationFrom);
                }

                if (filters.CreationTo != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@CreationTo", EDataType.DateTime, 8, filters.CreationTo);
                }

                if (filters.ExpirationFrom != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@ExpirationFrom", EDataType.DateTime, 8, filters.ExpirationFrom);
                }

                if (filters.ExpirationTo != DateTime.MinValue)
                {
                    _oDataProvider.AddParameter("@ExpirationTo", EDataType.DateTime, 8, filters.ExpirationTo);
                }

                if(filters.AdhocProcessId !=null)
                {
                    _oDataProvider.AddParameter("@AdhocProcessId", EDataType.Guid, 0, filters.AdhocProcessId);
                }
            });
        }

        /// <summary>
        /// Method isUserOfProcess
        /// </summary>
        /// <param name="idCase">Parameter of type int</param>
        /// <param name="idUser">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public bool isUserOfProcess(int idCase, int idUser)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT COUNT(1) ");
            sbSQL.Append(" FROM WFCASEUSER ");
            sbSQL.Append(" WHERE WFCASEUSER.idCase = @idCase");
            sbSQL.Append(" AND WFCASEUSER.idUser = @idUser");

            return Convert.ToBoolean(getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
            }));
        }

        /// <summary>
        /// Method isUserOfProcess
        /// </summary>
        /// <param name="guid">Parameter of type Guid</param>
        /// <param name="idUser">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        public bool isUserOfProcess(Guid guid, int idUser)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT COUNT(1) ");
            sbSQL.Append(" FROM WFCASEUSER ");
            sbSQL.Append(" WHERE WFCASEUSER.idCase in (select idCase from wfcase where caseguid='" + guid + "')");
            sbSQL.Append(" AND WFCASEUSER.idUser = @idUser");

            return Convert.ToBoolean(getFromDbAsScalar(sbSQL.ToString(), _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 0, idUser);
            }));

        }

        /// <summary>
        /// Method addProcessUser
        /// </summary>
        /// <param name="idCase">Parameter of type int</param>
        /// <param name="idUser">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        public bool addProcessUser(int idCase, int idUser)
        {
            try
            {
                if (!ExistsUserWithCase(idCase, idUser))
                {
                    StringBuilder sbSQL =
                        new StringBuilder(" INSERT INTO WFCASEUSER (idCase, idUser) values (@idCase, @idUser) ");

                    executeStatement(sbSQL.ToString(), _oDataProvider =>
                    {
                        _oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                        _oDataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
                    });
                }

                return true;
            }
            catch (DataAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Method ExistsUserWithCase
        /// </summary>
        /// <param name="idCase">Parameter of type int</param>
        /// <param name="idUser">Parameter of type int</param>
        /// <returns>A value of type bool</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        private bool ExistsUserWithCase(int idCase, int idUser)
        {
            string sSQL = "SELECT idCase FROM WFCASEUSER WHERE idCase = @idCase AND idUser = @idUser ";

            return getFromDbAsScalar(sSQL, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                _oDataProvider.AddParameter("@idUser", EDataType.Int, 4, idUser);
            }) != null;
        }

        /// <summary>
        /// Get Subprocess by parent work item
        /// </summary>
        /// <param name="idParentWorkitem"></param>
        /// <returns></returns>
        public DataTable getSubProcessByParentWorkItem(long idParentWorkitem)
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT WFCASE.* FROM WFCASE WHERE WFCASE.idParentWorkItem = @idParentWorkItem ");
            return getFromDBAsDataTable(sbSQL.ToString(), "TABLE", dProvider =>
            {
                dProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, idParentWorkitem);
            });
        }

        #region Default Process

        /// <summary>
        /// Returns the default users for every process class
        /// </summary>
        /// <returns></returns>
        public DataTable getDefaultAssignationUserToAllProcess()
        {
            StringBuilder sbSQL = new StringBuilder(" SELECT BAUSERDEFAULTWFCLASS.idUser ,idWfClass, WFUSER.fullname, idOrganization from BAUSERDEFAULTWFCLASS INNER JOIN WFUSER ON WFUSER.idUser=BAUSERDEFAULTWFCLASS.idUser");

            return getFromDBAsDataTable(sbSQL.ToString(), "TABLE");
        }

        /// <summary>
        /// Return the user default for a process class
        /// </summary>
        /// <param name="idWfClass"></param>
        /// <param name="idOrganization"></param>
        /// <returns></returns>
        public int getDefaultAssignationUserToProcess(int idWfClass, int idOrganization)
        {
            DataTable dataTable = RunCustomQuery(_oDataProvider =>
            {
                StringBuilder sbSQL = new StringBuilder(" SELECT BAUSERDEFAULTWFCLASS.idUser ,idWfClass from BAUSERDEFAULTWFCLASS where idWfClass= @idWfClass and idOrganization= @idOrganization");
                _oDataProvider.AddParameter("@idWfClass", EDataType.Int, 4, idWfClass);
                _oDataProvider.AddParameter("@idOrganization", EDataType.Int, 4, idOrganization);
                return _oDataProvider.RunQuery(sbSQL.ToString(), "TABLE").Tables["TABLE"];
            });

            if (dataTable.Rows.Count > 0)
            {
                return int.Parse(dataTable.Rows[0]["idUser"].ToString());
            }

            return 0;
        }

        /// <summary>
        /// Set a default user to a process class, if iduer is zero, the default user is deleted
        /// </summary>
        /// <param name="idWfClass"></param>
        /// <param name="idUser"></param>
        /// <param name="idOrganization"></param>
        public void setDefaultAssignationUserToProcess(int idWfClass, int idUser, int idOrganization)
        {
            StringBuilder sbSQL = new StringBuilder();

            if (idUser > 0)
            {
                if (getDefaultAssignationUserToProcess(idWfClass, idOrganization) == 0)
                {
                    sbSQL.Append(" INSERT INTO BAUSERDEFAULTWFCLASS ( idUser ,idWfClass, idOrganization ) ");
                    sbSQL.AppendFormat(" VALUES ({0},{1}, {2})", idUser, idWfClass, idOrganization);
                }
                else
                {
                    sbSQL.Append(" UPDATE  BAUSERDEFAULTWFCLASS  ");
                    sbSQL.AppendFormat(" SET idUser ={0} where idWfClass={1} and idOrganization={2}", idUser, idWfClass, idOrganization);
                }
            }
            else
            {
                sbSQL.Append(" DELETE BAUSERDEFAULTWFCLASS ");
                sbSQL.AppendFormat(" where idWfClass={0} and idOrganization={1}", idWfClass, idOrganization);
            }


			executeStatement(sbSQL.ToString(), dp => { });
        }

        #endregion
        #endregion

        #region Private methods

        /// <summary>
        /// Method getAppTableName
        /// </summary>
        /// <param name="iAppId">Parameter of type int</param>
        /// <returns>A value of type string</returns>
        /// <exception cref="DataAccessException">Thrown when the Data Access throw this kind of exception.</exception>
        /// <exception cref="BAGeneralException">Thrown when any other type of exception are thrown.</exception>
        private string getAppTableName(int iAppId)
        {
            StringBuilder sbSQL = new StringBuilder("SELECT appName FROM APPLICATION WHERE idAplication = ").Append(iAppId);
            return new StringBuilder("PV").Append(getFromDbAsScalar(sbSQL.ToString()).ToString()).ToString();
        }

        /// <summary>
        /// Get ancestorPath of the case.
        /// </summary>
        /// <param name="idCase">Id case</param>
        /// <returns>Ancestor Path of the case</returns>
        internal string GetAncestorPath(int idCase)
        {
            string query = "SELECT ancestorPath FROM WFCASE WHERE idCase = @idCase UNION SELECT ancestorPath FROM WFCASECL WHERE idCase = @idCase ";
            object result = this.getFromDbAsScalar(query, _oDataProvider =>
            {
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
            });
            if (result == null || result == DBNull.Value)
            {
                return null;
            }

            return Convert.ToString(result);

        }

        #endregion

        #region Disposable members
        /// <summary>
        /// Returns the scalar of a SQL instruction.
        /// </summary>
        /// <param name="sql">Instrucción a ejecutar</param>
        /// <returns>Scalar value</returns>
        public object getFromDbAsScalar(string sql)
        {
            return this.dataAccess.getFromDbAsScalar(sql);
        }

        /// <summary>
        /// Returns the scalar of a SQL instruction.
        /// </summary>
        /// <param name="sql">Instrucción a ejecutar</param>
        /// <param name="configurator">Parámetros</param>
        /// <returns>scalar value</returns>
        public object getFromDbAsScalar(string sql, Action<IDataProvider> configurator)
        {
            return this.dataAccess.getFromDbAsScalar(sql, configurator);
        }

        /// <summary>
        /// Returns a DataTable from a SQL instruction.
        /// </summary>
        /// <param name="sql">SQL Query to execute</param>
        /// <param name="tableName">Destination Table name</param>
        /// <returns>Requested Datatable</returns>
        [Obsolete("Potencialy SQL injection vulnerable, if the query has 'where' conditions and parameters use getFromDBAsDataTable(string sql, string tableName, List<IParameter> parameterList)")]
        public DataTable getFromDBAsDataTable(string sql, string tableName)
        {
            return dataAccess.getFromDBAsDataTable(sql, tableName, (List<IParameter>)null);
        }

        /// <summary>
        /// Returns a DataTable from a SQL instruction.
        /// </summary>
        /// <param name="sql">SQL Query to execute</param>
        /// <param name="tableName">Destination Table name</param>
        /// <param name="parameterList">Parameters</param>
        /// <returns>Requested Datatable</returns>
        public DataTable getFromDBAsDataTable(string sql, string tableName, List<IParameter> parameterList)
        {
            return dataAccess.getFromDBAsDataTable(sql, tableName, parameterList);
        }

        /// <summary>
        /// Returns a DataTable from a SQL instruction.
        /// </summary>
        /// <param name="sql">SQL Query to execute</param>
        /// <param name="tableName">Destination Table name</param>
        /// <param name="configurator">The configurator</param>
        /// <returns>Requested Datatable</returns>
        public DataTable getFromDBAsDataTable(string sql, string tableName, Action<IDataProvider> configurator)
        {
            return dataAccess.getFromDBAsDataTable(sql, tableName, configurator, null);
        }

        /// <summary>
        /// Executes a custom SQL instrucction.
        /// </summary>
        /// <param name="sql">SQL query to execute</param>
        /// <param name="configurator">Parameters</param>
        public void executeStatement(string sql, Action<IDataProvider> configurator)
        {
            dataAccess.executeStatement(sql, configurator);
        }
        /// <summary>
        /// Executes a lambda made query
        /// </summary>
        /// <typeparam name="T">The type to be converted</typeparam>
        /// <param name="custom">The lambda query</param>
        /// <returns>The T type of the data inside the query</returns>
        public T RunCustomQuery<T>(Func<IDataProvider, T> custom)
        {
            return dataAccess.RunCustomQuery<T>(custom);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Gets the user information by using the id, if it is a valid value, or the guid if the id is undefined or found no data
        /// </summary>
        /// <param name="idUser">the id of the user</param>
        /// <param name="guidUser">the guid of the user</param>
        /// <returns></returns>
        internal DataTable GetUserbyIdOrGuid(long idUser, Guid? guidUser)
        {
            var query = new StringBuilder();
            query.Append($" SELECT * FROM WFUSER ");

            if (idUser > 0)
            {
                query.AppendFormat($" WHERE idUser = @idUser");
            }
            else
            if (guidUser != Guid.Empty && guidUser!=null)
            {
                query.AppendFormat($" WHERE guidUser = @guidUser");
            }
            
            return getFromDBAsDataTable(query.ToString(), "PROCESS", _oDataProvider =>
            {
                if (idUser > 0)
                {
                    _oDataProvider.AddParameter("@idUser", EDataType.Numeric, 6, idUser);
                }
                else
                if (guidUser != Guid.Empty && guidUser != null)
                {
                    _oDataProvider.AddParameter("@guidUser", EDataType.Guid, 0, guidUser);
                }
            });
        }
    }
}
