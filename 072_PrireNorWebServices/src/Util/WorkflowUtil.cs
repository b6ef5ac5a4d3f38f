/*
 * Reads workflow definitions and case runtime data from the development ODS database for the web
 * services, each public method returning one DataTable. Every method follows the same pattern:
 * open a provider from the default configuration, add typed parameters, run one SQL text whose
 * result table name is chosen by the caller, and return that named table. Nothing is cached or
 * shared between calls; each call opens and disposes its own provider. getCaseInfoInsideModule is
 * the only method that runs two queries and merges their rows in memory.
 */
using System;
using System.Data;
using System.Text;
using System.Web.Security;

using System.Diagnostics;

// PrireNor Data Layer
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;

// PrireNor Configuration
using Prirenor.Settings;

// PrireNor SOA
using PrireNor.Web.Services.Model;
using PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject;
using PrireNor.WFES.Query.DA.Ods;

namespace PrireNor.Web.Services.Util
{
	/// <summary>
	/// Workflow utilities class
	/// </summary>
	public static class WorkflowUtil
	{
		/// <summary>
		/// Gets the workflow phases/states
		/// </summary>
		/// <param name="iWorkflowId">Workflow Id</param>
		/// <returns>Phase list</returns>
		public static DataTable getPhases(int iWorkflowId)
		{
			try
			{

                // The provider is disposed when the using block ends, so every query and table
                // lookup must happen inside it; the returned DataTable is taken from the DataSet
                // before disposal.
                using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					// The inner join through WFCLASS means a workflow whose class row is missing
					// returns no phases at all, not an error.
					StringBuilder query = new StringBuilder(" SELECT PHASE.* FROM WFCLASS, WORKFLOW, PHASE WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass AND WORKFLOW.idWorkflow = PHASE.idWorkflow ");
					// Ordering by DiagramXPos returns phases left to right as placed on the
					// diagram.
					query.Append(" AND WORKFLOW.idWorkflow = @idWorkflow ORDER BY PHASE.DiagramXPos ");
					// The parameter must be registered before RunQuery, since the SQL text
					// references @idWorkflow by name.
					provider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
					DataSet ds = provider.RunQuery(query.ToString(), "PHASE");
					// The lookup name must match the table name passed to RunQuery ("PHASE"); a
					// mismatch would return null instead of throwing.
					return ds.Tables["PHASE"];
				}
			}
			catch (ProviderException)
			{
				// A bare throw keeps the original stack trace, so callers see the data-layer
				// failure as it was raised.
				throw;
			}
		}

		/// <summary>
		/// Get the workflow tasks information
		/// </summary>
		/// <param name="iWorkflowId">Workflow Id</param>
		/// <returns>Task list</returns>
		public static DataTable getTasks(int iWorkflowId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
                    // Besides every task column, the subprocess workflow id, class id and display
                    // name are added for tasks that start a subworkflow.
                    StringBuilder query = new StringBuilder(" SELECT t.*, wSub.idWorkflow subWorkflowId, wfSub.wfClsDisplayname subProcessDisplayName, wfSub.idWfClass subWfClassId ");
                    query.Append(" FROM TASK t INNER JOIN WORKFLOW w on w.idWorkflow = t.idWorkflow INNER JOIN WFCLASS wf on wf.idWfClass = w.idWfClass ");
					// Left outer joins keep tasks with no idSubWorkflow in the result, with the
					// three sub columns null.
					query.Append(" LEFT OUTER JOIN WORKFLOW wSub on wSub.idWorkflow = t.idSubWorkflow LEFT OUTER JOIN WFCLASS wfSub on wfSub.idWfClass = wsub.idWfClass ");
					// Tasks are sorted by X first, then Y, so two tasks in the same diagram column
					// come out top to bottom.
					query.Append(" WHERE w.idWorkflow = @idWorkflow ORDER BY t.DiagramXPos, t.DiagramYPos ");
					provider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
					DataSet ds = provider.RunQuery(query.ToString(), "TASK");
					return ds.Tables["TASK"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Get the workflow transitions
		/// </summary>
		/// <param name="iWorkflowId">Workflow Id</param>
		/// <returns>Transition list</returns>
		public static DataTable getTransitions(int iWorkflowId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					// Transitions come back unordered, unlike phases and tasks.
					StringBuilder query = new StringBuilder(" SELECT TRANSITION.* FROM WFCLASS, WORKFLOW, TRANSITION WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
					query.Append(" AND WORKFLOW.idWorkflow = TRANSITION.idWorkflow AND WORKFLOW.idWorkflow = @idWorkflow ");
					provider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
					DataSet ds = provider.RunQuery(query.ToString(), "TRANSITION");
					return ds.Tables["TRANSITION"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}
		/// <summary>
		/// Get the workflow transition nodes
		/// </summary>
		/// <param name="iTransitionId">Transition Id</param>
		/// <returns>Transition Node list</returns>
		public static DataTable getTransitionNodes(int iTransitionId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					provider.AddParameter("@iTransitionId", EDataType.Int, 0, iTransitionId);
					// Diagram nodes are ordered by DiagramOrder, so the rows can be drawn as a
					// path in sequence.
					DataSet ds = provider.RunQuery(" SELECT TRANSITIONDIAGRAM.* FROM TRANSITIONDIAGRAM WHERE TRANSITIONDIAGRAM.idTransition = @iTransitionId ORDER BY DiagramOrder ", "NODES");

					return ds.Tables["NODES"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns the workflow class columns plus the version, creation date, duration, guid and
		/// form ids of one workflow; the table is empty when the id matches no workflow.
		/// </summary>
		public static DataTable getProcessDefinitionInfo(int iWorkflowId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					// Only the listed WORKFLOW columns are selected, while all WFCLASS columns
					// come through WFCLASS.*.
					StringBuilder query = new StringBuilder(" SELECT WFCLASS.*, WORKFLOW.idWorkflow, WORKFLOW.wfVersion, WORKFLOW.wfCreationDate, WORKFLOW.wfEstimatedDuration, WORKFLOW.guidWorkflow, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm ");
					query.Append(" FROM WORKFLOW, WFCLASS WHERE WORKFLOW.idWFClass = WFCLASS.idWFClass ");
					query.Append(" AND WORKFLOW.idWorkflow = @iWorkflowId ");
					provider.AddParameter("@iWorkflowId", EDataType.Int, 0, iWorkflowId);
					DataSet ds = provider.RunQuery(query.ToString(), "WFCLASS");
					return ds.Tables["WFCLASS"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}


		/// <summary>
		/// Gets the current workitem of a Workflow Case
		/// </summary>
		/// <param name="iCaseId">Workflow Case Id</param>
		/// <returns>Current WorkItem</returns>
		public static DataTable getCurrentWorkItems(int iCaseId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					provider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);
					// Every work item row of the case is returned from the view, with no filter on
					// state or order.
					DataSet ds = provider.RunQuery(" SELECT WORKITEM.* FROM VWBA_WFE_WORKITEM WORKITEM WHERE WORKITEM.idCase = @idCase ", "WORKITEM");
					return ds.Tables["WORKITEM"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Gets the final activities of a Workflow Case
		/// </summary>
		/// <param name="iCaseId">Workflow Case Id</param>
		/// <returns>Final activities</returns>
		public static DataTable getFinalActivities(int iCaseId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					StringBuilder query = new StringBuilder(" SELECT WICL.* FROM VWBA_WFE_WORKITEMCL WICL INNER JOIN TASK T ON T.idTask = WICL.idTask ");
					// Only work items whose task type is 6 or 17 are kept; the join through TASK
					// and TASKTYPE drops items whose task or type row is absent.
					query.Append(" INNER JOIN TASKTYPE TT ON TT.idTaskType = T.idTaskType WHERE WICL.idcase = @iCaseId AND TT.idTaskType IN (6, 17)");
					provider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
					DataSet ds = provider.RunQuery(query.ToString(), "WORKITEM");
					return ds.Tables["WORKITEM"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Gets the done activities of a Workflow Case
		/// </summary>
		/// <param name="iCaseId">Workflow Case Id</param>
		/// <returns>Executed activities</returns>
		public static DataTable getClosedTasks(int iCaseId)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					provider.AddParameter("@idcase", EDataType.Int, 0, iCaseId);
					// Only idTask is returned, in order of entry date; with no DISTINCT, a task
					// closed twice appears twice.
					DataSet ds = provider.RunQuery(" SELECT WICL.idTask FROM VWBA_WFE_WORKITEMCL WICL INNER JOIN TASK T ON T.idTask = WICL.idTask WHERE WICL.idcase = @idcase ORDER BY WICL.wiEntryDate", "WORKITEM");
					return ds.Tables["WORKITEM"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Gets the workitem assignees
		/// </summary>
		/// <param name="idWorkitem">workitem id</param>
		public static DataTable getWorkItemAssignees(long idWorkitem)
		{
			try
			{

				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					// One row is produced per assignee and position, so a user holding several
					// positions yields several rows.
					StringBuilder query = new StringBuilder(" Select ca.*, u.*, up.idPosition, a.areaDisplayName,  " );
					query.Append(" l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, a.guidArea ");
					// Left outer joins keep assignees whose user has no area, location or
					// position, leaving those columns null.
					query.Append(" From CURRENTASSIGNEE ca Inner Join WFUSER u on u.idUser = ca.idUser Left outer Join AREA a on a.idArea = u.idArea Left outer Join LOCATION l on l.idLocation = u.idLocation ");
					// Rows flagged deleted are excluded, so only assignees with deleted = 0 are
					// listed.
					query.Append(" Left outer Join USERPOSITION up on up.idUser = u.idUser Left outer Join ORGPOSITION op on op.idPosition = up.idPosition Where ca.idWorkItem= @idWorkitem and ca.deleted = 0 ");
					// Work item ids are 64-bit, hence BigInt rather than Int as in the other
					// methods.
					provider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
					DataSet ds = provider.RunQuery(query.ToString(), "ASSIGNEE");
					return ds.Tables["ASSIGNEE"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

		/// <summary>
		/// Gets the children processes from a Workflow Case
		/// </summary>
		/// <param name="iParentCaseId">hold the parent case id</param>
		/// <param name="iParentTaskId">hold the parent task id</param>
		/// <returns>Children processes of a Workflow Case</returns>
		public static DataTable getChildrenProcesses(int iParentCaseId, int iParentTaskId)
		{
			try
			{
				using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
				{
					StringBuilder query = new StringBuilder(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, CASES.idParentCase, CASES.idParentTask, t.tskDisplayName, WFCLASS.idWfClass, WORKFLOW.idWorkflow, WFCLASS.wfClsDisplayName,WFCLASS.guidWFClass, u.userName, u.fullName, CASES.casCreationDate ");
					// Cases are read from the union of WFCASE and WFCASECL, so a child case is
					// found whichever of the two tables holds it.
					query.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass ");
					// Both the parent case and the parent task must match; a child started from
					// another task of the same case is not returned.
					query.Append(" LEFT JOIN TASK t on t.idTask = CASES.idParentTask LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idParentCase = @iParentCaseId AND CASES.idParentTask = @iParentTaskId ");
					provider.AddParameter("@iParentCaseId", EDataType.Int, 0, iParentCaseId);
					provider.AddParameter("@iParentTaskId", EDataType.Int, 0, iParentTaskId);

					DataSet ds = provider.RunQuery(query.ToString(), "PROCESS");
                    return ds.Tables["PROCESS"];
				}
			}
			catch (ProviderException)
			{
				throw;
			}
		}

        /// <summary>
        /// Gets the process info
        /// </summary>
        /// <param name="iCaseId">hold the case id</param>
        /// <returns>Process info</returns>
        public static DataTable getProcessInfo(int iCaseId)
        {
            try
            {

                using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
                {
                    // Same columns as getChildrenProcesses except that guidWFClass is the last
                    // column here, but filtered by the case's own id.
                    StringBuilder query = new StringBuilder(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, CASES.idParentCase, CASES.idParentTask, t.tskDisplayName, WFCLASS.idWfClass, WORKFLOW.idWorkflow, WFCLASS.wfClsDisplayName, u.userName, u.fullName, CASES.casCreationDate, WFCLASS.guidWFClass ");
					query.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow ");
					query.Append(" INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass LEFT JOIN TASK t on t.idTask = CASES.idParentTask ");
					query.Append(" LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idCase = @iCaseId ");
					provider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
					DataSet ds = provider.RunQuery(query.ToString(), "PROCESS");
                    return ds.Tables["PROCESS"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the case info for a case during a subprocess- dont use idParentTask and idParenrCase thats why seting them to thier value
        /// Sub process task name is saved in tskdisplay name instead of the parent process task name
        /// </summary>
        /// <param name="iCaseId">hold the case id</param>
        /// <param name="iParentTaskId">hold the parent task id</param>
        /// <returns>Process info</returns>
        public static DataTable getCaseInfoInsideModule(int iCaseId, int iParentTaskId)
        {
            try
            {

                using (IOdsDataProvider provider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.Development, CConfiguration.DefaultConfiguration))
                {
                    StringBuilder query = new StringBuilder();
                    // First query: the parent task's subworkflow and its class, joined through
                    // T.idSubWorkflow, so a task without a subworkflow returns no row.
                    query.Append(" SELECT T.tskDisplayName, W.idWfClass, W.idWorkflow, WF.wfClsDisplayName FROM TASK T INNER JOIN WORKFLOW W ON T.idSubWorkflow = W.idWorkflow ");
                    query.Append(" INNER JOIN WFCLASS WF ON WF.idWfClass = W.idWfClass WHERE T.idTask = @idTask");
                    provider.AddParameter("@idTask", EDataType.Int, 0, iParentTaskId);
                    // Tables[0] is taken by position here, while the second query's result is
                    // taken by name.
                    DataTable taskInfo = provider.RunQuery(query.ToString(), "TASK").Tables[0];

                    // The case row carries literal values for the parent, task and workflow
                    // columns, which are overwritten below only when both queries returned rows.
                    StringBuilder query2 = new StringBuilder(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, -1 as idParentCase, -1 as idParentTask,  'xxxxx' as tskDisplayName, -1 as idWfClass, -1 as idWorkflow, 'xxxxx' as wfClsDisplayName, u.userName, u.fullName, CASES.casCreationDate ");
                    query2.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idCase = @iCaseId ");
                    provider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
                    // Both parameters were added to the same provider before this second RunQuery.
                    DataTable processInfo = provider.RunQuery(query2.ToString(), "PROCESS").Tables["PROCESS"];

                    // When either query is empty the case row, if any, is returned with the
                    // literal -1 and text values still in place.
                    if (processInfo.Rows.Count > 0 && taskInfo.Rows.Count > 0)
                    {
                        // The parent case is set to the case itself. For case 120 and task 45,
                        // idParentCase becomes 120 and idParentTask becomes 45.
                        processInfo.Rows[0]["idParentCase"] = iCaseId;
                        processInfo.Rows[0]["idParentTask"] = iParentTaskId;
                        // The task and workflow fields take the subprocess values from the first
                        // query, not those of the case's own parent process.
                        processInfo.Rows[0]["tskDisplayName"] = taskInfo.Rows[0]["tskDisplayName"];
                        processInfo.Rows[0]["idWfClass"] = taskInfo.Rows[0]["idWfClass"];
                        processInfo.Rows[0]["idWorkflow"] = taskInfo.Rows[0]["idWorkflow"];
                        processInfo.Rows[0]["wfClsDisplayName"] = taskInfo.Rows[0]["wfClsDisplayName"];
                    }
                    return processInfo;
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }
	}
}
