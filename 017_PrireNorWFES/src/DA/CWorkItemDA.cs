/*
 * Reads and writes workflow work item data: assignee rows in CURRENTASSIGNEE; WORKITEM columns
 * such as state, durations, estimated and solution dates, multi-instance counters and the share
 * flag; and work item lists for plans and ad hoc tasks. Most methods get a fresh data provider,
 * either through WFEDataExtensions.ExecuteQueryAndProcessException with a lambda or from
 * CDataServiceFactory. They bind named parameters and run SQL text or a stored procedure; a method
 * that creates the provider itself also disposes it. Provider failures are mostly rethrown as
 * DataAccessException carrying AccessingTablesDatabaseErrorOccurred. Several methods choose their
 * SQL by ProviderType, giving MSOleDb one statement or procedure and other providers another. Past
 * assignees come from an assignation log service rather than a query, reshaped into the same
 * ASSIGNEE table form the loaders return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.Injection;
using PrireNor.Defs;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.Web.Interfaces.AdhocProcesses.Model;
using PrireNor.Web.Interfaces.Plans.Model;
using PrireNor.WFES.ExceptionManagement.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces;
using Prirenor.Interfaces.AssignationLog;
using ENumberError = PrireNor.Defs.BaseApplicationException.ENumberError;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Has no fields: each method works only from its arguments and the database, so calls share
    /// nothing but the database itself.
    /// </summary>
    public class CWorkItemDA
    {
        public CWorkItemDA()
        {
        }

        /// <summary>
        /// Assigns a user (may be a group) to the given workitem
        /// Replaces previously assigned users
        /// </summary>
        /// <param name="idWorkitem">Id of the workitem to set assignee</param>
        /// <param name="iUserId">the user to be assigned to this workitem. If this id represents a group, all members of that group will be assigned to this workiem</param>		
        public void setAssignee(long idWorkitem, int iUserId, int iTaskTypeId, bool bReplace)
        {
            // Filled inside the lambda from the count query below, and it decides which of the two
            // paths runs.
            bool bUserPreviouslyAssigned;
            // Makes the user an assignee of the work item in one of two ways: when any
            // CURRENTASSIGNEE row already links them, a soft-deleted row is revived; when none
            // does, spBA_WFE_setassignee is called. iTaskTypeId reaches only the procedure path,
            // and the procedure receives @clearLog as false whatever bReplace holds.
            WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                var sbSelect = new StringBuilder(
                    " SELECT Count(*) FROM CURRENTASSIGNEE WHERE idWorkItem=@idWorkItem AND idUser=@idUser");

                _oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                _oDataProvider.AddParameter(@"@idUser", EDataType.Int, 0, iUserId);

                // Count(*) includes rows with Deleted=1, so a user whose row was soft-deleted by
                // clearCurrentAssignees takes the UPDATE path below, not the procedure; for
                // example, one deleted row gives a count of 1 and that row is revived.
                bUserPreviouslyAssigned = Convert.ToInt32(_oDataProvider.RunQueryScalar(sbSelect.ToString())) > 0;

                if (bUserPreviouslyAssigned)
                {
                    // Only a row with Deleted=1 changes; when the row is already active the UPDATE
                    // matches nothing, so assigning an already assigned user leaves the table as
                    // it was.
                    sbSelect = new StringBuilder(
                        " UPDATE CURRENTASSIGNEE SET Deleted = 0 WHERE idWorkItem=@idWorkItem AND idUser=@idUser AND Deleted=1"
                    );

                    _oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                    _oDataProvider.AddParameter(@"@idUser", EDataType.Int, 0, iUserId);
                    _oDataProvider.RunQuery(sbSelect.ToString());
                    // Leaves the lambda, so the stored procedure below runs only when the count
                    // was zero.
                    return;
                }

                // Reached only for a user with no CURRENTASSIGNEE row for this work item; the work
                // item, user and task type go to spBA_WFE_setassignee.
                _oDataProvider.AddParameter(@"idWorkItem", EDataType.Int, 0, idWorkitem);
                _oDataProvider.AddParameter(@"idUser", EDataType.Int, 4, iUserId);
                _oDataProvider.AddParameter(@"idTaskType", EDataType.Int, 4, iTaskTypeId);
                _oDataProvider.AddParameter(@"@clearLog", EDataType.Boolean, 1, false);
                _oDataProvider.RunProc("spBA_WFE_setassignee");
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }

        /// <summary>
        /// Removes every CURRENTASSIGNEE row of the work item outright, active or soft-deleted,
        /// whereas clearCurrentAssignees only marks rows with DELETED = 1 and leaves them for
        /// setAssignee to revive.
        /// </summary>
        public void deleteAsigneesByWorkitem(long idWorkitem)
        {
            WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                var sbSelect = new StringBuilder(" DELETE FROM CURRENTASSIGNEE WHERE idWorkItem =@idWorkItem");

                _oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);

                // The DELETE goes through RunQueryScalar and its return value is ignored, so no
                // count of removed rows reaches the caller.
                _oDataProvider.RunQueryScalar(sbSelect.ToString());
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }



        /// <summary>
        /// Takes a string with comma separated list of user ids, inserts table of workitems and table of users using those ids as source of the inserts
        /// </summary>
        /// <param name="idWorkitem">The workitem to be assigned</param>
        /// <param name="sUsersClause">A string with comma separated list of user ids</param>
        public void setAssignee_multiUser(long idWorkitem, string sUsersClause, int iTaskTypeId, bool bReplace)
        {
            // Assigns many users at once by splitting the comma-separated id list into pieces of
            // at most 999 characters and calling spBA_WFE_setassignee_mu once per piece on the
            // same provider. bReplace is passed as @clearLog on every call, not only the first. A
            // null sUsersClause fails with NullReferenceException at the Length check, which the
            // ProviderException handler does not catch.
            IDataProvider oDataProvider = null;
            try
            {
                // Created here so that one provider serves every chunk of the loop; the finally
                // block disposes it even when a chunk fails part way, after earlier chunks have
                // already run.
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                //Need to separate users in groups of 1000 because odifferent oracle restrictions (#_of_columns_in_insert, #_of_rows_in_insert...)
                var done = false;
                var remainingUsersClause = sUsersClause;
                // The loop ends after the first remainder of 999 characters or fewer is sent; an
                // empty clause gives one call with an empty string.
                while (!done)
                {
                    var userClause = string.Empty;
                    if (remainingUsersClause.Length > 999)
                    {
                        // Searches backwards from index 999 for a comma, so the piece ends just
                        // before that comma and no id is cut in half. Example: with 1500
                        // characters and the last comma at or before index 999 sitting at 996, the
                        // piece is characters 0 to 995, and the remainder starts at 997 and is 503
                        // characters long, which the next pass sends whole.
                        var lastCommaPos = remainingUsersClause.LastIndexOf(",", 999);
                        // Precondition: a comma must occur within the first 1000 characters of
                        // what remains; with none, LastIndexOf returns -1 and Substring throws
                        // ArgumentOutOfRangeException.
                        userClause = remainingUsersClause.Substring(0, lastCommaPos);
                        // Skips the comma itself, so the next piece starts with an id.
                        remainingUsersClause = remainingUsersClause.Substring(lastCommaPos + 1);
                    }
                    else
                    {
                        userClause = remainingUsersClause;
                        done = true;
                    }

                    oDataProvider.AddParameter("idWorkItem", EDataType.Int, 0, idWorkitem);
                    // The declared size of 1000 covers the chunk limit above, since each piece is
                    // at most 999 characters.
                    oDataProvider.AddParameter("idUsersClause", EDataType.VarChar, 1000, userClause);
                    oDataProvider.AddParameter("idTaskType", EDataType.Int, 4, iTaskTypeId);
                    oDataProvider.AddParameter("@clearLog", EDataType.Boolean, 1, bReplace);
                    // Parameters are added anew on each pass before the procedure runs, so every
                    // chunk carries the same work item, task type and clearLog value with its own
                    // user list.
                    oDataProvider.RunProc("spBA_WFE_setassignee_mu");
                }
            }
            catch (ProviderException dirEx)
            {
                // Only provider errors are wrapped; the original exception becomes the inner
                // exception and its message is reused.
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Soft-deletes every assignee of the work item by setting DELETED = 1. The rows stay in
        /// CURRENTASSIGNEE, which lets setAssignee revive a user instead of calling its procedure.
        /// </summary>
        public void clearCurrentAssignees(long iWorkItemId)
        {
            WFEDataExtensions.ExecuteQueryAndProcessException((dataProvider) =>
            {
                var sSql = " UPDATE CURRENTASSIGNEE SET DELETED = 1  WHERE idWorkItem = ?";
                dataProvider.AddParameter("@idWorkitem", EDataType.Int, 0, iWorkItemId);
                dataProvider.RunQuery(sSql);
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }

        /// <summary>
        /// Returns the view rows for one work item in a DataTable named ASSIGNEE, with whatever
        /// columns VWBA_WFE_CURRENTASSIGNEE exposes; the lambda's value is handed back through
        /// ExecuteQueryAndProcessException.
        /// </summary>
        public DataTable loadAssignees(long idWorkitem)
        {
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                var sbSelect = new StringBuilder(
                    " SELECT * FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idWorkItem = @idWorkItem"
                );

                _oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                // RunQuery names the result table ASSIGNEE, and the same name picks it out of the
                // returned DataSet.
                return _oDataProvider.RunQuery(sbSelect.ToString(), "ASSIGNEE").Tables["ASSIGNEE"];
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }

        /// <summary>
        /// Returns the number of current pending workitems for an user
        /// </summary>
        /// <param name="idUser">The Id of the user</param>
        /// <returns>The number of current pending workitems</returns>
        public static long GetCurrentWorkitemsCount(int idUser)
        {
            // Static, unlike the rest of the class, so callers need no instance. Counts view rows
            // for the user whose work item belongs to a task of one of the listed task types and
            // to a case with hasCaseNumber = 1 in one of the listed states; a user with no such
            // items gets 0.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                var sbSelect = new StringBuilder("SELECT COUNT(*) FROM VWBA_WFE_CURRENTASSIGNEE ca ");
                sbSelect.Append("INNER JOIN VWBA_WFE_WORKITEM wi ON wi.idWorkitem = ca.idWorkitem ");
                // The task-type ids here and the case-state ids below are fixed in the SQL text,
                // so changing which work items count means editing these lists.
                sbSelect.Append("INNER JOIN VWBA_TASK t ON t.idTask = wi.idTask AND t.idTaskType IN (2, 21, 39, 43, 23)  ");
                sbSelect.Append("INNER JOIN VWBA_WFE_WFCASE WFCASE on wi.idCase = WFCASE.idCase ");
                sbSelect.Append("WHERE WFCASE.hasCaseNumber = 1 and WFCASE.IDCASESTATE IN (6, 1, 2) ");
                sbSelect.Append("and ca.idUser = @idUser");

                _oDataProvider.AddParameter(@"idUser", EDataType.Int, 4, idUser);

                // COUNT(*) yields a single value, converted to long to match the return type.
                return Convert.ToInt64(_oDataProvider.RunQueryScalar(sbSelect.ToString()));
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }

        /// <summary>
        /// Takes a sbDerivationText with SELECTs to get assignee of the workitems that meet the given agenda criteria
        /// </summary>
        /// <returns>String with a SELECT to get assignee of the workitems</returns>
        private string GetWorkitemIdsQuery(IDataProvider _oDataProvider)
        {
            // Builds SQL text, not a result: a query for the work item ids of the case with
            // @radNumber, made of three SELECTs joined by UNION ALL. The first takes open work
            // items (wiClosed = 0). The second takes closed WORKITEM rows whose asynchronous run
            // is still processing, on a task flagged asynchronous with feedback shown. The third
            // takes the same asynchronous rows from WORKITEMCL, with no wiClosed test. The caller
            // must bind @radNumber before running it.
            var selectWithNoLockKeyword = _oDataProvider.DatabaseProperties.SelectWithNoLock;

            // The template has no {0} placeholder, so the string.Format calls below with 0 and 1
            // return it unchanged and each branch selects only the id.
            var selectWorkitemIdStatement = @" SELECT WORKITEM.idWorkItem ";

            var workitemIdsQuery = new StringBuilder();

            // Get workitem ids of work items that are pending and are from processes in the agenda criteria
            workitemIdsQuery.Append(string.Format(selectWorkitemIdStatement, @"0"));
            // The provider's SelectWithNoLock text follows each table name, which is why this
            // method needs the provider at all; its content depends on the database behind the
            // provider.
            workitemIdsQuery.AppendFormat(@" FROM WORKITEM {0}", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" WHERE WFCASE.radnumber = @radNumber  ");
            
            workitemIdsQuery.Append(@" AND WORKITEM.wiClosed = 0 ");
            //Uniting workitem ids 
            workitemIdsQuery.Append(@" UNION ALL ");
            //Adding asynchronous tasks that are closed and are from processes in the agenda criteria
            workitemIdsQuery.Append(string.Format(selectWorkitemIdStatement, @"1"));
            workitemIdsQuery.AppendFormat(@" FROM WORKITEM {0} ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" WHERE WFCASE.radnumber = @radNumber  ");
            workitemIdsQuery.Append(@" AND WORKITEM.wiClosed = 1 ");
            // Only asynchronous work items still marked as processing qualify, so a closed
            // ordinary work item is excluded from this branch.
            workitemIdsQuery.Append(@" AND ASYNCHWORKITEM.awProcessing = 1 ");
            workitemIdsQuery.Append(@" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");
            // UNION ALL keeps an id that appears in more than one branch; inside the caller's IN
            // list a repeated id does not change the result.
            workitemIdsQuery.Append(@" UNION ALL ");
            //Adding asynchronous tasks that are from historical workitems and are from processes in the agenda criteria
            workitemIdsQuery.Append(string.Format(selectWorkitemIdStatement, @"1"));
            // WORKITEMCL is aliased as WORKITEM so the join and filter text can match the second
            // branch word for word.
            workitemIdsQuery.AppendFormat(@" FROM WORKITEMCL WORKITEM {0} ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", selectWithNoLockKeyword);
            workitemIdsQuery.AppendFormat(@" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", selectWithNoLockKeyword);
            // @radNumber appears again here; loadAssigneesWithRadNumber adds a single binding for
            // that name.
            workitemIdsQuery.AppendFormat(@" WHERE WFCASE.radnumber = @radNumber  ");
            workitemIdsQuery.Append(@" AND ASYNCHWORKITEM.awProcessing = 1 ");
            workitemIdsQuery.Append(@" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

            return workitemIdsQuery.ToString();
        }


        /// <summary>
        /// Returns the assignee rows of every work item of the case, joining the view to WORKITEM
        /// on idWorkitem and filtering on WORKITEM.idCase. Only the view's columns are selected, so
        /// the ASSIGNEE table has the same shape as the one loadAssignees returns.
        /// </summary>
        public DataTable loadAssigneesWithProcId(int idCase)
        {
            IDataProvider oDataProvider = null;
            try
            {
                // Each call gets its own provider, disposed in finally; only ProviderException is
                // wrapped.
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSelect = new StringBuilder("SELECT CURRENTASSIGNEE.* FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE inner join WORKITEM on currentAssignee.idWorkitem = workitem.idWorkitem WHERE workitem.idCase = @idCase");

                oDataProvider.AddParameter(@"@idCase", EDataType.Int, 4, idCase);

                return oDataProvider.RunQuery(sbSelect.ToString(), "ASSIGNEE").Tables["ASSIGNEE"];
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }


        /// <summary>
        /// Returns the assignee rows for every work item chosen by GetWorkitemIdsQuery for the
        /// given rad number, with that query placed inside IN (...).
        /// </summary>
        public DataTable loadAssigneesWithRadNumber(string procRadNumber)
        {
            IDataProvider oDataProvider = null;
            try
            {
                // The provider has to exist before the SQL is built, because GetWorkitemIdsQuery
                // reads its no-lock keyword.
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSelect = new StringBuilder(
                    " SELECT * FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idWorkItem in (" + GetWorkitemIdsQuery(oDataProvider) + " )");

                // A single @radNumber binding is added, although the inner query uses the name in
                // all three branches; the declared size is 40 characters.
                oDataProvider.AddParameter(@"@radNumber", EDataType.VarChar, 40, procRadNumber);

                return oDataProvider.RunQuery(sbSelect.ToString(), "ASSIGNEE").Tables["ASSIGNEE"];
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads no table here: it asks the AssignationLogService, resolved through
        /// ServiceLocator.GlobalLazyComponentForLegacyCode, for the past assignees of iProcessId
        /// and converts the list to a DataTable.
        /// </summary>
        public DataTable getPastAssignees(int iProcessId)
        {
            List<AssignationLogInfo> listAsignation = ServiceLocator.GlobalLazyComponentForLegacyCode<
                PrireNor.Log.Loggers.Assignation.AssignationLogService>.Service.GetPastAssignees(iProcessId);
            
            return AssignationLogInfoToDataTable(listAsignation);
        }

        /// <summary>
        /// Produces a table named ASSIGNEE, as the loaders do, with only an idUser column and one
        /// row per list entry. A user logged several times gives several rows, an empty list gives
        /// an empty table, and a null list throws NullReferenceException at ForEach.
        /// </summary>
        private DataTable AssignationLogInfoToDataTable(List<AssignationLogInfo> listAsignation)
        {
            var dt = new DataTable("ASSIGNEE");
            dt.Columns.Add("idUser", typeof(int));
            listAsignation.ForEach(info =>
            {
                dt.Rows.Add(info.IdUser);
            });
            return dt;
        }        

        /// <summary>
        /// Persists internal variables od the WorkItem object 
        /// </summary>
        /// <param name="iProcId">iProcId</param>
        /// <param name="iTaskId">iTaskId</param>
        /// <param name="idWorkitem">idWorkitem</param>
        /// <param name="wiState">wiState</param>
        /// <param name="iDuration">iDuration</param>
        /// <param name="dtEstimatedSolutionDate">dtEstimatedSolutionDate</param>
        /// <param name="iMultiInstanceCurrentCount">iMultiInstanceCurrentCount</param>
        /// <param name="iMultiInstanceCountToWaitFor">iMultiInstanceCountToWaitFor</param>
        /// <param name="iExtendedDuration">iExtendedDuration</param>
        /// <param name="dtExtendedEstimatedSolutionDate">dtEstimatedSolutionDate</param>
        public void persistWorkItem(int iProcId, int iTaskId, long idWorkitem, EWorkItemState wiState, int iDuration,
            DateTime dtEstimatedSolutionDate, int iMultiInstanceCurrentCount, int iMultiInstanceCountToWaitFor, int iExtendedDuration,
            DateTime dtExtendedEstimatedSolutionDate, int iMultiInstanceEnded, long idParentMultiInstanceWorkItem)
        {
            // Writes the work item's runtime values to its WORKITEM row with one UPDATE whose SET
            // list is assembled in parts. The extended-duration columns are added only when
            // ExtendedDurationSupported is set, and wiParentMIId only when
            // idParentMultiInstanceWorkItem is positive. iProcId and iTaskId do not reach the
            // statement.
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSql = new StringBuilder();
                sbSql.Append(@" UPDATE WORKITEM ");
                // Ends with a comma because more assignments follow in every case: the
                // extended-duration pair, the fixed pair appended next, or both.
                sbSql.Append(@" " +
                                                @" SET idWorkItemState = @idWorkItemState, " +
                                                @" wiDuration = @wiDuration, " +
                                                @" wiEstimatedSolutionDate = @wiEstimatedSolutionDate, " +
                                                @" wiSubProcMICurrCount = @wiSubProcMICurrCount, ");

                // Checked here and again when parameters are bound; the columns and the parameters
                // stay in step only while both reads give the same value.
                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    sbSql.Append(
                        @" " +
                                                  @" wiExtDuration = @wiExtDuration, " +
                                                  @" wiExtEstimatedSolutionDate = @wiExtEstimatedSolutionDate, ");
                }

                // Closes the base SET list without a trailing comma, so the optional parent
                // assignment below begins with its own comma.
                sbSql.Append(@" " +
                                                   @" wiSubProcMICountToWaitFor = @wiSubProcMICountToWaitFor, " +
                                                   @" wiMultiInstanceEnded = @wiMultiInstanceEnded ");

                // A zero or negative id leaves wiParentMIId unchanged in the table. Example: 0
                // leaves the text ending in wiMultiInstanceEnded = @wiMultiInstanceEnded WHERE
                // idWorkItem = @idWorkItem, while 15 inserts , wiParentMIId =
                // @wiParentMultiInstanceWIId before the WHERE.
                if (idParentMultiInstanceWorkItem > 0)
                {
                    sbSql.Append(@", wiParentMIId = @wiParentMultiInstanceWIId ");
                    oDataProvider.AddParameter("@wiParentMultiInstanceWIId", EDataType.Int, 0, idParentMultiInstanceWorkItem);
                }
                sbSql.Append(@" WHERE idWorkItem = @idWorkItem ");

                oDataProvider.AddParameter(@"@idWorkItemState", EDataType.Int, 0, (int)wiState);
                oDataProvider.AddParameter(@"@wiDuration", EDataType.Int, 0, iDuration);
                // The fourth argument is true only when the date is DateTime.MinValue, so an unset
                // date reaches the provider flagged apart from real dates.
                oDataProvider.AddParameter(@"@wiEstimatedSolutionDate", EDataType.DateTime, 0, dtEstimatedSolutionDate == DateTime.MinValue, dtEstimatedSolutionDate);
                oDataProvider.AddParameter(@"@wiSubProcMICurrCount", EDataType.Int, 0, iMultiInstanceCurrentCount);

                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    oDataProvider.AddParameter(@"@wiExtDuration", EDataType.Int, 0, iExtendedDuration);
                    oDataProvider.AddParameter(@"@wiExtEstimatedSolutionDate", EDataType.DateTime, 0, dtExtendedEstimatedSolutionDate == DateTime.MinValue, dtExtendedEstimatedSolutionDate);
                }
                oDataProvider.AddParameter(@"@wiSubProcMICountToWaitFor", EDataType.Int, 0, iMultiInstanceCountToWaitFor);
                oDataProvider.AddParameter(@"@wiMultiInstanceEnded", EDataType.Int, 0, iMultiInstanceEnded);
                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                // An id with no WORKITEM row matches nothing, and nothing here checks how many
                // rows changed.
                oDataProvider.RunQuery(sbSql.ToString());
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Persists internal variables od the WorkItem object 
        /// </summary>
        /// <param name="iProcId">iProcId</param>
        /// <param name="iTaskId">iTaskId</param>
        /// <param name="idWorkitem">idWorkitem</param>
        /// <param name="wiState">wiState</param>
        /// <param name="iDuration">iDuration</param>
        /// <param name="dtEstimatedSolutionDate">dtEstimatedSolutionDate</param>
        /// <param name="iExtendedDuration">iExtendedDuration</param>
        /// <param name="dtExtendedEstimatedSolutionDate">dtEstimatedSolutionDate</param>
        public void persistWorkItemAndClose(int iProcId, int iTaskId, long idWorkitem, EWorkItemState wiState, int iDuration,
            DateTime dtEstimatedSolutionDate, int iMultiInstanceCurrentCount, int iMultiInstanceCountToWaitFor, int iExtendedDuration,
            DateTime dtExtendedEstimatedSolutionDate, int iMultiInstanceEnded, long idParentMultiInstanceWorkItem)
        {
            // Runs the same UPDATE as persistWorkItem plus wiSolutionDate set to the current local
            // time, and, for MSOleDb providers only, wiclosed = 1; for any other provider the
            // statement does not set wiclosed.
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sptQuery = string.Empty;

                // sptQuery stays empty for other providers, so the SET list then goes straight
                // from wiSubProcMICurrCount to wiSolutionDate.
                if (oDataProvider.ProviderType == EProviderType.MSOleDb)
                    sptQuery = " wiclosed = 1, ";

                var sbSql = new StringBuilder();
                sbSql.Append(@" UPDATE WORKITEM ");
                sbSql.Append(@" " +
                                                @" SET idWorkItemState = @idWorkItemState, " +
                                                @" wiDuration = @wiDuration, " +
                                                @" wiEstimatedSolutionDate = @wiEstimatedSolutionDate, " +
                                                @" wiSubProcMICurrCount = @wiSubProcMICurrCount, " +
                                                sptQuery +
                                                @" wiSolutionDate = @wiSolutionDate, ");

                // DateTime.Now is taken when the statement is built, in the local time of the
                // machine running this code.
                oDataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);

                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    sbSql.Append(
                        @" " +
                                                  @" wiExtDuration = @wiExtDuration, " +
                                                  @" wiExtEstimatedSolutionDate = @wiExtEstimatedSolutionDate, ");
                }

                sbSql.Append(@" " +
                                                   @" wiSubProcMICountToWaitFor = @wiSubProcMICountToWaitFor, " +
                                                   @" wiMultiInstanceEnded = @wiMultiInstanceEnded ");

                // Same rule as in persistWorkItem: only a positive parent id adds the wiParentMIId
                // assignment.
                if (idParentMultiInstanceWorkItem > 0)
                {
                    sbSql.Append(@", wiParentMIId = @wiParentMultiInstanceWIId ");
                    oDataProvider.AddParameter("@wiParentMultiInstanceWIId", EDataType.Int, 0, idParentMultiInstanceWorkItem);              
                }
                sbSql.Append(@" WHERE idWorkItem = @idWorkItem ");

                oDataProvider.AddParameter(@"@idWorkItemState", EDataType.Int, 0, (int)wiState);
                oDataProvider.AddParameter(@"@wiDuration", EDataType.Int, 0, iDuration);
                oDataProvider.AddParameter(@"@wiEstimatedSolutionDate", EDataType.DateTime, 0, dtEstimatedSolutionDate == DateTime.MinValue, dtEstimatedSolutionDate);
                oDataProvider.AddParameter(@"@wiSubProcMICurrCount", EDataType.Int, 0, iMultiInstanceCurrentCount);

                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    oDataProvider.AddParameter(@"@wiExtDuration", EDataType.Int, 0, iExtendedDuration);
                    oDataProvider.AddParameter(@"@wiExtEstimatedSolutionDate", EDataType.DateTime, 0, dtExtendedEstimatedSolutionDate == DateTime.MinValue, dtExtendedEstimatedSolutionDate);
                }
                oDataProvider.AddParameter(@"@wiSubProcMICountToWaitFor", EDataType.Int, 0, iMultiInstanceCountToWaitFor);
                oDataProvider.AddParameter(@"@wiMultiInstanceEnded", EDataType.Int, 0, iMultiInstanceEnded);
                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);

                oDataProvider.RunQuery(sbSql.ToString());
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Lowers wiSubProcMICurrCount by one, then reads it back with a second statement on the
        /// same provider and returns that value. Example: a stored 3 becomes 2 and 2 is returned.
        /// Nothing stops the count from going below zero, so 0 becomes -1.
        /// </summary>
        public int decreaseMultiInstanceCurrentCount(long idWorkitem)
        {
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSql = new StringBuilder();
                sbSql.Append(@" UPDATE WORKITEM ");
                sbSql.AppendFormat(@" SET wiSubProcMICurrCount = wiSubProcMICurrCount - 1 ");
                sbSql.AppendFormat(@" WHERE idWorkItem = @idWorkItem ");

                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);

                // Run the query
                oDataProvider.RunQuery(sbSql.ToString());

                sbSql = new StringBuilder();
                sbSql.Append(@" SELECT wiSubProcMICurrCount FROM WORKITEM ");
                sbSql.AppendFormat(@" WHERE idWorkItem = @idWorkItem ");
                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                // If the scalar comes back null, Convert.ToInt32 turns it into 0.
                return Convert.ToInt32(oDataProvider.RunQueryScalar(sbSql.ToString()));
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }


        /// <summary>
        /// Subtracts numberOfTokens from wiSubProcMICurrCount and returns the new value obtained in
        /// the same database call. Example: a stored 5 with numberOfTokens 2 returns 3. MSOleDb
        /// providers use the stored procedure and its output parameter; other providers run the
        /// PL/SQL block below.
        /// </summary>
        public int decreaseMultiInstanceCurrentCountUsingSP(long iWorkItemId, int numberOfTokens)
        {
            IDataProvider oDataProvider = null;
            // Assigned on both branches and returned only after finally has disposed the provider.
            int result;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                if (oDataProvider.ProviderType == EProviderType.MSOleDb)
                {
                    oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, iWorkItemId);
                    oDataProvider.AddParameter(@"@tokensToDecrease", EDataType.Int, 0, numberOfTokens);
                    // @pendingTokens is declared as an output parameter with starting value 0;
                    // after RunProc its value is read from ldOutParams under the same name.
                    oDataProvider.AddParameter(@"@pendingTokens", EDataType.Int, 0, 0, EParamDirection.Output);
                    oDataProvider.RunProc("spBA_WFE_DecMultiinstanceCount");
                    result = Convert.ToInt32(oDataProvider.ldOutParams[@"@pendingTokens"]);
                }
                else
                {
                    string sSql = null;
                    // The UPDATE's RETURNING clause collects the new count into result_tokens, and
                    // a ref cursor opens on its first element (ROWNUM <= 1), so the value returned
                    // is the one the UPDATE wrote.
                    sSql = @"DECLARE
                               result_tokens BALISTTABLE;
                            BEGIN
                              UPDATE WORKITEM
                              SET wiSubProcMICurrCount = wiSubProcMICurrCount - @tokensToDecrease
                              WHERE idWorkItem = @idWorkItem
                              RETURNING BANUMBERTYPE(wiSubProcMICurrCount) BULK COLLECT INTO result_tokens;

 

                              -- RESULT
                              OPEN :pendingTokens FOR
                              SELECT balistnumber wiSubProcMICurrCount FROM TABLE(result_tokens) WHERE ROWNUM <=1;
                           END;";
                    oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, iWorkItemId);
                    oDataProvider.AddParameter(@"@tokensToDecrease", EDataType.Int, 0, numberOfTokens);
                    // The cursor is bound by the name pendingTokens without @, matching
                    // :pendingTokens in the block, and its rows come back as the first table of
                    // the DataSet.
                    oDataProvider.AddRefCursorParameter(@"pendingTokens", EParamDirection.Output);
                    // Reads the first column of the first row, which needs the UPDATE to have
                    // matched a row; with no match the collection is empty and the cursor has no
                    // row to read.
                    result = Convert.ToInt32(oDataProvider.RunQuery(sSql, "TOKEN_TABLE").Tables[0].Rows[0].ItemArray[0]);
                }
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
            return result;
        }


        /// <summary>
        /// Mirror of decreaseMultiInstanceCurrentCount: adds one to wiSubProcMICurrCount, reads it
        /// back and returns it, so a stored 2 returns 3.
        /// </summary>
        public int increaseMultiInstanceCurrentCount(long idWorkitem)
        {
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSql = new StringBuilder();
                sbSql.Append(@" UPDATE WORKITEM ");
                sbSql.AppendFormat(@" SET wiSubProcMICurrCount = wiSubProcMICurrCount + 1 ");
                sbSql.AppendFormat(@" WHERE idWorkItem = @idWorkItem ");

                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);

                // Run the query
                oDataProvider.RunQuery(sbSql.ToString());

                sbSql = new StringBuilder();
                sbSql.Append(@" SELECT wiSubProcMICurrCount FROM WORKITEM ");
                sbSql.AppendFormat(@" WHERE idWorkItem = @idWorkItem ");
                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                return Convert.ToInt32(oDataProvider.RunQueryScalar(sbSql.ToString()));
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads wiSubProcMICurrCount without changing it; a null scalar converts to 0.
        /// </summary>
        public int getMultiInstanceCurrentCount(long idWorkitem)
        {
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSql = new StringBuilder();
                sbSql.Append(@" SELECT wiSubProcMICurrCount FROM WORKITEM ");
                sbSql.AppendFormat(@" WHERE idWorkItem = @idWorkItem ");
                oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkitem);
                return Convert.ToInt32(oDataProvider.RunQueryScalar(sbSql.ToString()));
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Update the share state
        /// </summary>
        /// <param name="id">workitem's id</param>
        /// <param name="isShared">Boolean value</param>
        public bool UpdateShareState(long id, bool isShared)
        {
            // Sets the isShared flag of one WORKITEM row. Returns true once RunQuery finishes
            // without throwing, even when no row has that id, and false on any exception, since
            // the catch has no filter; the exception itself is not passed on.
            IDataProvider oDataProvider = null;
            try
            {
                // Provider creation sits inside the try, so a failure to create the provider also
                // yields false; finally disposes only a provider that was created.
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sSql;
                sSql = @"UPDATE WORKITEM SET isShared = @isShared " +
                       @"WHERE idWorkItem = @idWorkItem";
                oDataProvider.AddParameter("@isShared", EDataType.Boolean, 0, isShared);
                oDataProvider.AddParameter("@idWorkItem", EDataType.Int, 0, id);
                oDataProvider.RunQuery(sSql);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Check if all children workitems has been closed
        /// </summary>
        /// <param name="idWorkitem">idWorkitem</param>
        /// <returns>Is all children workitems closed</returns>
        public bool IsClosedAllChildrenWorkitems(long idWorkitem)
        {
            // Returns true when VWBA_WFE_WORKITEM has no row whose idParentWorkItem equals the
            // given id. No state column is tested, so which children count depends on the rows the
            // view returns.
            try
            {
                // using disposes the provider even when the query throws; the outer catch then
                // wraps the ProviderException.
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    var sbSql = new StringBuilder(@" SELECT COUNT(idWorkItem) FROM VWBA_WFE_WORKITEM ");

                    sbSql.AppendFormat(@" WHERE idParentWorkItem = @idParentWorkItem");

                    dataProvider.AddParameter(@"@idParentWorkItem", EDataType.Int, 0, idWorkitem);

                    return Convert.ToInt32(dataProvider.RunQueryScalar(sbSql.ToString())) == 0;
                }
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
        }

        /// <summary>
        /// Finds a child work item of checkWorkitem: a WORKITEM whose idParentWorkItem is
        /// checkWorkitem.Id, in a case whose idParentCase is the id of checkWorkitem's process.
        /// Returns null when there is none; otherwise it loads the full work item through the
        /// process and work item managers.
        /// </summary>
        public CWorkItem GetLatestChildWorkitem(CWorkItem checkWorkitem)
        {
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // Columns are selected in the order idWorkItem, idCase, and the code below
                    // reads them by position, row[0] and row[1], so changing this order changes
                    // what is loaded.
                    var sbSql = new StringBuilder(@" select WORKITEM.idWorkItem, WORKITEM.idCase from WFCASE, WORKITEM where WFCASE.idCase = WORKITEM.idCase");

                    sbSql.AppendFormat(@" AND WFCASE.idParentCase = @idParentCase and WORKITEM.idParentWorkItem = @idParentWorkitem");

                    dataProvider.AddParameter(@"@idParentCase", EDataType.Int, 0, checkWorkitem.Process.Id);
                    dataProvider.AddParameter(@"@idParentWorkitem", EDataType.Int, 0, checkWorkitem.Id);
                    var ds = dataProvider.RunQuery(sbSql.ToString(), "WORKITEM");

                    var dt = ds.Tables["WORKITEM"];


                    // With several matches the last row is taken; the SQL has no ORDER BY, so
                    // which row is last depends on the order in which the database returns the
                    // rows.
                    if (dt.Rows.Count > 0)
                    {
                        var row = dt.Rows[dt.Rows.Count - 1];
                         // The child's case is opened with the parent process's WorkingCredential,
                         // and then the work item is fetched from that process by id.
                         return CWorkItemManager.getWorkItemById(CProcessManager.getProcessInstance(checkWorkitem.Process.WorkingCredential, Convert.ToInt32(row[1])),
                            Convert.ToInt64(row[0]));
                    }

                    return null;
                }
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
        }

        /// <summary>
        /// Sets the multi instance ended field for the given work item 
        /// using a query ensuring the field isn't updated if it was updated before
        /// </summary>
        /// <param name="idWorkItem">The work item id to update</param>
        /// <returns>true if the workitem was updated, false otherwise</returns>
        internal bool CanSetMultiInstanceEnded(long idWorkItem)
        {
            // Works as a once-only switch: the UPDATE matches only while wiMultiInstanceEnded is
            // 0, so the first caller sets it to 1 and gets true, and every later call matches no
            // row and gets false. Example: two calls for the same id return true, then false.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                var sbUpdate = @" UPDATE WORKITEM " +
                    @" SET wiMultiInstanceEnded = 1 " +
                    @" WHERE idWorkItem = @idWorkItem AND wiMultiInstanceEnded = 0";

                _oDataProvider.AddParameter(@"@idWorkItem", EDataType.Int, 0, idWorkItem);
                // The count ExecuteQuery returns is compared with 0; a positive count means this
                // call set the flag.
                return _oDataProvider.ExecuteQuery(sbUpdate) > 0;
            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null);
        }

        /// <summary>
        /// Overwrites only wiEstimatedSolutionDate. Unlike persistWorkItem, the date is bound as
        /// given, with no DateTime.MinValue flag.
        /// </summary>
        public void UpdateEstimatedSolutionDate(long idWorkitem, DateTime dtDate)
        {
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                var sbSql = new StringBuilder();
                sbSql.Append(@" UPDATE WORKITEM ");
                sbSql.Append(@" SET wiEstimatedSolutionDate = @wiEstimatedSolutionDate ");
                sbSql.Append(@" WHERE idWorkItem = @idWorkitem ");

                oDataProvider.AddParameter(@"@wiEstimatedSolutionDate", EDataType.DateTime, 0, dtDate);
                oDataProvider.AddParameter(@"@idWorkitem", EDataType.Int, 0, idWorkitem);
                oDataProvider.RunQuery(sbSql.ToString());
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists every work item of the plan: rows from WORKITEM and WORKITEMCL joined to
        /// BAACTIVITY on guidActivity, where the activity's GUIDPLAN matches. UNION, not UNION ALL,
        /// drops rows identical in all eleven selected columns. The query selects name and idUser,
        /// so ConstructPlanWorkItem fills ActivityName and IdUser. A plan with no work items gives
        /// an empty list.
        /// </summary>
        public List<WorkItemPlanInfo> GetPlanWorkItems(Guid idPlan)
        {
            IDataProvider oDataProvider = null;
            // The SQL is built before the provider exists; @guidPlan appears in both halves and is
            // bound once below.
            var sbSelect = new StringBuilder();
            sbSelect.AppendLine(" SELECT WI.guidActivity,WI.guidWorkitem,WI.idCase, WI.idWorkItem,WI.wiDuration,WI.wiEntryDate,WI.wiEstimatedSolutionDate,WI.wiSolutionDate,WI.idWorkItemState, A.name, A.idUser FROM WORKITEM WI JOIN BAACTIVITY A ON WI.GUIDACTIVITY = A.GUIDACTIVITY WHERE A.GUIDPLAN = @guidPlan ");
            sbSelect.AppendLine(" UNION ");
            sbSelect.AppendLine(" SELECT WICL.guidActivity,WICL.guidWorkitem,WICL.idCase, WICL.idWorkItem,WICL.wiDuration,WICL.wiEntryDate,WICL.wiEstimatedSolutionDate,WICL.wiSolutionDate,WICL.idWorkItemState, A.name, A.idUser FROM WORKITEMCL WICL JOIN BAACTIVITY A ON WICL.GUIDACTIVITY = A.GUIDACTIVITY WHERE A.GUIDPLAN = @guidPlan ");

            var list = new List<WorkItemPlanInfo>();

            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                oDataProvider.AddParameter("@guidPlan", EDataType.Guid, 0, idPlan);

                var dataSetPlan = oDataProvider.RunQuery(sbSelect.ToString(), "WORKITEMS");

                // One WorkItemPlanInfo per row, in the order in which the database returns the
                // rows.
                foreach (DataRow dr in dataSetPlan.Tables["WORKITEMS"].Rows)
                {
                    list.Add(ConstructPlanWorkItem(dr));
                }
                return list;
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the work item of one activity from WORKITEM or WORKITEMCL. The loop keeps
        /// overwriting workitem, so with several rows the last one wins, and with none the method
        /// returns the empty WorkItemPlanInfo created below rather than null. The query has no name
        /// or idUser column, so those properties stay unset.
        /// </summary>
        public WorkItemPlanInfo GetWorkItemPlan(Guid idActivity)
        {
            IDataProvider oDataProvider = null;
            var sbSelect = new StringBuilder();
            //Implemented to avoid cyclomatic complexity, the required behavior is to totally deprecate the WORKITEMCL table.
            sbSelect.AppendLine(" SELECT WI.guidActivity,WI.guidWorkitem,WI.idCase, WI.idWorkItem,WI.wiDuration,WI.wiEntryDate,WI.wiEstimatedSolutionDate,WI.wiSolutionDate,WI.idWorkItemState FROM WORKITEM WI WHERE WI.GUIDACTIVITY = @idActivity ");
            sbSelect.AppendLine(" UNION ");
            sbSelect.AppendLine(" SELECT WICL.guidActivity,WICL.guidWorkitem,WICL.idCase, WICL.idWorkItem,WICL.wiDuration,WICL.wiEntryDate,WICL.wiEstimatedSolutionDate,WICL.wiSolutionDate,WICL.idWorkItemState FROM WORKITEMCL WICL WHERE WICL.GUIDACTIVITY = @idActivity ");

            var workitem = new WorkItemPlanInfo();
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                oDataProvider.AddParameter("@idActivity", EDataType.Guid, 0, idActivity);
                var dataSetPlan = oDataProvider.RunQuery(sbSelect.ToString(), "WORKITEMS");
                foreach (DataRow dr in dataSetPlan.Tables["WORKITEMS"].Rows)
                {
                    workitem = ConstructPlanWorkItem(dr);
                }
                return workitem;
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }


        /// <summary>
        /// Lists the WORKITEM rows of the ad hoc task whose state is not 4; WORKITEMCL is not
        /// queried. Each row becomes an AdhocWorkitem whose idCase, idWorkItem, wiEntryDate and
        /// state are copied when not DBNull and otherwise keep their defaults.
        /// </summary>
        public List<AdhocWorkitem> GetAdhocTaskWorkItems(Guid adhocTaskId)
        {
            IDataProvider oDataProvider = null;
            var sbSelect = new StringBuilder();
            sbSelect.AppendLine(" SELECT WI.idCase,WI.idWorkItem,WI.wiEntryDate,WI.idWorkItemState FROM WORKITEM WI WHERE WI.GUIDADHOCTASK = @guidAdhocTask AND WI.IDWORKITEMSTATE != 4");
            List<AdhocWorkitem> workItems = new List<AdhocWorkitem>();
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                oDataProvider.AddParameter("@guidAdhocTask", EDataType.Guid, 0, adhocTaskId);
                var dataSetPlan = oDataProvider.RunQuery(sbSelect.ToString(), "WORKITEMS");
                foreach (DataRow dr in dataSetPlan.Tables["WORKITEMS"].Rows)
                {
                    AdhocWorkitem item = new AdhocWorkitem();
                    if (dr["idCase"] != DBNull.Value)
                    {
                        item.IdCase = Convert.ToInt32(dr["idCase"]);
                    }
                    if (dr["idWorkItem"] != DBNull.Value)
                    {
                        item.IdWorkitem = Convert.ToInt64(dr["idWorkItem"]);
                    }
                    if (dr["wiEntryDate"] != DBNull.Value)
                    {
                        item.WiEntryDate = Convert.ToDateTime(dr["wiEntryDate"]);
                    }
                    if (dr["idWorkItemState"] != DBNull.Value)
                    {
                        // The stored integer is cast straight to EWorkItemState; a value with no
                        // matching enum member still converts without error.
                        item.WorkItemState = (EWorkItemState)Convert.ToInt32(dr["idWorkItemState"]);
                    }
                    workItems.Add(item);
                }
                return workItems;
            }
            catch (ProviderException dirEx)
            {
                throw new DataAccessException(ENumberError.AccessingTablesDatabaseErrorOccurred, dirEx.Message, dirEx);
            }
            finally
            {
                if (oDataProvider != null)
                {
                    oDataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Sets wiEntryDate and wiEstimatedSolutionDate of one work item. There is no try/catch, so
        /// a ProviderException leaves this method unwrapped, unlike most of the class; using still
        /// disposes the provider.
        /// </summary>
        public void UpdateConditionalTaskEntrydate(long idWorkitem, DateTime entryDate, DateTime estimatedSolutionDate)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                provider.AddParameter("@wiEntryDate", EDataType.DateTime, 0, entryDate);
                provider.AddParameter("@wiEstimatedSolutionDate", EDataType.DateTime, 0, estimatedSolutionDate);
                provider.AddParameter("@idWorkitem", EDataType.Int, 0, idWorkitem);
                provider.RunQuery(" UPDATE WORKITEM  SET wiEntryDate = @wiEntryDate, wiEstimatedSolutionDate = @wiEstimatedSolutionDate " +
                                  " WHERE idWorkItem = @idWorkitem ");
            }
        }

        /// <summary>
        /// Copies one result row into a WorkItemPlanInfo, skipping DBNull columns so their
        /// properties keep defaults. Shared by GetPlanWorkItems and GetWorkItemPlan, whose queries
        /// differ in whether name and idUser exist.
        /// </summary>
        private WorkItemPlanInfo ConstructPlanWorkItem(DataRow dr)
        {
            var planInfo = new WorkItemPlanInfo();

            if (dr["guidActivity"] != DBNull.Value)
            {
                // Parsing the ToString text accepts the column whether the provider returns a Guid
                // or a string; text that is not a GUID throws FormatException.
                planInfo.GuidActivity = Guid.Parse(dr["guidActivity"].ToString());
            }
            if (dr["guidWorkitem"] != DBNull.Value)
            {
                planInfo.GuidWorkitem = Guid.Parse(dr["guidWorkitem"].ToString());
            }
            if (dr["idCase"] != DBNull.Value)
            {
                planInfo.IdCase = Convert.ToInt32(dr["idCase"]);
            }
            if (dr["idWorkItem"] != DBNull.Value)
            {
                planInfo.IdWorkItem = Convert.ToInt64(dr["idWorkItem"]);
            }
            if (dr["wiDuration"] != DBNull.Value)
            {
                planInfo.WiDuration = Convert.ToInt32(dr["wiDuration"]);
            }
            if (dr["wiEntryDate"] != DBNull.Value)
            {
                planInfo.WiEntryDate = Convert.ToDateTime(dr["wiEntryDate"]);
            }
            if (dr["wiEstimatedSolutionDate"] != DBNull.Value)
            {
                planInfo.WiEstimatedSolutionDate = Convert.ToDateTime(dr["wiEstimatedSolutionDate"]);
            }
            if (dr["wiSolutionDate"] != DBNull.Value)
            {
                planInfo.WiSolutionDate = Convert.ToDateTime(dr["wiSolutionDate"]);
            }
            if (dr["idWorkItemState"] != DBNull.Value)
            {
                planInfo.WorkItemState = (EWorkItemState)Convert.ToInt32(dr["idWorkItemState"]);
            }
            // Contains is checked first because indexing a DataRow by a column its table lacks
            // throws ArgumentException, and GetWorkItemPlan's rows have neither name nor idUser.
            if (dr.Table.Columns.Contains("name") && dr["name"] != DBNull.Value)
            {
                planInfo.ActivityName = dr["name"].ToString();
            }
            if (dr.Table.Columns.Contains("idUser") && dr["idUser"] != DBNull.Value)
            {
                // Reads the column as iduser; DataColumnCollection lookup by name falls back to a
                // case-insensitive match, so it finds idUser.
                planInfo.IdUser = Convert.ToInt32(dr["iduser"]);
            }

            return planInfo;
        }

        /// <summary>
        /// Soft-deletes the work item's active assignees whose user id is not in arrCurrentUserId,
        /// leaving listed users and already deleted rows as they are. Example: active rows for
        /// users 5, 7 and 9 with the list [7] end with 5 and 9 at DELETED = 1 and 7 untouched. The
        /// ids to keep travel as a one-column table parameter.
        /// </summary>
        internal void clearCurrentAssigneesExceptCurrent(long idWorkitem, List<int> arrCurrentUserId)
        {
             // Built outside the lambda but filled inside it; its single column, userId, holds the
             // ids to keep.
             var userList = new DataTable();
             userList.Columns.Add("userId");
             WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                foreach (var userId in arrCurrentUserId)
                {
                    userList.Rows.Add(userId);
                }

                // MSOleDb runs an UPDATE directly and declares the table parameter with size 10;
                // other providers hand the same table and id, with size 0, to
                // spBA_WFE_CleanCurrentAssignee.
                if (_oDataProvider.ProviderType == EProviderType.MSOleDb)
                {
                    _oDataProvider.AddParameter(ParameterFactory.CreateParameter(@"@userToExclude", EDataType.Table, 10, userList));
                    _oDataProvider.AddParameter(ParameterFactory.CreateParameter(@"@workitemId", EDataType.Int, 0, idWorkitem));

                    string sSql = null;
                    // The deleted = 0 test limits the change to active rows, so rows soft-deleted
                    // earlier are not written again.
                    sSql = @"UPDATE CURRENTASSIGNEE 
                             SET DELETED = 1 
                            WHERE idWorkItem = @workitemId AND idUser NOT IN (@userToExclude) AND deleted = 0";
                    _oDataProvider.RunQuery(sSql);
                }
                else
                {
                    _oDataProvider.AddParameter(ParameterFactory.CreateParameter(@"@userToExclude", EDataType.Table, 0, userList));
                    _oDataProvider.AddParameter(ParameterFactory.CreateParameter(@"@workitemId", EDataType.Int, 0, idWorkitem));
                    _oDataProvider.RunProc("spBA_WFE_CleanCurrentAssignee");
                }

            },  ENumberError.AccessingTablesDatabaseErrorOccurred, null); 
        }
    }
}
