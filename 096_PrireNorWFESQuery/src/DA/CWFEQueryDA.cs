/*
 * Reads workflow definitions and case runtime data from the PrireNorDb ODS database and returns
 * them to callers as DataTables. Most public methods open their own data provider from the default
 * configuration, bind integer parameters, run a parameterized SQL statement and return the named
 * table from the result, so no connection or query state is shared between calls. The trail
 * methods go through a lazily located TransitionLogService instead, and one of three private
 * converters turns its list of log entries into a DataTable. Several case lookups read both WFCASE
 * and WFCASECL, or their VWBA views, so a case is found in either table. The class holds only a
 * disposal flag, so its methods can be called in any order.
 */
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using System;
using System.Data;
using System.Text;
using Prirenor.Injection;
using PrireNor.WFES.Query.DA.Ods;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Query.DA
{
    #region Class

    /// <summary>
    /// Summary description for CWFQueryDA.
    /// </summary>
    public class CWFEQueryDA : PrireNor.Defs.IWFEQueryDA, IDisposable
    {
        #region Fields

        /// <summary>
        /// Only Dispose reads and sets this flag. The query methods never check it, and they keep
        /// no other instance state.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the process class id of a case.
        /// </summary>
        /// <param name="iProcId">The i case id.</param>
        /// <returns></returns>
        public int getWFClassId(int iProcId)
        {
            // The catch only rethrows. A bare throw keeps the original stack trace, so callers
            // receive the ProviderException exactly as the provider raised it, and any other
            // exception type passes through without being caught.
            try
            {
                // Each call gets a new provider and disposes it when the using block ends, whether
                // the query returns or throws. Because of this, parameters added here cannot leak
                // into another method's query.
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // UNION combines the open-case table with WFCASECL and removes duplicates. A
                    // case present in only one table still yields its class id, and a case present
                    // in both with the same class yields one row.
                    StringBuilder SQL = new StringBuilder(" SELECT WFCLASS.idWfClass FROM WFCASE, WORKFLOW, WFCLASS WHERE WFCASE.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASE.idCase = @idCase ");
                    SQL.Append(" UNION SELECT WFCLASS.idWfClass FROM WFCASECL, WORKFLOW, WFCLASS WHERE WFCASECL.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASECL.idCase = @idCase ");

                    // The case id is bound as the @idCase parameter and not concatenated into the
                    // SQL text. Both branches of the UNION refer to this single parameter.
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                    // The scalar call returns one value from the combined result. When the case
                    // has no row in either table, the result is null or DBNull.
                    object result = dataProvider.RunQueryScalar(SQL.ToString());

                    // Both checks are needed: depending on the provider, a missing row can come
                    // back as null and a NULL column as DBNull.Value, and either would make the
                    // parse below fail.
                    if (result != null && result != DBNull.Value)
                    {
                        // The value is turned into a string and then parsed, so the conversion
                        // works whether the provider returns an int, a long or a decimal for the
                        // column. For example, a scalar of 7 becomes the string "7" and then the
                        // integer 7.
                        return int.Parse(result.ToString());
                    }

                    // Zero means no class was found for the case. Callers must treat 0 as "not
                    // found" and not as a real id.
                    return 0;
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the workflow id.
        /// </summary>
        /// <param name="iProcId">The i case id.</param>
        /// <returns></returns>
        public int getWorkflowId(int iProcId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // This query reads the VWBA_WFE views rather than the base tables. It uses
                    // UNION ALL, so a case visible in both views yields two rows, and only the
                    // scalar from the combined result is returned.
                    StringBuilder SQL = new StringBuilder(" SELECT WORKFLOW.idWorkflow FROM VWBA_WFE_WFCASE WFCASE, WORKFLOW, WFCLASS  WHERE WFCASE.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASE.idCase = @idCase ");
                    SQL.Append(" UNION ALL SELECT WORKFLOW.idWorkflow FROM VWBA_WFE_WFCASECL WFCASECL, WORKFLOW, WFCLASS WHERE WFCASECL.idWorkflow = WORKFLOW.idWorkflow AND WORKFLOW.idWFClass = WFCLASS.idWfClass AND WFCASECL.idCase = @idCase ");

                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                    // As in getWFClassId, the single scalar is converted through its string form.
                    object result = dataProvider.RunQueryScalar(SQL.ToString());

                    if (result != null && result != DBNull.Value)
                    {
                        return int.Parse(result.ToString());
                    }

                    // A result of 0 signals that neither view holds the case.
                    return 0;
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the phases data.
        /// </summary>
        /// <param name="iWorkflowId">The i workflow id.</param>
        /// <returns></returns>
        public DataTable getPhases(int iWorkflowId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // PHASE.* returns every phase column for the workflow. The join to WFCLASS
                    // keeps only phases whose workflow belongs to an existing class.
                    StringBuilder SQL = new StringBuilder(" SELECT PHASE.* FROM WFCLASS, WORKFLOW, PHASE WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass AND WORKFLOW.idWorkflow = PHASE.idWorkflow ");
                    // Ordering by DiagramXPos returns the phases from left to right as they sit on
                    // the diagram.
                    SQL.Append(" AND WORKFLOW.idWorkflow = @idWorkflow ORDER BY PHASE.DiagramXPos ");
                    dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
                    // The result is requested under the name "PHASE" and then read back by that
                    // same name. If the two strings differ, the lookup returns null.
                    return dataProvider.RunQuery(SQL.ToString(), "PHASE").Tables["PHASE"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the functional areas data.
        /// </summary>
        /// <param name="iWorkflowId">The i workflow id.</param>
        /// <returns></returns>
        public DataTable getFunctionalAreas(int iWorkflowId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // The query reads the position from FUNCTIONALAREAPOSITION, so the same
                    // functional area can have a different vertical position in each workflow.
                    StringBuilder SQL = new StringBuilder(" SELECT FUNCTIONALAREA.idFunctionalArea, FUNCTIONALAREA.faName, FUNCTIONALAREA.faDisplayName, FUNCTIONALAREA.faDescription, FUNCTIONALAREAPOSITION.DiagramYPos ");
                    SQL.Append(" FROM FUNCTIONALAREA, FUNCTIONALAREAPOSITION, WORKFLOW, WFCLASS WHERE FUNCTIONALAREA.idFunctionalArea = FUNCTIONALAREAPOSITION.idFunctionalArea AND FUNCTIONALAREAPOSITION.idWorkflow = WORKFLOW.idWorkflow ");
                    // Sorting by DiagramYPos returns the areas from top to bottom for the given
                    // workflow.
                    SQL.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass AND WORKFLOW.idWorkflow = @idWorkflow AND WORKFLOW.idWfClass = WFCLASS.idWfClass ORDER BY FUNCTIONALAREAPOSITION.DiagramYPos ");

                    dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
                    return dataProvider.RunQuery(SQL.ToString(), "FUNCTIONALAREA").Tables["FUNCTIONALAREA"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the tasks.
        /// </summary>
        /// <param name="iWorkflowId">The i workflow id.</param>
        /// <returns></returns>
        public DataTable getTasks(int iWorkflowId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // Besides all task columns, the query adds the id, display name and class id
                    // of the sub-workflow that the task points to through idSubWorkflow.
                    StringBuilder SQL = new StringBuilder(" SELECT t.*, wSub.idWorkflow subWorkflowId, wfSub.wfClsDisplayname subProcessDisplayName, wfSub.idWfClass subWfClassId ");
                    SQL.Append(" FROM TASK t INNER JOIN WORKFLOW w on w.idWorkflow = t.idWorkflow INNER JOIN WFCLASS wf on wf.idWfClass = w.idWfClass ");
                    // The outer joins keep tasks that have no sub-workflow. For such tasks,
                    // subWorkflowId, subProcessDisplayName and subWfClassId come back as DBNull.
                    SQL.Append(" LEFT OUTER JOIN WORKFLOW wSub on wSub.idWorkflow = t.idSubWorkflow LEFT OUTER JOIN WFCLASS wfSub on wfSub.idWfClass = wsub.idWfClass ");
                    // Tasks are sorted by X first and then by Y. Two tasks at X=100 with Y=50 and
                    // Y=20 come out as Y=20 first.
                    SQL.Append(" WHERE w.idWorkflow = @idWorkflow ORDER BY t.DiagramXPos, t.DiagramYPos ");
                    dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
                    return dataProvider.RunQuery(SQL.ToString(), "TASK").Tables["TASK"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the transitions.
        /// </summary>
        /// <param name="iWorkflowId">The i workflow id.</param>
        /// <returns></returns>
        public DataTable getTransitions(int iWorkflowId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // This query has no ORDER BY, so the database decides the row order of the
                    // transitions. Callers must not rely on it.
                    StringBuilder SQL = new StringBuilder(" SELECT TRANSITION.* FROM WFCLASS, WORKFLOW, TRANSITION WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                    SQL.Append(" AND WORKFLOW.idWorkflow = TRANSITION.idWorkflow AND WORKFLOW.idWorkflow = @idWorkflow ");

                    dataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iWorkflowId);
                    return dataProvider.RunQuery(SQL.ToString(), "TRANSITION").Tables["TRANSITION"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the transition nodes.
        /// </summary>
        /// <param name="iTransitionId">The i transition id.</param>
        /// <returns></returns>
        public DataTable getTransitionNodes(int iTransitionId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // The parameter is registered before the query runs. Its name must match the
                    // @iTransitionId placeholder exactly.
                    dataProvider.AddParameter("@iTransitionId", EDataType.Int, 0, iTransitionId);
                    // DiagramOrder sorts the diagram nodes of one transition, so callers can walk
                    // them in sequence to draw the transition's path.
                    return dataProvider.RunQuery(" SELECT TRANSITIONDIAGRAM.* FROM TRANSITIONDIAGRAM WHERE TRANSITIONDIAGRAM.idTransition = @iTransitionId ORDER BY DiagramOrder ", "NODES").Tables["NODES"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the general information from a process definition
        /// </summary>
        /// <param name="iWorkflowId">Workflow identifier</param>
        /// <returns></returns>
        public DataTable getProcessDefinitionInfo(int iWorkflowId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // All WFCLASS columns are returned together with a chosen set of WORKFLOW
                    // columns, including the version, the form ids and the workflow guid.
                    StringBuilder SQL = new StringBuilder(" SELECT WFCLASS.*, WORKFLOW.idWorkflow, WORKFLOW.wfVersion, WORKFLOW.wfCreationDate, WORKFLOW.wfEstimatedDuration, WORKFLOW.guidWorkflow, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm ");
                    SQL.Append(" FROM WORKFLOW, WFCLASS WHERE WORKFLOW.idWFClass = WFCLASS.idWFClass ");
                    SQL.Append(" AND WORKFLOW.idWorkflow = @iWorkflowId ");

                    dataProvider.AddParameter("@iWorkflowId", EDataType.Int, 0, iWorkflowId);
                    // The table is named "WFCLASS" even though it also carries WORKFLOW columns.
                    // Callers must look it up under that name.
                    return dataProvider.RunQuery(SQL.ToString(), "WFCLASS").Tables["WFCLASS"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the trail info.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getTrailInfo(int iCaseId)
        {
            // The lazy service locator resolves the TransitionLogService on first use. Its list
            // goes through the widest converter, which also includes user, area, location and
            // position columns.
            return TransitionTrailLogInfoToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.GetTrailInfo(iCaseId));
        }

        /// <summary>
        /// Gets the trail info without users.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getTrailInfoWithoutUsers(int iCaseId)
        {
            // The list from GetTrailInfoWithoutUsers is converted into the narrower ten-column
            // table, which holds only transition, work-item and task names and has no user
            // columns.
            return TransitionTrailLogWithInfoToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.GetTrailInfoWithoutUsers(iCaseId));
        }

        /// <summary>
        /// Gets the trail info without users.
        /// </summary>
        /// <param name="guid">The guid.</param>
        /// <returns></returns>
        public DataTable getTrailInfoWithoutUsers(Guid guid)
        {
            // This overload looks up the trail by a guid instead of a case id and produces the
            // same ten-column table as the int overload.
            return TransitionTrailLogWithInfoToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.GetTrailInfoWithoutUsers(guid));

        }


        /// <summary>
        /// Gets the current work items.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getCurrentWorkItems(int iCaseId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);
                    // This query reads VWBA_WFE_WORKITEM, while getFinalActivities and
                    // getClosedTasks read VWBA_WFE_WORKITEMCL. Each therefore sees a different set
                    // of a case's work items.
                    return dataProvider.RunQuery(" SELECT WORKITEM.* FROM VWBA_WFE_WORKITEM WORKITEM WHERE WORKITEM.idCase = @idCase ", "WORKITEM").Tables["WORKITEM"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the closed work items of the case's final activities.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getFinalActivities(int iCaseId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    StringBuilder SQL = new StringBuilder(" SELECT WICL.* FROM VWBA_WFE_WORKITEMCL WICL INNER JOIN TASK T ON T.idTask = WICL.idTask ");
                    // Only work items whose task type id is 6 or 17 are kept. The TASKTYPE join
                    // also drops work items whose task has no matching task type row.
                    SQL.Append(" INNER JOIN TASKTYPE TT ON TT.idTaskType = T.idTaskType WHERE WICL.idcase = @iCaseId AND TT.idTaskType IN (6, 17)");

                    dataProvider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
                    return dataProvider.RunQuery(SQL.ToString(), "WORKITEM").Tables["WORKITEM"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the closed tasks of the case.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getClosedTasks(int iCaseId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    dataProvider.AddParameter("@idcase", EDataType.Int, 0, iCaseId);
                    // Only the idTask column is returned, in entry-date order. A task that has
                    // more than one work item in the view appears once for each of them.
                    return dataProvider.RunQuery(" SELECT WICL.idTask FROM VWBA_WFE_WORKITEMCL WICL INNER JOIN TASK T ON T.idTask = WICL.idTask WHERE WICL.idcase = @idcase ORDER BY WICL.wiEntryDate", "WORKITEM").Tables["WORKITEM"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the trail users.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <param name="guidTask">The guid task.</param>
        /// <returns></returns>
        public DataTable getTrailUsers(int iCaseId, Guid guidTask)
        {
            // The service filters the trail by the case and a task guid, and the result goes
            // through the eight-column users converter.
            return TransitionTrailUsersToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.GetTrailUsers(iCaseId, guidTask));
        }

        /// <summary>
        /// Gets the work item assignee users.
        /// </summary>
        /// <param name="idWorkitem">The work item id.</param>
        /// <returns></returns>
        public DataTable getWorkItemAssignees(Int64 idWorkitem)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // Each row combines the assignment, all WFUSER columns and the user's area,
                    // location and organizational position details.
                    StringBuilder SQL = new StringBuilder(" Select ca.*, u.*, up.idPosition, a.areaDisplayName,  ");
                    SQL.Append(" l.locDisplayName, l.idParentLocation, l.guidLocation, op.posDisplayName, op.idParentPosition, op.guidPosition, a.guidArea ");
                    SQL.Append(" From CURRENTASSIGNEE ca Inner Join WFUSER u on u.idUser = ca.idUser Left outer Join AREA a on a.idArea = u.idArea Left outer Join LOCATION l on l.idLocation = u.idLocation ");
                    // The outer joins keep users who lack an area, a location or a position,
                    // filling those columns with DBNull. A user with two USERPOSITION rows
                    // produces two rows. The ca.deleted = 0 filter leaves out assignments marked
                    // as deleted.
                    SQL.Append(" Left outer Join USERPOSITION up on up.idUser = u.idUser Left outer Join ORGPOSITION op on op.idPosition = up.idPosition Where ca.idWorkItem= @idWorkitem and ca.deleted = 0 ");

                    // The work item id is an Int64, so it is bound as BigInt rather than Int,
                    // matching the parameter type.
                    dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                    return dataProvider.RunQuery(SQL.ToString(), "ASSIGNEE").Tables["ASSIGNEE"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }


        /// <summary>
        /// Gets the child processes.
        /// </summary>
        /// <param name="iParentCaseId">The i parent case id.</param>
        /// <param name="iParentTaskId">The i parent task id.</param>
        /// <returns></returns>
        public DataTable getChildrenProcesses(int iParentCaseId, int iParentTaskId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // The column list, including guidWFClass, follows the same shape as
                    // getProcessInfo, but in a different order.
                    StringBuilder SQL = new StringBuilder(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, CASES.idParentCase, CASES.idParentTask, t.tskDisplayName, WFCLASS.idWfClass, WORKFLOW.idWorkflow, WFCLASS.wfClsDisplayName,WFCLASS.guidWFClass, u.userName, u.fullName, CASES.casCreationDate ");
                    // SELECT * with UNION ALL requires WFCASE and WFCASECL to have matching column
                    // counts and compatible types. A child case is found whether it is open or
                    // closed.
                    SQL.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                    // The outer joins keep child cases that have no parent task row or no creator
                    // user. The unqualified idCreatorUser must stay unique across the joined
                    // tables, or the query becomes ambiguous.
                    SQL.Append(" LEFT JOIN TASK t on t.idTask = CASES.idParentTask LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idParentCase = @iParentCaseId AND CASES.idParentTask = @iParentTaskId ");

                    dataProvider.AddParameter("@iParentCaseId", EDataType.Int, 0, iParentCaseId);
                    dataProvider.AddParameter("@iParentTaskId", EDataType.Int, 0, iParentTaskId);

                    return dataProvider.RunQuery(SQL.ToString(), "PROCESS").Tables["PROCESS"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the process info.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns></returns>
        public DataTable getProcessInfo(int iCaseId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    // The columns match getChildrenProcesses, except that guidWFClass comes last.
                    // Callers that read by column name are not affected by the order.
                    StringBuilder SQL = new StringBuilder(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, CASES.idParentCase, CASES.idParentTask, t.tskDisplayName, WFCLASS.idWfClass, WORKFLOW.idWorkflow, WFCLASS.wfClsDisplayName, u.userName, u.fullName, CASES.casCreationDate, WFCLASS.guidWFClass ");
                    // Looking in both the open and the closed case tables lets this find a case in
                    // any state. A case present in both returns two rows.
                    SQL.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = CASES.idWorkflow ");
                    SQL.Append(" INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWfClass LEFT JOIN TASK t on t.idTask = CASES.idParentTask ");
                    SQL.Append(" LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idCase = @iCaseId ");

                    dataProvider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
                    return dataProvider.RunQuery(SQL.ToString(), "PROCESS").Tables["PROCESS"];
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the process info of a case inside a module.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <param name="iParentTaskId">The i parent task id.</param>
        /// <returns></returns>
        public DataTable getCaseInfoInsideModule(int iCaseId, int iParentTaskId)
        {
            try
            {
                using (IOdsDataProvider dataProvider = OdsDataProviderUtils.GetOdsDataProvider(EOdsType.PrireNorDb, CConfiguration.DefaultConfiguration))
                {
                    StringBuilder SQL = new StringBuilder();
                    // The first query resolves the parent task's sub-workflow: the task's display
                    // name and the sub-workflow's class, id and display name.
                    SQL.Append(" SELECT T.tskDisplayName, W.idWfClass, W.idWorkflow, WF.wfClsDisplayName FROM TASK T INNER JOIN WORKFLOW W ON T.idSubWorkflow = W.idWorkflow ");
                    SQL.Append(" INNER JOIN WFCLASS WF ON WF.idWfClass = W.idWfClass WHERE T.idTask = @idTask");

                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, iParentTaskId);
                    // The result is read by index 0, not by name, so the table name passed here
                    // does not matter for the lookup.
                    DataTable parentQuery = dataProvider.RunQuery(SQL.ToString(), "TASK").Tables[0];

                    // Setting Length to 0 empties the builder so that it can be reused for the
                    // second statement. Without this, the second query would be appended to the
                    // first.
                    SQL.Length = 0;
                    // The literal -1 and 'xxxxx' columns give the row the same column names as
                    // getProcessInfo. They act as placeholders that are overwritten below when the
                    // parent task resolves.
                    SQL.Append(" SELECT CASES.idCase, CASES.radNumber, CASES.idCaseState, -1 as idParentCase, -1 as idParentTask,  'xxxxx' as tskDisplayName, -1 as idWfClass, -1 as idWorkflow, 'xxxxx' as wfClsDisplayName, u.userName, u.fullName, CASES.casCreationDate ");
                    SQL.Append(" FROM (SELECT * FROM WFCASE UNION ALL SELECT * FROM WFCASECL) CASES LEFT JOIN WFUSER u on u.idUser = idCreatorUser WHERE CASES.idCase = @iCaseId ");

                    // This call adds @iCaseId to the same provider that already received @idTask
                    // for the first query.
                    dataProvider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
                    DataTable process = dataProvider.RunQuery(SQL.ToString(), "PROCESS").Tables["PROCESS"];

                    // If result exists, update fields needed, so transition can detect it is a subprocess from a parent        
                    if (process.Rows.Count > 0 && parentQuery.Rows.Count > 0)
                    {
                        // Only the first row is changed. For case 10 and parent task 5, the row
                        // gets idParentCase 10, idParentTask 5, and task 5's sub-workflow names
                        // and ids in place of the placeholders.
                        process.Rows[0]["idParentCase"] = iCaseId;
                        process.Rows[0]["idParentTask"] = iParentTaskId;
                        process.Rows[0]["tskDisplayName"] = parentQuery.Rows[0]["tskDisplayName"];
                        process.Rows[0]["idWfClass"] = parentQuery.Rows[0]["idWfClass"];
                        process.Rows[0]["idWorkflow"] = parentQuery.Rows[0]["idWorkflow"];
                        process.Rows[0]["wfClsDisplayName"] = parentQuery.Rows[0]["wfClsDisplayName"];
                    }

                    // If the case or the parent task was not found, the -1 and 'xxxxx'
                    // placeholders remain in the returned row, or the table comes back empty.
                    return process;
                }
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Transitions trail users to data table.
        /// </summary>
        /// <param name="listAsignation">The list assignation.</param>
        /// <returns></returns>
        private DataTable TransitionTrailUsersToDataTable(System.Collections.Generic.List<TransitionTrailLogInfo> listAsignation)
        {

            // Creates data table
            DataTable dtTRAILINFO = new DataTable("TRAILINFO");
            // Define columns
            dtTRAILINFO.Columns.Add("idTransitionLog", typeof(long));
            // Rows.Add fills columns by position, so the values in the ForEach must keep this
            // exact column order. Adding a column here needs a value added at the same position
            // below.
            dtTRAILINFO.Columns.Add("guidTaskFrom", typeof(Guid));
            dtTRAILINFO.Columns.Add("guidTaskTo", typeof(string));
            dtTRAILINFO.Columns.Add("iduser", typeof(int));
            dtTRAILINFO.Columns.Add("fullName", typeof(string));
            dtTRAILINFO.Columns.Add("userName", typeof(string));
            dtTRAILINFO.Columns.Add("domain", typeof(string));
            dtTRAILINFO.Columns.Add("idWorkItemState", typeof(int));

            // An empty list yields a table with all eight columns and no rows. A null list throws
            // before any row is added.
            listAsignation.ForEach(info =>
            {
                //Add new rows
                dtTRAILINFO.Rows.Add(
                    info.IdTransitionLog,
                    info.GuidTaskFrom,
                    info.GuidTaskTo,
                    info.IdUser,
                    info.FullName,
                    info.UserName,
                    info.Domain,
                    info.TrDefaultOption
                    );
            });

            return dtTRAILINFO;
        }

        /// <summary>
        /// Transitions trail log with info to data table.
        /// </summary>
        /// <param name="listAsignation">The list assignation.</param>
        /// <returns></returns>
        private DataTable TransitionTrailLogWithInfoToDataTable(System.Collections.Generic.List<TransitionTrailLogInfo> listAsignation)
        {
            // Creates data table
            DataTable dtTRAILINFO = new DataTable("TRAILINFO");
            // Define columns
            dtTRAILINFO.Columns.Add("guidTRansition", typeof(Guid));
            // These ten columns are matched one to one, by position, with the ten values added in
            // the ForEach below.
            dtTRAILINFO.Columns.Add("idTransitionLog", typeof(long));
            dtTRAILINFO.Columns.Add("idWorkItemFrom", typeof(long));
            dtTRAILINFO.Columns.Add("idWorkItemTo", typeof(long));
            dtTRAILINFO.Columns.Add("tlEntryDate", typeof(DateTime));
            dtTRAILINFO.Columns.Add("guidTaskFrom", typeof(Guid));
            dtTRAILINFO.Columns.Add("tskNameFrom", typeof(string));
            dtTRAILINFO.Columns.Add("guidTaskTo", typeof(Guid));
            dtTRAILINFO.Columns.Add("idTaskTo", typeof(int));
            dtTRAILINFO.Columns.Add("tskNameTo", typeof(string));

            // Each log entry becomes one row. The values are converted to the column types when
            // added, so a value that cannot be converted makes Rows.Add throw.
            listAsignation.ForEach(info =>
            {
                //Add new rows
                dtTRAILINFO.Rows.Add(
                        info.GuidTransition,
                        info.IdTransitionLog,
                        info.IdWorkItemFrom,
                        info.IdWorkItemTo,
                        info.TlEntryDate,
                        info.GuidTaskFrom,
                        info.TskNameFrom,
                        info.GuidTaskTo,
                        info.IdTaskTo,
                        info.TskNameTo

                    );
            });

            return dtTRAILINFO;
        }

        /// <summary>
        /// Transitions trail log info to data table.
        /// </summary>
        /// <param name="listAsignation">The list assignation.</param>
        /// <returns></returns>
        private DataTable TransitionTrailLogInfoToDataTable(System.Collections.Generic.List<TransitionTrailLogInfo> listAsignation)
        {
            // Creates data table
            DataTable dtTRAILINFO = new DataTable("TRAILINFO");
            // Define columns
            dtTRAILINFO.Columns.Add("idTransition", typeof(int));
            // This is the widest converter, with 42 columns. Its value list below must stay at the
            // same count and order.
            dtTRAILINFO.Columns.Add("trName", typeof(string));
            dtTRAILINFO.Columns.Add("trDisplayName", typeof(string));
            dtTRAILINFO.Columns.Add("trDescription", typeof(string));
            dtTRAILINFO.Columns.Add("idTaskFrom", typeof(int));
            dtTRAILINFO.Columns.Add("idTaskTo", typeof(int));
            dtTRAILINFO.Columns.Add("idWorkflow", typeof(int));
            dtTRAILINFO.Columns.Add("guidTransition", typeof(Guid));
            dtTRAILINFO.Columns.Add("DiagramXPos", typeof(int));
            dtTRAILINFO.Columns.Add("DiagramYPos", typeof(int));
            dtTRAILINFO.Columns.Add("DiagramWidth", typeof(int));
            dtTRAILINFO.Columns.Add("DiagramHeight", typeof(int));
            dtTRAILINFO.Columns.Add("trDefaultOption", typeof(int));
            dtTRAILINFO.Columns.Add("idTransitionType", typeof(int));
            dtTRAILINFO.Columns.Add("dplyTransition", typeof(int));
            dtTRAILINFO.Columns.Add("trStartPort", typeof(int));
            dtTRAILINFO.Columns.Add("trEndPort", typeof(int));
            dtTRAILINFO.Columns.Add("idErrorCode", typeof(int));
            dtTRAILINFO.Columns.Add("idTransitionLog", typeof(long));
            dtTRAILINFO.Columns.Add("idWorkItemFrom", typeof(long));
            dtTRAILINFO.Columns.Add("idWorkItemTo", typeof(long));
            dtTRAILINFO.Columns.Add("idCase", typeof(int));
            dtTRAILINFO.Columns.Add("tlEntryDate", typeof(DateTime));
            dtTRAILINFO.Columns.Add("iduser", typeof(int));
            dtTRAILINFO.Columns.Add("fullName", typeof(string));
            dtTRAILINFO.Columns.Add("userName", typeof(string));
            dtTRAILINFO.Columns.Add("domain", typeof(string));
            dtTRAILINFO.Columns.Add("idPosition", typeof(int));
            dtTRAILINFO.Columns.Add("areaDisplayName", typeof(string));
            dtTRAILINFO.Columns.Add("guidArea", typeof(Guid));
            dtTRAILINFO.Columns.Add("locDisplayName", typeof(string));
            dtTRAILINFO.Columns.Add("idParentLocation", typeof(int));
            dtTRAILINFO.Columns.Add("guidLocation", typeof(Guid));
            dtTRAILINFO.Columns.Add("posDisplayName", typeof(string));
            dtTRAILINFO.Columns.Add("idParentPosition", typeof(int));
            dtTRAILINFO.Columns.Add("guidPosition", typeof(Guid));
            dtTRAILINFO.Columns.Add("tskNameFrom", typeof(string));
            // IdTaskFromTask and IdTaskToTask are filled from the same IdTaskFrom and IdTaskTo
            // values as the idTaskFrom and idTaskTo columns, so each pair holds identical numbers.
            dtTRAILINFO.Columns.Add("IdTaskFromTask", typeof(int));
            dtTRAILINFO.Columns.Add("guidTaskFrom", typeof(Guid));
            dtTRAILINFO.Columns.Add("guidTaskTo", typeof(Guid));
            dtTRAILINFO.Columns.Add("IdTaskToTask", typeof(int));
            dtTRAILINFO.Columns.Add("tskNameTo", typeof(string));

            // The values follow the column order exactly. For example, IdUserTo fills the iduser
            // column at position 24, and TrendPort fills trEndPort.
            listAsignation.ForEach(info =>
            {
                //Add new rows
                dtTRAILINFO.Rows.Add(
                        info.IdTransitionTr,
                        info.TrName,
                        info.TrDisplayname,
                        info.TrDescription,
                        info.IdTaskFrom,
                        info.IdTaskTo,
                        info.IdWorkFlow,
                        info.GuidTransition,
                        info.DiagramXpos,
                        info.DiagramYpos,
                        info.DiagramWidth,
                        info.DiagramHeight,
                        info.TrDefaultOption,
                        info.IdTransitionTypeTrans,
                        info.DplyTransition,
                        info.TrStartPort,
                        info.TrendPort,
                        info.IdErrorCode,
                        info.IdTransitionLog,
                        info.IdWorkItemFrom,
                        info.IdWorkItemTo,
                        info.IdCase,
                        info.TlEntryDate,
                        info.IdUserTo,
                        info.FullName,
                        info.UserName,
                        info.Domain,
                        info.IdPosition,
                        info.AreaDisplayName,
                        info.GuidArea,
                        info.LocDisplayName,
                        info.IdParentLocation,
                        info.GuidLocation,
                        info.PosDisplayName,
                        info.IdParentPosition,
                        info.GuidPosition,
                        info.TskNameFrom,
                        info.IdTaskFrom,
                        info.GuidTaskFrom,
                        info.GuidTaskTo,
                        info.IdTaskTo,
                        info.TskNameTo
                        );
            });

            return dtTRAILINFO;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the resources
        /// </summary>
        public void Dispose()
        {
            // Dispose only sets the flag, because every provider is already disposed inside its
            // own method. Calling it again does nothing.
            if (!disposed)
                disposed = true;
        }

        #endregion
    }

    #endregion
}
