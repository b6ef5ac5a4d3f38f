/*
 * Runs the scheduler's database cleanup of closed cases, work items, jobs, scopes and logs, each
 * public routine opening its own data provider and building SQL Server or Oracle text from the
 * provider type. Batch routines delete or update at most maxRecords rows per statement and usually
 * re-check IOperationalRange.InActiveTimeRange before each batch, stopping when the window closes
 * or a batch affects nothing, so a run may end part way and continue on the next call. Count
 * helpers feed CountAllCaseDataPendingCleanup, while CloseWorkitems and CloseCases repeat a
 * template script through ExecTaskOptimized.
 */
using System;
using System.Collections.Generic;

using PrireNor.Scheduler.DA.Optimization;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.Settings;
using Prirenor.Scheduler;
using Prirenor.Injection;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.Enum;
using System.Text;
using System.Data;
using PrireNor.ContentManager;
using PrireNor.Defs;
using Prirenor.Settings;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.AssignationLog;
using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;

namespace PrireNor.Scheduler.DA
{
    /// <summary>
    ///This class perform the tasks involved in the work item clousure
    /// </summary>
    public class CWFEAsyncCloseDA
    {
        /// <summary>
        /// Created by CloseWorkitemsFactoryDA when the type is initialized and shared by every
        /// caller as a single static instance.
        /// </summary>
        private static readonly ICloseWorkitemsDA _closeWorkitemsService = CloseWorkitemsFactoryDA.GetInstance();
        
        /// <summary>
        /// Get the current day jobs 
        /// </summary>
        /// <param name="time">Now</param>
        /// <returns>Jobs for today</returns>
        public static DataTable GetTodayJobs(DateTime time)
        {
            // The using block disposes the provider whether the query returns or throws, including
            // when the catch below rethrows.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Get today name
                    DayOfWeek dayName = time.DayOfWeek;

                    // DayOfWeek.ToString yields the English day name, for example "Monday", which
                    // is used as a column of WFESCHEDULEDJOBS, so only jobs with a non-null value
                    // for today's column are returned, along with that value.
                    string sql =
                        "SELECT name, " + dayName.ToString() + " FROM WFESCHEDULEDJOBS " +
                        "WHERE " + dayName.ToString() + " IS NOT NULL";

                    // The result set is named WFETodayJobs in the DataSet and read back by that
                    // same name, so both strings must stay equal.
                    return provider.RunQuery(sql, "WFETodayJobs").Tables["WFETodayJobs"];
                }
                catch (Exception ex)
                {
                    // Any failure, not only a provider error, is reported under
                    // Scheduler_GetJobs_Error with the original exception kept as the inner
                    // exception.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_GetJobs_Error, "Could not find today jobs", ex);
                }
            }
        }

        /// <summary>
        /// Get a range
        /// </summary>
        /// <param name="idRange">Range identifier</param>
        /// <returns>Recordset</returns>
        public static DataTable GetTimeRange(int idRange)
        {
            // Disposed by the using block even when the catch below rethrows.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The range id is bound as a parameter with size sizeof(int), that is 4 bytes,
                    // and its name must match @idRange in the query text.
                    provider.AddParameter("@idRange", EDataType.Int, sizeof(int), idRange);
                    // Returns every column of the time-range rows belonging to the given range;
                    // the DataSet table name WFETimeRange is used twice and must match.
                    return provider.RunQuery(@"SELECT TIMERANGE.* FROM WFESCHEDULEDTIMERANGE TIMERANGE WHERE TIMERANGE.IDWFESCHEDULEDRANGE=@idRange", "WFETimeRange").Tables["WFETimeRange"];
                }
                catch (Exception ex)
                {
                    // Wraps any exception under Scheduler_TimeRange_Error, keeping the original as
                    // inner exception.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_TimeRange_Error, "Could not find Time Range", ex);
                }
            }
        }

        /// <summary>
        /// Delete the old canceled work items
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="maxRecords"></param>
        public static void DeleteCancelledWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it; it stays null if
            // creating the provider throws.
            IDataProvider provider = null;
            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sql;

                // The window is re-checked before every batch, so a long cleanup stops between
                // batches once the operational range closes, leaving the remaining rows for a
                // later run.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle has no TOP, so the batch is limited with rownum; for example
                        // maxRecords 500 removes at most 500 rows with WICLOSED=1 and
                        // WIEXTDURATION=-1 per pass.
                        sql = string.Format(" DELETE WORKITEM WHERE WICLOSED=1 AND WIEXTDURATION=-1 AND rownum <= {0} ", maxRecords);
                    }
                    else
                    {
                        // SQL Server limits the same delete with TOP; both branches use the same
                        // filter so results match across providers.
                        sql = string.Format(" DELETE TOP ({0}) WORKITEM WHERE WICLOSED=1 AND WIEXTDURATION=-1 ", maxRecords);
                    }
                    // ExecuteQuery returns the affected row count, which drives the loop exit
                    // below.
                    int deletedRecords = provider.ExecuteQuery(sql);

                    // A batch that deletes nothing means no matching rows are left, so the loop
                    // ends even if the window is still open.
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Only ProviderException is wrapped under Scheduler_DB_Error; other exceptions
                // leave the method unchanged, and the finally block still disposes the provider.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_DB_Error, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Counts BAFILEUPLOG rows whose FULIDSCOPE does not belong to any scope with disabled
        /// different from 1, using the same filter DeleteFileUpLog deletes by; the caller owns and
        /// disposes the provider.
        /// </summary>
        public static int GetAmountOfFileUploadLogsToClean(IDataProvider dataProvider)
        {
            // Starts at zero and adds the single count, so the method returns exactly that
            // COUNT(*) converted to int.
            int intRet = 0;
            //Number of records not in the BAScope table
            intRet += Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM BAFILEUPLOG WHERE FULIDSCOPE NOT IN (SELECT idscope FROM BASCOPE s WHERE disabled != 1)"));
            return intRet;
        }

        /// <summary>
        /// It eliminates those records of the BAFileUploadLog that don't have the idScope
        /// in the BAScope table.
        /// </summary>
        /// <param name="ranges">The current OperationalRange.</param>
        /// <param name="maxRecords">The amount of records that must be deleted</param>
        public static void DeleteFileUpLog(IOperationalRange ranges, int maxRecords)
        {
            // Only ProviderException is translated below; any other exception leaves the method as
            // is.
            try
            {
                // Running total of rows removed across all batches of this call.
                int totalDeleted = 0;
                // This provider comes from CDatabaseFactory without an explicit configuration and
                // is disposed as soon as the count finishes.
                using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                {
                    GetAmountOfFileUploadLogsToClean(provider);
                }

                // Each batch below opens and disposes its own provider, so connections are not
                // held between batches.
                while (true)
                {
                    using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
                    {
                        // The window check sits inside the using block, so breaking here still
                        // disposes the provider of the current pass.
                        if (!ranges.InActiveTimeRange())
                        {
                            break;
                        }
                        // SQL Server gets DELETE TOP (n) and Oracle gets a rownum limit; both use
                        // the filter of GetAmountOfFileUploadLogsToClean, so with maxRecords 1000
                        // and 2500 matching rows the loop deletes 1000, 1000, 500, then 0 and
                        // stops.
                        string sql = !(provider.ProviderType == EProviderType.Oracle) ? 
                            string.Format(" DELETE TOP ({0}) BAFILEUPLOG ", maxRecords) + "WHERE FULIDSCOPE NOT IN (SELECT idscope FROM BASCOPE s WHERE disabled != 1) " :
                            " DELETE BAFILEUPLOG WHERE FULIDSCOPE NOT IN (SELECT idscope FROM BASCOPE s WHERE disabled != 1) " + string.Format("AND rownum <= {0} ", maxRecords);

                        // The count returned here is both added to the total and used as the stop
                        // condition.
                        int deletedRecords = provider.ExecuteQuery(sql);
                        totalDeleted += deletedRecords;

                        // Zero deleted rows means nothing more matches the filter, so the loop
                        // ends.
                        if (deletedRecords == 0)
                            break;
                    }
                }
                
            }
            catch (ProviderException e)
            {
                // Wraps provider failures under Scheduler_DB_Error with the original as inner
                // exception.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_DB_Error, e.Message, e);
            }
        }

        /// <summary>
        /// Hands the work to ExecTaskOptimized with the CleanWorkitems template, which repeats the
        /// script until it reports no rows or the window closes.
        /// </summary>
        public static void CloseWorkitems(IOperationalRange ranges, int maxRecords)
        {
            ExecTaskOptimized(ranges, maxRecords, OptimizedScripts.Actions.CleanWorkitems);
        }

        /// <summary>
        /// Calculates the amount of records that should be cleaned and moved to close
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns></returns>
        private static int GetAmountOfWorkitemsToCloseAndMove(IDataProvider dataProvider)
        {
            // The result is the sum of two independent counts, so a work item that matches both
            // queries is counted in each.
            int intReturn = 0;

            // First count: work items whose case has CASECLOSED=1, joined through idCase.
            intReturn += Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM WORKITEM INNER JOIN WFCASE ON WORKITEM.idCase = WFCASE.idCase WHERE CASECLOSED=1"));
            // Second count: closed work items whose WIEXTDURATION is not -1, the complement of the
            // rows DeleteCancelledWorkitems removes.
            intReturn += Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM WORKITEM WHERE WICLOSED=1 AND WIEXTDURATION<>-1"));

            return intReturn;
        }

        /// <summary>
        /// Executes a query to get the records from WFCase with the Casclosed field set to 1.
        /// </summary>
        /// <returns>The number of records from WFCase with the Casclosed field set to 1.</returns>
        public static int CountAmountOfCasesToArchive(IDataProvider dataProvider)
        {
            // The inner joins require the case to reach a workflow, class, category and
            // application; a closed case missing any of these links is not counted.
            var sb = new StringBuilder(@"SELECT COUNT(*)
                            FROM WFCASE 
                            INNER JOIN WORKFLOW ON WORKFLOW.idWorkflow = WFCASE.idWorkflow 
                            INNER JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWFClass
                            INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory
                            INNER JOIN APPLICATION ON CATEGORY.idApplication = APPLICATION.idApplication
                            WHERE CASECLOSED = 1");
            // RunQueryScalar returns the single COUNT(*) value, converted to int for
            // CountAllCaseDataPendingCleanup.
            return Convert.ToInt32(dataProvider.RunQueryScalar(sb.ToString()));
        }

        /// <summary>
        /// Delegates to ExecTaskOptimized with the CleanWfCase template, repeating the script in
        /// batches of maxRecords while the window stays open.
        /// </summary>
        public static void CloseCases(IOperationalRange ranges, int maxRecords)
        {
            ExecTaskOptimized(ranges, maxRecords, OptimizedScripts.Actions.CleanWfCase);
        }

        /// <summary>
        /// Relieves the Work Item. Erases the tables related to the work item
        /// </summary>
        /// <param name="idWorkitem">Work item identifier</param>
        private static void DeleteWorkItem(long idWorkitem)
        {
            // Kept outside the try so the finally block can dispose it even when the procedure
            // call fails.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // The parameter names idWorkItem and delCurrentAssignee must match the stored
                // procedure's parameters; the BigInt is passed with size 0.
                provider.AddParameter("idWorkItem", EDataType.BigInt, 0, idWorkitem);
                // Passing true asks the procedure to clear the current assignee along with the
                // work item.
                provider.AddParameter("delCurrentAssignee", EDataType.Boolean, sizeof(bool), true);

                // All deletion work for the work item happens inside spBA_WFE_close_workitem; this
                // method only binds the id and flag.
                provider.RunProc("spBA_WFE_close_workitem");
            }
            catch (ProviderException e)
            {
                // Procedure failures are reported under Scheduler_CloseError_WorkItem; other
                // exception types pass through unchanged.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_WorkItem, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the name of the properties table.
        /// </summary>
        /// <param name="sApplicationName">Name of the application.</param>
        /// <returns></returns>
        private static string getPropsTableName(string sApplicationName)
        {
            // Builds the properties table name by prefixing the application name, for example
            // "Sales" gives "PVSales".
            return new StringBuilder("PV").Append(sApplicationName).ToString();
        }

        /// <summary>
        /// Gets the name of the closed properties table.
        /// </summary>
        /// <param name="sApplicationName">Name of the application.</param>
        /// <returns></returns>
        private static string getClosedPropsTableName(string sApplicationName)
        {
            // Same pattern with the PVCL prefix, for example "Sales" gives "PVCLSales";
            // closeProperties passes both names to the procedure.
            return new StringBuilder("PVCL").Append(sApplicationName).ToString();
        }

        /// <summary>
        /// Closes the properties.
        /// </summary>
        /// <param name="iProcId">Process identifier.</param>
        /// <param name="sApplicationName">Name of the application.</param>
        public static void closeProperties(int iProcId, string sApplicationName)
        {
            // Declared outside the try so the finally block can dispose it after the procedure
            // runs or fails.
            IDataProvider providerClosePropertiesByApp = null;

            try
            {
                // The two table names are derived from the same application name, so the open and
                // closed property tables always belong to one application.
                providerClosePropertiesByApp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sPropsTableName = getPropsTableName(sApplicationName);
                string sClosedPropsTableName = getClosedPropsTableName(sApplicationName);

                //Runs the cleaning with the specific procedure by application
                providerClosePropertiesByApp.AddParameter("propsTableName", EDataType.VarChar, 80, sPropsTableName);
                // Table names are bound as VarChar of size 80, so each derived name has to fit in
                // 80 characters.
                providerClosePropertiesByApp.AddParameter("closedPropsTableName", EDataType.VarChar, 80, sClosedPropsTableName);
                // The process id is passed to the procedure as idCase.
                providerClosePropertiesByApp.AddParameter("idCase", EDataType.Int, sizeof(int), iProcId);
                // Here delCurrentAssignee is sent as an Int of size 1 with value 0, unlike the
                // Boolean true sent by DeleteWorkItem.
                providerClosePropertiesByApp.AddParameter("delCurrentAssignee", EDataType.Int, 1, 0);
                // The procedure receives the table names as data and performs the property move
                // for that case.
                providerClosePropertiesByApp.RunProc("spBA_WFE_close_properties");
            }
            catch (ProviderException)
            {
                // A bare throw keeps the original ProviderException and its stack trace; unlike
                // most methods here it is not wrapped in CSchedulerException.
                throw;
            }
            finally
            {
                if (providerClosePropertiesByApp != null)
                {
                    providerClosePropertiesByApp.Dispose();
                }
            }
        }

        /// <summary>
        /// Relieves the process. Moves the case to the closed tables and erases its related records
        /// </summary>
        /// <param name="procDefId">Process definition identifier</param>
        /// <param name="procId">Process identifier</param>
        /// <param name="reasonText">Abort reason</param>
        /// <param name="idCaseAccess">Case access identifier</param>
        private static void DeleteProcess(int? procDefId, int procId, string reasonText, int? idCaseAccess)
        {
            // Kept outside the try so the finally block can dispose it on both providers' paths.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // SQL Server calls the stored procedure, while any other provider type runs the
                // inline PL/SQL block built by GetFixQueryspBA_WFE_close_process.
                if (provider.ProviderType == EProviderType.SqlServer)
                {
                    // For the nullable arguments the fourth argument is true when the value is
                    // null, so a missing workflow, reason or case access id is sent as null.
                    provider.AddParameter("idWorkflow", EDataType.Int, sizeof(int), procDefId == null, procDefId);
                    provider.AddParameter("idCase", EDataType.Int, sizeof(int), procId);
                    provider.AddParameter("abortReason", EDataType.VarChar, 1000, reasonText == null, reasonText);
                    provider.AddParameter("idCaseAccess", EDataType.Int, sizeof(int), idCaseAccess == null, idCaseAccess);
                    provider.RunProc("spBA_WFE_close_process");
                }
                else //it means that the provider is Oracle
                {
                    // The returned block takes no values from its arguments; it reads them through
                    // the bind variables added below.
                    string fixedQry = GetFixQueryspBA_WFE_close_process(procDefId, procId, idCaseAccess);

                    // Oracle parameter names carry an n prefix so they match :nIdWorkflow,
                    // :nIdCase and :nIdCaseAccess in the PL/SQL text; abortReason matches
                    // :abortReason.
                    provider.AddParameter("nIdWorkflow", EDataType.Int, sizeof(int), procDefId == null, procDefId);
                    provider.AddParameter("nIdCase", EDataType.Int, sizeof(int), procId);
                    provider.AddParameter("abortReason", EDataType.VarChar, 1000, reasonText == null, reasonText);
                    provider.AddParameter("nIdCaseAccess", EDataType.Int, sizeof(int), idCaseAccess == null, idCaseAccess);
                    // The second argument, 600, is passed along with the script to the provider.
                    provider.ExecuteScriptText(fixedQry, 600);
                }

                // Runs only after the database step succeeded, removing the assignation log
                // entries of the case through the shared service.
                ServiceLocator
                    .GlobalLazyComponentForLegacyCode<AssignationLogService>
                    .Service
                    .DeleteAssignationLogDeleteProcessIdCase(procId); 
            }
            catch (ProviderException e)
            {
                // Provider errors from either branch are reported under
                // Scheduler_Delete_Process_Task with the original as inner exception.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_Delete_Process_Task, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes the specified records by date form the current assignee table
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="maxRecords"></param>
        public static void CleanCurrentAssignee(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;
            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Initialized so the variable is assigned before the loop; every pass overwrites
                // it.
                string sql = " ";

                // The window is checked before each batch, so the method may stop with assignee
                // rows still pending.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // The subquery picks up to maxRecords ids from WORKITEMCL that still have
                        // assignee rows, so the delete returns 0 only once none remain.
                        sql = " DELETE FROM CURRENTASSIGNEE WHERE idWorkitem IN " + string.Format("(SELECT idWorkitem from WORKITEMCL WHERE EXISTS (SELECT 1 FROM CURRENTASSIGNEE CA WHERE CA.idWorkitem = WORKITEMCL.idWorkitem) AND rownum <= {0}) ", maxRecords);
                    }
                    else
                    {
                        // SQL Server takes up to maxRecords closed work item ids that still have
                        // CURRENTASSIGNEE rows; a work item can have several assignee rows, so one
                        // batch may delete more than maxRecords rows.
                        sql = " DELETE FROM CURRENTASSIGNEE WHERE idWorkItem IN " + string.Format("(SELECT TOP ({0}) idWorkitem FROM WORKITEMCL WHERE EXISTS (SELECT 1 FROM CURRENTASSIGNEE CA WHERE CA.idWorkitem = WORKITEMCL.idWorkitem)) ", maxRecords);
                    }

                    // The affected row count drives the exit test below.
                    int deletedRecords = provider.ExecuteQuery(sql);

                    // Zero rows means no closed work item still has an assignee row.
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (Exception e)
            {
                // Every exception, not only provider errors, is wrapped under
                // Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes a full table
        /// </summary>
        /// <param name="tableName">table to delete</param>
        public static void DeleteTable(string tableName)
        {
            // Passing 0 selects the TRUNCATE path of the overload below, so all rows of the table
            // are removed.
            DeleteTable(tableName, 0);
        }

        /// <summary>
        /// Deletes a full table or deletes a specific amount of records from a table depending on maxRecords
        /// </summary>
        /// <param name="tableName">table to delete</param>
        /// <param name="maxRecords">Amount of records from a table to delete. If maxRecors is 0 then it deletes the whole table</param>
        public static void DeleteTable(string tableName, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it on every path.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;
                // A positive maxRecords deletes in batches; zero or a negative value truncates the
                // whole table instead.
                if (maxRecords > 0)
                {
                    // Seeded with maxRecords so the loop condition holds on the first pass.
                    int totalRecords = maxRecords;
                    // The iteration cap comes from the MaxIterationsDeleteTable setting,
                    // defaulting to 50 when the setting is absent.
                    int maxIterationsCounter = GetMaxIterationsCounter("MaxIterationsDeleteTable", 50);
                    // Continues while the last batch removed more than a tenth of maxRecords and
                    // the cap is not reached; with maxRecords 1000 a batch of 100 or fewer ends
                    // the loop, and for maxRecords below 10 the threshold is 0, so the loop runs
                    // until a batch deletes nothing.
                    for (int iterations = 0; (totalRecords > maxRecords / 10) && iterations < maxIterationsCounter; iterations++)
                    {
                        if (provider.ProviderType == EProviderType.Oracle)
                        {
                            // tableName is placed directly into the SQL text, so it must be a
                            // plain table identifier.
                            sql = string.Format(" DELETE FROM {0} WHERE rownum <= {1}", tableName, maxRecords);
                        }
                        else
                        {
                            // ROWLOCK asks SQL Server for row locks and READPAST skips rows locked
                            // by other sessions, so locked rows stay for a later batch.
                            sql = string.Format(" DELETE TOP ({0}) FROM {1} WITH (ROWLOCK, READPAST)", maxRecords, tableName);
                        }
                        // Stores the batch count for the next loop test, not a running total.
                        totalRecords = provider.ExecuteQuery(sql);
                    }
                }
                else
                {
                    // TRUNCATE removes all rows with no filter, so callers must use this path only
                    // for tables meant to be emptied.
                    sql = " TRUNCATE TABLE " + tableName + " ";
                    // The truncate is sent through RunQuery rather than ExecuteQuery, so no row
                    // count is read.
                    provider.RunQuery(sql);
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Delete records from a table which met the avalible time restrictions
        /// </summary>
        /// <param name="tableName">table to delete</param>
        /// <param name="maxRecords">amount of records to delete</param>
        public static void DeleteTable(string tableName, Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            // Rebuilt on every pass of the loop below for the current provider type.
            string sql;
            try
            {
                // One provider serves every batch of this call.
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Checked before each batch, so rows with DELETED=1 may remain when the window
                // closes.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle deletes at most maxRecords rows with DELETED=1, so the table must
                        // have a DELETED column.
                        sql = string.Format(" DELETE {0} WHERE DELETED=1 AND rownum <= {1} ", tableName, maxRecords);
                    }
                    else
                    {
                        // SQL Server form of the same delete, limited with TOP.
                        sql = string.Format(" DELETE TOP ({0}) {1} WHERE DELETED=1 ", maxRecords, tableName);
                    }
                    // The number deleted decides whether another batch follows.
                    int deletedRecords = provider.ExecuteQuery(sql);
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table, keeping the
                // original as inner exception.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// TruncateTable
        /// </summary>
        /// <param name="tableName">table to delete</param>
        public static void TruncateTable(string tableName)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Removes every row of the named table with no condition; tableName is
                // concatenated into the statement.
                string sql=" TRUNCATE TABLE " + tableName;
                provider.ExecuteQuery(sql);
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        ///  Low all old records archived with a specific attribute value
        /// </summary>
        /// <param name="tableName">name of the table to delete</param>
        /// <param name="attribName">name of the attribute to check</param>
        /// <param name="ranges">avalible ranges</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void DeleteTable(string tableName, string attribName, Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sql;
                // The window is re-checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // attribName names a flag column; only rows where it equals 1 are deleted,
                        // at most maxRecords per batch on Oracle.
                        sql = string.Format(" DELETE FROM {0} WHERE {1} = 1 AND rownum <= {2}", tableName, attribName, maxRecords);
                    }
                    else
                    {
                        // SQL Server batch with ROWLOCK and READPAST, so rows locked elsewhere are
                        // skipped and retried on a later pass.
                        sql = string.Format(" DELETE TOP ({0}) FROM {1}"
                                                  + "  WITH (ROWLOCK, READPAST) WHERE {2} = 1 ", maxRecords, tableName, attribName);
                    }

                    // A zero count here means no flagged rows remain, which ends the loop.
                    int deletedRecords = provider.ExecuteQuery(sql);
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Delete all deleted records from a specific table
        /// </summary>
        /// <param name="tableName">table name</param>
        public static void DeleteTable(string tableName, string attribName)
        {
            // Passing 0 selects the single unbatched delete in the overload below, removing every
            // row where attribName equals 1.
            DeleteTable(tableName, attribName, 0);
        }

        /// <summary>
        /// Delete a specific amount of records which are counted as deleted, from a specific table
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <param name="maxRecords">amount of record to delete</param>
        public static void DeleteTable(string tableName, string attribName, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;
                // A positive maxRecords deletes in batches; zero or negative runs a single delete
                // of all flagged rows, not a truncate.
                if (maxRecords > 0)
                {
                    // Seeded with maxRecords so the first loop test passes.
                    int totalRecords = maxRecords;
                    // Same stop rule as the batched DeleteTable, but the cap is a fixed 50 rather
                    // than a setting; with maxRecords 200 the loop ends after a batch deleting 20
                    // rows or fewer.
                    for (int iterations = 0; (totalRecords > maxRecords / 10) && iterations < 50; iterations++)
                    {
                        if (provider.ProviderType == EProviderType.Oracle)
                        {
                            sql = string.Format(" DELETE FROM {0} WHERE {1} = 1 AND rownum <= {2}", tableName, attribName, maxRecords);
                        }
                        else
                        {
                            sql = string.Format(" DELETE TOP ({0}) FROM {1}"
                                                  + "  WITH (ROWLOCK, READPAST) WHERE {2} = 1 ", maxRecords, tableName, attribName);
                        }

                        // Holds the last batch count only, which feeds the loop condition.
                        totalRecords = provider.ExecuteQuery(sql);
                    }
                }
                else
                {
                    // Deletes every row whose flag column equals 1 in one statement.
                    sql = " DELETE " + tableName + " WHERE " + attribName + " = 1 ";
                    provider.RunQuery(sql);
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the BA scope records that are not related with any workitem
        /// </summary>
        /// <param name="ranges">range going to be used</param>
        /// <param name="maxRecords">amount of records to delete</param>
        public static void DeleteBAScope(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;
                // Checked before each batch, so scopes may remain when the window closes.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle removes up to maxRecords scopes with speScopeType 2 or 4 and
                        // disabled = 1 that no WORKITEM row references through idWorkItemScope.
                        sql = " DELETE FROM BASCOPE WHERE speScopeType IN (2,4) AND NOT EXISTS "
                               + " (SELECT idWorkItemScope FROM WORKITEM WHERE WORKITEM.idWorkItemScope = BASCOPE.idScope) "
                               + "AND BASCOPE.disabled = 1"
                               + string.Format(" AND rownum <= {0}", maxRecords);
                    }
                    else
                    {
                        // SQL Server applies the same filter with TOP plus ROWLOCK and READPAST,
                        // so locked scope rows are left for a later pass.
                        sql = string.Format(" DELETE TOP ({0}) FROM BASCOPE "
                               + " WITH (ROWLOCK, READPAST) WHERE speScopeType IN (2,4) AND NOT EXISTS ", maxRecords)
                               + " (SELECT idWorkItemScope FROM WORKITEM WHERE WORKITEM.idWorkItemScope = BASCOPE.idScope) "
                               + " AND BASCOPE.disabled = 1";
                    }

                    // The deleted count drives the exit check below.
                    int deletedRecords = provider.ExecuteQuery(sql);
                    // Stops once no matching scope remains.
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the BA scope log tables
        /// </summary>
        /// <param name="ranges"></param>
        /// <param name="maxRecords"></param>
        public static void DeleteBAScopeLog(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;

                // Re-checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    // Removes log rows whose idScope has no BASCOPE row, so logs left behind by
                    // DeleteBAScope are among those deleted here.
                    if (provider.ProviderType == EProviderType.Oracle)
                        sql = " DELETE FROM BASCOPELOG WHERE NOT EXISTS " +
                               " (SELECT idScope FROM BASCOPE WHERE BASCOPE.idScope = BASCOPELOG.idScope) "
                               + string.Format(" AND rownum <= {0} ", maxRecords);
                    else
                        sql = string.Format(" DELETE TOP ({0}) FROM BASCOPELOG WITH (ROWLOCK, READPAST) WHERE NOT EXISTS ", maxRecords) +
                               " (SELECT idScope FROM BASCOPE WHERE BASCOPE.idScope = BASCOPELOG.idScope)";

                    // The affected count decides whether another batch runs.
                    int deletedRecords = provider.ExecuteQuery(sql);

                    // Ends once no orphaned log row remains.
                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// delete scheduled and asynchnous jobs
        /// </summary>
        /// <param name="isInternalJob">internal or scheduled flag</param>
        /// <param name="ranges">time ranges in which the job can be deleted</param>
        /// <param name="maxRecords">amount of records to delete</param>
        public static void DeleteJobs(bool isInternalJob, Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sql;

                // Checked before each batch of job ids.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // isInternalJob picks the JOB table, otherwise CUSTOMJOB; up to maxRecords
                        // ids of rows with DELETED=1 are read.
                        sql = " SELECT idJob FROM " +
                        (isInternalJob ? "JOB" : "CUSTOMJOB") +
                        " " + string.Format("WHERE DELETED=1 AND rownum <= {0} ", maxRecords);
                    }
                    else
                    {
                        // SQL Server form of the same selection, limited with TOP.
                        sql = string.Format(" SELECT TOP({0}) idJob FROM {1} WHERE DELETED=1 ", maxRecords, (isInternalJob ? "JOB" : "CUSTOMJOB"));
                    }

                    // The DataSet table name JOBS is used twice and must match.
                    DataTable dataTable = provider.RunQuery(sql, "JOBS").Tables["JOBS"];

                    // I we do not have Deleted Jobs
                    if (dataTable.Rows.Count == 0)
                        break;

                    // Manage Job
                    CJobManager job = new CJobManager(isInternalJob ? JobContentType.Data : JobContentType.Metadata);
                    // Each job is loaded by id through the manager, its steps and schedules are
                    // removed, and the job object is disposed before the next one.
                    foreach (DataRow drJob in dataTable.Rows)
                    {
                        // Delete Job from DB
                        CJob cJob = job.GetJob(Convert.ToInt32(drJob["idjob"]));
                        // Deletion goes through CJob, so no SQL delete is issued here for the job
                        // row.
                        cJob.DeleteJobStepsAndSchedules();
                        // Disposed per job so resources do not pile up inside a large batch.
                        cJob.Dispose();
                    }
                    // A new manager is created and disposed for each batch.
                    job.Dispose();
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Job_Error_Delete.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Job_Error_Delete, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes job (scheduled and asynchronous)
        /// </summary>
        /// <param name="bIsInternalJob">flag for internal or scheduled job</param>
        /// <param name="iMaxRecords">amount of records to be deleted</param>
        public static void deleteJobsImproved(bool bIsInternalJob, Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int iMaxRecords)
        {
            // Phase selector: 0 deletes JOB rows flagged DELETED=1, and 1 deletes job rows whose
            // case is closed.
            int stepDelete = 0;

            // One provider serves every batch and both phases and is disposed by the using block.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    int deletedRecords;
                    // Each pass runs the current phase; when phase 0 deletes nothing the same pass
                    // moves on to phase 1, and the loop ends once phase 1 deletes nothing.
                    do
                    {
                        // A closed window ends the loop before any statement of this pass runs.
                        if (!ranges.InActiveTimeRange())
                        {
                            break;
                        }

                        // Reset so the loop test sees only this pass's count.
                        deletedRecords = 0;

                        string sql;

                        // Phase 0 always targets JOB, whatever bIsInternalJob says.
                        if (stepDelete == 0)
                        {
                            if (provider.ProviderType == EProviderType.Oracle)
                            {
                                // Oracle deletes at most iMaxRecords JOB rows with DELETED=1.
                                sql = string.Format(" DELETE FROM JOB WHERE DELETED=1 AND rownum <= {0} ", iMaxRecords);
                            }
                            else
                            {
                                // SQL Server form of the same batch, limited with TOP.
                                sql = string.Format(" DELETE TOP({0}) FROM JOB WHERE DELETED=1 ", iMaxRecords);
                            }

                            deletedRecords = provider.ExecuteQuery(sql);

                            // An empty batch moves to phase 1 within this same pass, so
                            // deletedRecords is then replaced by the phase 1 count.
                            if (deletedRecords == 0)
                                stepDelete++;
                        }
                        // Not an else branch, so it runs right after phase 0 finishes in the same
                        // pass.
                        if (stepDelete == 1)
                        {
                            if (provider.ProviderType == EProviderType.Oracle)
                            {
                                // Phase two removes rows of JOB or CUSTOMJOB, per bIsInternalJob,
                                // whose case is closed.
                                sql = string.Format(" DELETE FROM {0} WHERE IDCASE IN (SELECT IDCASE FROM WFCASECL) AND rownum <= {1} ", (bIsInternalJob ? "JOB" : "CUSTOMJOB"), iMaxRecords);
                            }
                            else
                            {
                                // SQL Server uses the DELETE TOP FROM alias FROM table JOIN form,
                                // removing up to iMaxRecords rows of JOB or CUSTOMJOB joined to
                                // WFCASECL on IDCASE.
                                sql = string.Format(" DELETE TOP({0}) FROM JB FROM {1} JB INNER JOIN WFCASECL ON JB.IDCASE = WFCASECL.IDCASE ", iMaxRecords, (bIsInternalJob ? "JOB" : "CUSTOMJOB"));
                            }

                            // This count decides the loop: a full or partial batch repeats phase
                            // 1, zero ends the method.
                            deletedRecords = provider.ExecuteQuery(sql);
                        }

                    } while (deletedRecords != 0);
                }
                catch (ProviderException e)
                {
                    // Provider failures are reported under Job_Error_Delete.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Job_Error_Delete, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Cancel scheduled and asynchronous jobs in a closed range of time
        /// </summary>
        /// <param name="ranges">ranges to narrow the cancel</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void CancelJobsForClosedCases(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Checked before each batch of updates.
                while (ranges.InActiveTimeRange())
                {
                    // Jobs are flagged DELETED=1 rather than removed, so the DELETED=1 deletes
                    // elsewhere in this class pick them up later.
                    string sql = "UPDATE JOB SET DELETED = 1 WHERE idJob IN ";

                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle selects up to maxRecords jobs not yet flagged whose case appears
                        // in VWBA_WFE_WFCASECL.
                        sql += "(SELECT idJob FROM JOB INNER JOIN VWBA_WFE_WFCASECL WFCASECL ON JOB.idCase = WFCASECL.idCase "
                              + string.Format("WHERE JOB.DELETED = 0 AND rownum <= {0})", maxRecords);
                    }
                    else
                    {
                        // SQL Server form of the same selection with TOP.
                        sql += string.Format("(SELECT TOP ({0}) idJob FROM JOB ", maxRecords)
                              + "INNER JOIN VWBA_WFE_WFCASECL WFCASECL ON JOB.idCase = WFCASECL.idCase WHERE JOB.DELETED = 0)";
                    }

                    // Updated jobs no longer match JOB.DELETED = 0, so each pass picks new ones
                    // and the count reaches zero once none are left.
                    int UpdatedRecords = provider.ExecuteQuery(sql);
                    if (UpdatedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Cancel_Job_On_Closed_Cases.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_Job_On_Closed_Cases, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the scopelog and the scopes from closed cases
        /// </summary>
        /// <param name="ranges">ranges to narrow the cancel</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void DeleteScopeForClosedCases(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Each pass deletes one batch of logs and then one batch of scopes, re-checking
                // the window before the next pass.
                while (ranges.InActiveTimeRange())
                {
                    string sqlBaseQuery = null; // only the Oracle log delete uses it
                    string sqlScopeQuery;
                    // Computed per pass; the provider type is fixed for the call.
                    bool isOracle = provider.ProviderType == EProviderType.Oracle;

                    if (isOracle)
                    {                        
                        // Oracle log subquery: up to maxRecords scope ids of any type linked to a
                        // case in VWBA_WFE_WFCASECL.
                        sqlBaseQuery = "(SELECT idScope FROM BASCOPE INNER JOIN VWBA_WFE_WFCASECL ON BASCOPE.idCase = VWBA_WFE_WFCASECL.idCase "
                                          + string.Format("WHERE rownum <= {0})", maxRecords);
                        // Scope subquery: up to maxRecords ids of scopes with speScopeType 2 whose
                        // case appears in the closed-case view.
                        sqlScopeQuery = "(SELECT idScope FROM BASCOPE INNER JOIN VWBA_WFE_WFCASECL ON BASCOPE.idCase = VWBA_WFE_WFCASECL.idCase "
                                          + string.Format("WHERE BASCOPE.speScopeType = 2 AND rownum <= {0})", maxRecords);
                    }
                    else
                    {
                        // SQL Server scope subquery with TOP and the same filter.
                        sqlScopeQuery = string.Format("(SELECT TOP ({0}) idScope FROM BASCOPE ", maxRecords)
                                          + "INNER JOIN VWBA_WFE_WFCASECL ON BASCOPE.idCase = VWBA_WFE_WFCASECL.idCase WHERE BASCOPE.speScopeType = 2)";
                    }

                    //First delete the log
                    string sql = isOracle ?
                        "DELETE FROM BASCOPELOG WHERE idScope IN " + sqlBaseQuery :
                        string.Format("DELETE TOP({0}) FROM BASCOPELOG WITH (ROWLOCK, READPAST) ", maxRecords)
                          + "WHERE idScope IN(SELECT B.idScope FROM BASCOPE B INNER JOIN WFCASECL C ON B.idCase = C.idCase)";

                    // Logs are removed before the scope rows that their idScope points to.
                    int deletedRecords = provider.ExecuteQuery(sql);

                    //Then delete the case scopes
                    string rowLock = isOracle ? string.Empty : "WITH(ROWLOCK, READPAST)";
                    // The outer speScopeType = 2 test repeats the subquery's filter; on SQL Server
                    // the ROWLOCK and READPAST hints go right after the table name.
                    sql = "DELETE FROM BASCOPE " + rowLock + " WHERE speScopeType = 2 AND idScope IN " + sqlScopeQuery;

                    // Count of scopes removed in this pass.
                    int sql2DeleteRecords = provider.ExecuteQuery(sql);

                    // The loop ends only when both the log and the scope delete affect nothing in
                    // the same pass.
                    if (deletedRecords == 0 && sql2DeleteRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Cancel_Job_On_Closed_Cases.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_Job_On_Closed_Cases, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        /// <summary>
        /// Deletes SplitExitCounter in closed cases with Async element
        /// </summary>
        /// <param name="ranges">ranges to narrow the cancel</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void DeleteSplitExitCounterForClosedWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // The cleanup runs only when the MaxThreadsForAsynchWorkitems setting, defaulting to
            // 4, is above zero; otherwise the method returns without touching the database.
            if (CSettingsFactory.GetValue<int>("MaxThreadsForAsynchWorkitems", 4) > 0)
            {
                // Declared outside the try so the finally block can dispose it.
                IDataProvider provider = null;
                try
                {
                    provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                    // Checked before each batch.
                    while (ranges.InActiveTimeRange())
                    {
                        // Removes SPLITEXITCOUNTER rows of closed work items whose task has
                        // idTaskType 18.
                        string sql = "DELETE FROM SPLITEXITCOUNTER WHERE idWorkitem IN ";
                        if (provider.ProviderType == EProviderType.Oracle)
                        {
                            // provider.DatabaseProperties.SelectWithNoLock supplies
                            // provider-specific text inserted after each table name in the
                            // subquery.
                            sql += "(SELECT idWorkitem FROM VWBA_WFE_WORKITEMCL " + provider.DatabaseProperties.SelectWithNoLock + " INNER JOIN TASK " + provider.DatabaseProperties.SelectWithNoLock + " ON VWBA_WFE_WORKITEMCL.idTask = TASK.idTask "
                                  + string.Format("WHERE TASK.idTaskType = 18 AND rownum <= {0})", maxRecords);
                        }
                        else
                        {
                            // SQL Server form of the same selection, limited with TOP.
                            sql += string.Format("(SELECT TOP ({0}) idWorkitem FROM VWBA_WFE_WORKITEMCL {1} ", maxRecords, provider.DatabaseProperties.SelectWithNoLock)
                                  + "INNER JOIN TASK " + provider.DatabaseProperties.SelectWithNoLock + " ON VWBA_WFE_WORKITEMCL.idTask = TASK.idTask WHERE TASK.idTaskType = 18)";
                        }

                        // The count decides whether another batch follows.
                        int deletedRecords = provider.ExecuteQuery(sql);
                        if (deletedRecords == 0)
                            break;
                    }
                }
                catch (ProviderException e)
                {
                    // Provider failures are reported under Cancel_Job_On_Closed_Cases.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_Job_On_Closed_Cases, e.Message, e);
                }
                finally
                {
                    if (provider != null)
                    {
                        provider.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Cancel scheduled and asynchronous jobs which are not related to any work item
        /// </summary>
        /// <param name="ranges">the time range to cancel the jobs</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void CancelJobsForDeletedWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    // Jobs are both flagged deleted and disabled, so an updated job fails
                    // (jobEnabled = 1 OR Deleted = 0) and is not selected again.
                    string sql = "UPDATE JOB SET DELETED = 1, JOBENABLED = 0 WHERE idJob IN ";

                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // On Oracle the rownum test sits outside the closing parenthesis of the
                        // subquery, so it limits the rows the UPDATE itself touches; a job whose
                        // idWorkitem is null matches no work item and is selected too.
                        sql += "(SELECT JOB.idJob FROM JOB WHERE (JOB.jobEnabled = 1 OR JOB.Deleted = 0) "
                              + string.Format("AND (SELECT COUNT(idWorkitem) FROM WORKITEM WHERE idWorkitem = JOB.idWorkitem) = 0) AND rownum <= {0}", maxRecords);
                    }
                    else
                    {
                        // SQL Server selects up to maxRecords such jobs with TOP inside the
                        // subquery.
                        sql += string.Format("(SELECT TOP ({0}) JOB.idJob FROM JOB ", maxRecords)
                              + "WHERE (JOB.jobEnabled = 1 OR JOB.Deleted = 0) AND (SELECT COUNT(idWorkitem) FROM WORKITEM WHERE idWorkitem = JOB.idWorkitem) = 0)";
                    }

                    // Zero updated rows means no remaining job points at a missing work item.
                    int UpdatedRecords = provider.ExecuteQuery(sql);
                    if (UpdatedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Cancel_Job_On_Closed_Cases.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_Job_On_Closed_Cases, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        /// <summary>
        /// Cancel scheduled and asynchronous jobs which are not related to any work item. Use a join instead a sub query to improve performance
        /// </summary>
        internal static void cancelJobsForDeletedWorkitemsImproved(IOperationalRange ranges, int iMaxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;

                // The statement is built in the body and executed in the loop condition, so it
                // repeats while each execution affects rows; the window check breaks before any
                // execution.
                do
                {
                    if (!ranges.InActiveTimeRange())
                    {
                        break;
                    }
                    // This prefix is kept only on Oracle; the SQL Server branch replaces the whole
                    // string.
                    sql = "UPDATE JOB SET DELETED = 1, JOBENABLED = 0 WHERE idJob IN ";

                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle runs the same flag-and-disable update as
                        // CancelJobsForDeletedWorkitems, limited by rownum.
                        sql += string.Format("(SELECT JOB.idJob FROM JOB WHERE (JOB.jobEnabled = 1 OR JOB.Deleted = 0) " +
                            "AND (SELECT COUNT(idWorkitem) FROM WORKITEM WHERE idWorkitem = JOB.idWorkitem) = 0) AND rownum <= {0}", iMaxRecords);
                    }
                    else
                    {
                        // On SQL Server the string becomes a delete of up to iMaxRecords JOB rows
                        // whose work item is in WORKITEMCL, so rows are removed rather than
                        // flagged.
                        sql = string.Format("DELETE TOP ({0}) FROM JB FROM JOB JB INNER JOIN WORKITEMCL WCL ON JB.idWorkitem = WCL.idWorkitem", iMaxRecords);
                    }
                } while (provider.ExecuteQuery(sql) != 0);
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Cancel_Job_On_Closed_Cases.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_Job_On_Closed_Cases, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Disables the asynchronous workitems of closed cases
        /// </summary>
        /// <param name="ranges">the time range to cancel the jobs</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void DisableAsynchExecutionsForDeletedWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    // Updated items end with awEnabled = 0 and awState = 0, which no longer match
                    // the selection, so each pass picks new items.
                    string sql = "UPDATE ASYNCHWORKITEM SET awEnabled = 0, awState = 0 WHERE idAsynchWorkitem IN( ";

                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // AND binds tighter than OR, so on Oracle the rownum limit applies only to
                        // the awEnabled = 0 branch and the awEnabled = 1 rows are not limited by
                        // it. The join compares the item's case with the closed case.
                        sql += "SELECT idAsynchWorkitem FROM ASYNCHWORKITEM AW INNER JOIN VWBA_WFE_WFCASECL WFCASECL ON AW.idCase = WFCASECL.idCase "
                              + string.Format("WHERE awEnabled = 1 OR (awEnabled = 0 AND awState <> 0) AND rownum <= {0})", maxRecords);
                    }
                    else
                    {
                        // On SQL Server TOP caps the whole subquery, so at most maxRecords items
                        // of closed cases that are enabled, or disabled with a nonzero state, are
                        // updated per pass.
                        sql += string.Format("SELECT TOP ({0}) idAsynchWorkitem FROM ASYNCHWORKITEM AW ", maxRecords)
                              + "INNER JOIN VWBA_WFE_WFCASECL WFCASECL ON AW.idCase = WFCASECL.idCase WHERE awEnabled = 1 OR (awEnabled = 0 AND awState <> 0))";
                    }

                    // Zero updated rows ends the loop.
                    int UpdatedRecords = provider.ExecuteQuery(sql);
                    if (UpdatedRecords == 0)
                        break;
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are reported under Cancel_AwiExec_On_Closed_Cases.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Cancel_AwiExec_On_Closed_Cases, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes asynchronous workitems execution for closed cases
        /// </summary>
        /// <param name="ranges">the time range to restrict the time to initiate the deletion</param>
        /// <param name="maxRecords">amount of record to process</param>
        public static void DeleteAsynchExecutionForDeletedWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            int totalDeletedRecords;
            // Runs the count on its own short-lived provider, disposed before the delete loop
            // starts.
            using (IDataProvider countProvider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                CountAmountOfAsyncClosedWorkitems(countProvider);
            }
            // Accumulates the ASYNCHWORKITEM rows removed during this call.
            totalDeletedRecords = 0;

            // The same provider runs all three deletes of every pass.
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    // Each pass reads a new id list, so the loop stops when the window closes or
                    // no closed asynch item is left.
                    while (ranges.InActiveTimeRange())
                    {
                        string sql;
                        // GetIdAsyncWICL opens its own provider and returns ids as a comma
                        // separated list, capped at 999 when maxRecords exceeds 1000.
                        string assynIds = GetIdAsyncWICL(maxRecords);
                        // An empty string means no eligible ids, which ends the loop.
                        if (assynIds.Length <= 0)
                        {
                            break;
                        }

                        // removing execution
                        sql = "DELETE FROM ASYNCHWORKITEMRUNNING WHERE idAsynchWorkitem IN(" + assynIds + ")";
                        // Running records go first, then retries, and the asynch work item rows
                        // last, so dependents are removed before the rows they refer to.
                        int deletedRunningWiCases = provider.ExecuteQuery(sql);

                        // removing retry
                        sql = "DELETE FROM ASYNCHWIRETRY WHERE idAsynchWorkitem IN(" + assynIds + ")";
                        int deletedWiRetryCases = provider.ExecuteQuery(sql);

                        // removing awi
                        sql = "DELETE FROM ASYNCHWORKITEM WHERE idAsynchWorkitem IN(" + assynIds + ")";
                        // Once these rows are gone they no longer join to WORKITEMCL, so the next
                        // call returns different ids.
                        int deletedWiCases = provider.ExecuteQuery(sql);
                        totalDeletedRecords += deletedWiCases;
                    }
                }
                catch (ProviderException e)
                {
                    // Provider failures are reported under Delete_AwiExec_On_Closed_Cases; other
                    // exceptions pass through.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Delete_AwiExec_On_Closed_Cases, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Estimates pending batches by dividing each count by its batch size with integer
        /// division; for example 2500 rows with maxRecords 1000 count as 2, and counts below the
        /// batch size add 0; both sizes must be non-zero or the division throws.
        /// </summary>
        public static int CountAllCaseDataPendingCleanup(int maxRecords, int maxRecordsForHeavyOperations)
        {
            // All five counts share this one provider, disposed when the sum is returned.
            using (IDataProvider provider = CDatabaseFactory.getDatabaseFactory().createDataProvider())
            {
                // Work items selected by DeleteCancelWorkitemsByEventsBasedExc, measured in normal
                // batches.
                var casesToClosetask = CountClosedWorkitemsExcludingEventBased(provider) / maxRecords;
                var workItemsToMoveTask = GetAmountOfWorkitemsToCloseAndMove(provider) / maxRecords;
                // Upload logs and archivable cases are measured in the larger heavy-operation
                // batch size.
                var uploadLogsToClean = GetAmountOfFileUploadLogsToClean(provider) / maxRecordsForHeavyOperations;
                var casesToArchiveTask = CountAmountOfCasesToArchive(provider) / maxRecordsForHeavyOperations;
                // Closed asynch work items, counted without the age filter GetIdAsyncWICL applies.
                var asynchWorkitemsTask = CountAmountOfAsyncClosedWorkitems(provider) / maxRecords;

                return casesToClosetask + workItemsToMoveTask + uploadLogsToClean
                       + casesToArchiveTask + asynchWorkitemsTask;
            }
        }

        /// <summary>
        /// Removes closed work items with idWorkItemState 13 one at a time, deleting their state
        /// log, transition and assignation logs and current assignees before the work item row
        /// itself.
        /// </summary>
        public static void DeleteCancelWorkitemsByEventsBasedExc(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;
            // Kept outside the try so the error message can report the last work item processed;
            // it stays 0 if the failure happens before any row.
            long idWorkItem = 0;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Running count of work items visited across passes.
                int totalWorkItems = 0;
                // Checked before each batch of ids.
                while (ranges.InActiveTimeRange())
                {
                    int workItems = 0;
                    string sql;

                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // Oracle reads up to maxRecords ids of closed work items with
                        // idWorkItemState 13.
                        sql = string.Format(" SELECT idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 AND rownum <= {0} ", maxRecords);
                    }
                    else
                    {
                        // SQL Server form of the same selection, limited with TOP.
                        sql = string.Format(" SELECT TOP ({0}) idWorkitem FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13 ", maxRecords);
                    }

                    // The DataSet table name WORKITEM is used twice and must match.
                    DataTable closedWorkitems = provider.RunQuery(sql, "WORKITEM").Tables["WORKITEM"];

                    // An empty batch means nothing matches any more, which ends the loop.
                    if (closedWorkitems.Rows.Count == 0)
                        break;

                    // Rows are handled one by one, so a failure stops the batch part way with
                    // earlier items already deleted.
                    foreach (DataRow closedWorkitem in closedWorkitems.Rows)
                    {
                        if (closedWorkitem["idWorkItem"] != null)
                        {
                            // The id is stored before any delete so the catch below can name it.
                            idWorkItem = Convert.ToInt64(closedWorkitem["idWorkItem"]);
                            // The id parameter is added again before each statement that uses
                            // @iWorkItemId.
                            provider.AddParameter("@iWorkItemId", EDataType.BigInt, sizeof(long), idWorkItem);
                            provider.RunQuery(" DELETE WISTATELOG WHERE idWorkItem = @iWorkItemId");

                            // Log entries kept by the transition and assignation services are
                            // removed through those services rather than by SQL here.
                            ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service.DeleteTransitionLogWorkItem(idWorkItem);
                            ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.DeleteAssignationLogWorkItem(idWorkItem);

                            provider.AddParameter("@iWorkItemId", EDataType.BigInt, sizeof(long), idWorkItem);
                            provider.RunQuery(" DELETE CURRENTASSIGNEE WHERE idWorkItem = @iWorkItemId");

                            provider.AddParameter("@iWorkItemId", EDataType.BigInt, sizeof(long), idWorkItem);
                            // The work item row goes last, after every dependent row.
                            provider.RunQuery(" DELETE WORKITEM WHERE idWorkItem = @iWorkItemId");
                        }

                        // Counted for each row in the batch.
                        workItems++;
                    }

                    totalWorkItems += workItems;
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped, with the failing or last processed work item id
                // appended to the message.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_DB_Error_DeleteCancelWorkitemsByEventsBasedExc, e.Message + " - idWorkItem: " + idWorkItem.ToString(), e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Counts the same rows DeleteCancelWorkitemsByEventsBasedExc selects, closed work items
        /// with idWorkItemState 13.
        /// </summary>
        private static int CountClosedWorkitemsExcludingEventBased(IDataProvider dataProvider)
        {
            return Convert.ToInt32(dataProvider.RunQueryScalar("SELECT COUNT(*) FROM WORKITEM WHERE wiClosed = 1 AND idWorkItemState = 13"));
        }

        /// <summary>
        /// Update a specifi table column where the table meet a time range to update.
        /// </summary>
        /// <param name="tableName">name of the table to update</param>
        /// <param name="attribName">name of the attribute to walk throw the table and update</param>
        /// <param name="value">value of the attribute to process</param>
        /// <param name="ranges">time ranges</param>
        /// <param name="maxRecords">amount of records to update by attempt</param>
        public static void UpdateTableColumn(string tableName, string attribName, string value, Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sql;
                // Checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // value is inserted into the SQL text as is, so it must be a valid literal
                        // such as 0 or 'X'; only rows whose column differs from it are updated,
                        // and rows where the column is NULL never satisfy <> and stay untouched.
                        sql = string.Format(" UPDATE {0} SET {1} = {2} WHERE rownum <= {3} AND {4} <> {5}", tableName, attribName, value, maxRecords, attribName, value);
                    }
                    else
                    {
                        // SQL Server form of the same update, limited with TOP.
                        sql = string.Format(" UPDATE TOP ({0}) {1} SET {2} = {3} WHERE {4} <> {5}", maxRecords, tableName, attribName, value, attribName, value);
                    }

                    // Updated rows now equal value and drop out of the filter, so the count
                    // reaches zero once all rows match.
                    int updatedRecords = provider.ExecuteQuery(sql);
                    if (updatedRecords == 0)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Instance method, unlike the rest of the class, that sets dplyWfeScheduledTimeRange on
        /// the WFESCHEDULEDTIMERANGE row whose key equals keyWhere.
        /// </summary>
        public void UpdateTableColumn(string value, string keyWhere)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                string sql;

                // Both values are bound as VarChar of size 1000, with the null flag set when the
                // argument is null.
                provider.AddParameter("@value", EDataType.VarChar, 1000, value == null, value);
                provider.AddParameter("@keyWhere", EDataType.VarChar, 1000, keyWhere == null, keyWhere);
                sql = " UPDATE WFESCHEDULEDTIMERANGE SET dplyWfeScheduledTimeRange = @value WHERE idWfeScheduledTimeRange = @keyWhere ";
                // Runs once with no batching or time window check.
                provider.RunQuery(sql);
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the not activator users from assignation table.
        /// </summary>
        /// <param name="ranges">The ranges.</param>
        public static void DeleteNotActivatorUsersFromAssignationLog(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Checked before each batch of assignation entries.
                while (ranges.InActiveTimeRange())
                {
                    // Asks the assignation log service for activator entries of the ToLaned and
                    // ToBeActivated types.
                    List<AssignationUserLogInfo> assignations = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>
                                          .Service
                                          .GetActivatorAssigLog(EAssignationLogType.ToLaned, EAssignationLogType.ToBeActivated);

                    // An empty list ends the loop even while the window is still open.
                    if (assignations.Count == 0)
                    {
                        break;
                    }

                    // Each entry is removed by user, case, task and work item id through the same
                    // service.
                    foreach (AssignationUserLogInfo assignation in assignations)
                    {
                        ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>
                            .Service
                            .DeleteAssignationLogActivator(assignation.IdUser, assignation.IdCase,
                                                       assignation.IdTask, assignation.IdWorkItem);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_AssignationLog_DeleteNotActivator.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_AssignationLog_DeleteNotActivator, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes JOBRUNNING rows of jobs whose work item is closed; the join needs the JOB rows,
        /// so it only finds running records while those jobs still exist.
        /// </summary>
        public static void DeleteJobRunningRecordsForClosedWorkitems(Prirenor.UtilCommon.Scheduler.Interfaces.IOperationalRange ranges, int iMaxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;
            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;

                // Checked before each batch.
                while (ranges.InActiveTimeRange())
                {
                    if (provider.ProviderType == EProviderType.Oracle)
                    {
                        // On Oracle the rownum limit sits on the outer delete, capping the
                        // JOBRUNNING rows removed per pass.
                        sql = string.Format(" DELETE FROM JOBRUNNING WHERE idJob IN( SELECT JB.idJob FROM JOB JB INNER JOIN WORKITEMCL WCL ON JB.idWorkitem = WCL.idWorkitem ) AND rownum <= {0}", iMaxRecords); 
                    }
                    else
                    {
                        // SQL Server joins JOBRUNNING through JOB to WORKITEMCL and deletes up to
                        // iMaxRecords rows via the alias.
                        sql = string.Format(" DELETE TOP ({0}) FROM JR FROM JOBRUNNING JR INNER JOIN JOB JB ON JB.idJob = JR.idJob INNER JOIN WORKITEMCL WCL ON JB.idWorkitem = WCL.idWorkitem ", iMaxRecords);
                    }

                    // The count decides whether another batch follows.
                    int deletedRecords = provider.ExecuteQuery(sql);

                    if (deletedRecords == 0)
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the closed cases.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetClosedCases()
        {
            // Disposed by the using block even when the catch rethrows.
            using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Returns idCase and the application name for cases whose estimated solution
                    // date is set and earlier than one hour ago; the joins drop cases that cannot
                    // reach an application row.
                    StringBuilder sql = new StringBuilder(@"
                    SELECT A.idCase, E.appName FROM WFCASE A 
                    INNER JOIN WORKFLOW B ON A.idWorkflow = B.idWorkflow 
                    INNER JOIN WFCLASS C ON B.idWFClass = C.idWfClass
                    INNER JOIN CATEGORY D ON C.idCategory = D.idCategory
                    INNER JOIN APPLICATION E ON D.idApplication = E.idApplication
                    WHERE A.casEstimatedSolutionDate IS NOT NULL AND A.casEstimatedSolutionDate <
                ");
                    // In Oracle sysdate-1/24 subtracts a twenty-fourth of a day, one hour, so at
                    // 10:00 only dates before 09:00 match; SQL Server uses DATEADD with
                    // SYSDATETIMEOFFSET for the same cutoff.
                    if (provider.ProviderType == EProviderType.Oracle)
                        sql.Append(" (sysdate-1/24)");

                    else
                        sql.Append(" DATEADD(hour, -1, SYSDATETIMEOFFSET())");

                    // The DataSet table name ClosedCases is used twice and must match.
                    return provider.RunQuery(sql.ToString(), "ClosedCases").Tables["ClosedCases"];
                }
                catch (Exception ex)
                {
                    // Any failure is reported under Scheduler_GetJobs_Error with a fixed message.
                    throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_GetJobs_Error, "Could not retrieve pending close cases", ex);
                }
            }
        }

        /// <summary>
        /// Drops all cached execution plans releated on BASCOPELOG to avoid
        /// bad performance. If SQLServer
        /// </summary>
        public static void DropExecutionPlanFoBascopelog()
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Runs only when EngineRunningInCloud is false (its default), the provider is not
                // Oracle, and the login holds ALTER SERVER STATE; the Oracle test comes before the
                // permission query, so sys.fn_my_permissions is only queried on SQL Server.
                if (!ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingsValueService>.Service.GetValidValue<bool>("EngineRunningInCloud", false) && provider.ProviderType != EProviderType.Oracle
                    && Convert.ToInt32(provider.RunQueryScalar("SELECT COUNT(*) FROM sys.fn_my_permissions(NULL, NULL) WHERE permission_name = 'ALTER SERVER STATE'")) > 0) //check alter server state permission
                {
                    // Builds a query that produces one DBCC FREEPROCCACHE statement per cached
                    // plan whose text updates or inserts into BASCOPELOG, with CONVERT style 1
                    // rendering plan_handle as a 0x hex string, and passes it to
                    // spBA_Sync_ExecQueries with arguments 1 and 1; texts containing CROSS APPLY
                    // or DB_INDEX are excluded.
                    string sql = @"DECLARE @EPLAN VARCHAR(8000) SET @EPLAN = N'SELECT ''DBCC FREEPROCCACHE (''+CONVERT([varchar](512), plan_handle, 1)+'')'' FROM sys.dm_exec_cached_plans CROSS APPLY sys.dm_exec_sql_text(plan_handle) AS st WHERE text NOT LIKE ''%CROSS APPLY%'' AND text NOT LIKE ''%DB_INDEX%'' AND (text LIKE N''%UPDATE BASCOPELOG%'' OR text LIKE N''%INSERT INTO BASCOPELOG%'')' EXEC spBA_Sync_ExecQueries @EPLAN, 1, 1 ";

                    // The statement is sent through ExecuteQuery and its row count is not read.
                    provider.ExecuteQuery(sql);
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the BA scope log from case scopes.
        /// </summary>
        /// <param name="ranges">The ranges.</param>
        /// <param name="iMaxRecords">The maximum records.</param>
        internal static void DeleteBAScopeLogFromCaseScopes(IOperationalRange ranges, int iMaxRecords)
        {
            // Any exception from the loop or from disposing the provider is wrapped by the catch
            // below.
            try
            {
                // One provider serves every batch and is disposed by the using block.
                using (IDataProvider provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // Computed once because the provider type does not change during the call.
                    bool isOracle = provider.ProviderType == EProviderType.Oracle;
                    string sql;
                    // The statement is built in the body and executed in the loop condition,
                    // repeating while each run deletes rows; a closed window breaks before
                    // execution.
                    do
                    {
                        if (!ranges.InActiveTimeRange())
                        {
                            break;
                        }
                        // Reset before the branch below assigns the statement for this pass.
                        sql = string.Empty;
                        if (isOracle)
                        {
                            // For scopes with speScopeType 0, keeps only enabled log rows carrying
                            // the scope's highest enabled slOrder; with enabled rows at slOrder 1,
                            // 2 and 3 it deletes 1 and 2 and keeps 3, disabled rows are always
                            // deleted, and a scope with no enabled row loses every log row.
                            sql = string.Format(@"DELETE FROM BASCOPELOG bl
                            WHERE  bl.idScope IN (SELECT idScope FROM BASCOPE b WHERE b.speScopeType = 0)
                            AND bl.id NOT IN(SELECT blid.id 
                                          FROM BASCOPELOG blid
                                          WHERE blid.idScope = bl.idScope AND blid.disabled = 0
                                            AND blid.slOrder IN  (SELECT MAX(blintorder.slOrder)
                                                                  FROM BASCOPELOG blintorder
                                                                  WHERE blintorder.idScope = bl.idScope  AND blintorder.disabled = 0))
                            AND rownum <= {0}", iMaxRecords);
                        }
                        else
                        {
                            // SQL Server version of the same rule, joining BASCOPE and limiting
                            // each batch with TOP (@range).
                            sql = @"DELETE TOP (@range) bl
                            FROM BASCOPELOG bl
                            INNER JOIN BASCOPE b ON b.idScope = bl.idScope
                            WHERE b.speScopeType = 0
                            AND id NOT IN(SELECT id FROM BASCOPELOG blid 
                                WHERE blid.idScope = bl.idScope AND blid.disabled = 0
                                AND blid.slOrder IN  (SELECT MAX(blintorder.slOrder)
                                    FROM BASCOPELOG blintorder 
                                WHERE blintorder.idScope = bl.idScope  AND blintorder.disabled = 0))";
                            // @range is added again on every pass so the statement has its batch
                            // size each time it runs.
                            provider.AddParameter("@range", EDataType.Int, 0, iMaxRecords);
                        }
                    } while (provider.ExecuteQuery(sql) != 0);
                }
            }
            catch (Exception e)
            {
                // Any exception is wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
        }

        /// <summary>
        /// Gets the fix query string for spBA_WFE_close_process
        /// This corrects the query insert instruction
        /// </summary>
        /// <param name="procDefId">The procedure identifier.</param>
        /// <param name="procId">The procedure identifier.</param>
        /// <param name="idCaseAccess">The identifier case access.</param>
        /// <returns></returns>
        static string GetFixQueryspBA_WFE_close_process(int? procDefId, int procId, int? idCaseAccess)
        {
            //Enveloping the insert case in a PL/SQL BEGIN block, and removing the unneeded KEEP DENSE_RANK
            //FIRST parameter in the iduserInitiated.
            string fixedQry = @"
                    DECLARE
                    aBaTmpCountVar number(10);
                    BEGIN
                             INSERT INTO WFCASECL
                                (idCase,
                                 casCreationDate,
                                 casSolutionDate,
                                 casEstimatedSolutionDate,
                                 priority,
                                 severity,
                                 idWorkflow,
                                 idCreatorUser,
                                 idCaseManager,
                                 idCaseState,
                                 idParentCase,
                                 idParentTask,
                                 idSubProcType,
                                 radNumber,
                                 idParentWorkItem,
                                 casExtEstimatedSolutionDate,
                                 idCasePath,
			                     ancestorPath,
                                 amount,
                                 idOrg,
                                 duration,
                                 idCaseAccess,
                                 CaseGUID,
                                 hasCaseNumber,
			                     caseArchived,
                                 guidPlan,
			                     guidAdhocProcess)
                                SELECT idCase,
                                       casCreationDate,
                                       CASE
                                          WHEN casEstimatedSolutionDate IS NULL THEN SYSDATE
                                          ELSE casSolutionDate
                                       END AS casSolutionDate,
                                       CASE
                                          WHEN casEstimatedSolutionDate IS NULL THEN
                                           casSolutionDate
                                          ELSE
                                           casEstimatedSolutionDate
                                       END AS casEstimatedSolutionDate,
                                       priority,
                                       severity,
                                       idWorkflow,
                                       idCreatorUser,
                                       idCaseManager,
                                       idCaseState,
                                       idParentCase,
                                       idParentTask,
                                       idSubProcType,
                                       radNumber,
                                       idParentWorkItem,
                                       casExtEstimatedSolutionDate,
                                       idCasePath,
				                       ancestorPath,
                                       amount,
                                       idOrg,
                                       duration,
                                       idCaseAccess,
                                       CaseGUID,
                                       CASE
                                          WHEN hasCaseNumber IS NULL THEN 1
                                          ELSE hasCaseNumber
                                       END AS hasCaseNumber,
				                       caseArchived,
                                       guidPlan,
				                       guidAdhocProcess
                                  FROM WFCASE
                                 WHERE (:nIdWorkflow IS NULL OR WFCASE.idWorkflow = :nIdWorkflow)
                                   AND WFCASE.idCase = :nIdCase;
      
                             DELETE SUBPROCMULTIINSTCOUNT
                              WHERE SUBPROCMULTIINSTCOUNT.idCase = :nIdCase;
      
                             DELETE WFCASE 
		                     WHERE WFCASE.idCase = :nIdCase;
      
                             DELETE ASSIGNATIONLOG
                              WHERE ASSIGNATIONLOG.idCase = :nIdCase;
		  
                             IF (:abortReason IS NOT NULL AND LENGTH(:abortReason) > 0) 
		                     THEN
                                INSERT INTO WFCASEABORTREASON (idCase, abortReason)VALUES (:nIdCase,:abortReason);
                             END IF;
      
                             SELECT COUNT(1) INTO aBaTmpCountVar
                               FROM WFCASE
                              WHERE WFCASE.IDCASEACCESS = :nIdCaseAccess;
      
                             IF aBaTmpCountVar = 0 
		                     THEN
                                DELETE FROM BACASEACCESSOPEN WHERE IDCASEACCESS = :nIdCaseAccess;
	   
         
                             END IF;
                          EXCEPTION WHEN OTHERS THEN
                                ROLLBACK;
                                raise_application_error (-20002,'Error closing process.');

                          END;";
            // The PL/SQL block copies the case into WFCASECL, using SYSDATE as solution date and
            // the old solution date as estimate when the estimate is null, deletes its
            // SUBPROCMULTIINSTCOUNT, WFCASE and ASSIGNATIONLOG rows, stores a non-empty abort
            // reason, and drops BACASEACCESSOPEN when no case uses the access id; any error rolls
            // back and raises an application error, and all values arrive through binds
            // DeleteProcess adds.
            return fixedQry;
        }

        /// <summary>
        /// Gets the maximum number of iterations counter.
        /// </summary>
        /// <param name="settingName">Name of the setting.</param>
        /// <param name="defaultValue">The default value in case that of a problem with the get of the settings.</param>
        /// <returns></returns>
        static int GetMaxIterationsCounter(string settingName, int defaultValue)
        {
            // Returned unchanged when the setting is absent.
            int maxIterationsCounter = defaultValue;

            // Reads the setting by name; the parse below runs only when a value exists.
            if (Prirenor.Settings.CSettingsFactory.Settings[settingName] != null)
            {
                // int.TryParse sets the output to 0 when parsing fails, so a non-numeric setting
                // yields 0 and the batched DeleteTable loop then runs no iterations.
                int.TryParse(Prirenor.Settings.CSettingsFactory.Settings[settingName], out maxIterationsCounter);
            }

            // Either the default, the parsed setting, or 0 after a failed parse.
            return maxIterationsCounter;
        }

        /// <summary>
        /// Counts the amount of asynchronous closed workitems.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns></returns>
        private static int CountAmountOfAsyncClosedWorkitems(IDataProvider dataProvider)
        {
            // Counts asynch work items joined to a closed work item in WORKITEMCL, with none of
            // the age filtering GetIdAsyncWICL applies; the caller owns the provider.
            return Convert.ToInt32(dataProvider.RunQueryScalar(
                              @"
                               SELECT COUNT(idAsynchWorkitem) 
                               FROM ASYNCHWORKITEM AW 
                                INNER JOIN WORKITEMCL ON AW.idWorkitem = WORKITEMCL.idWorkitem"));
        }

        /// <summary>
        /// gets the idAsyncWorkitems for the closed workitmes.
        /// </summary>
        /// <param name="maxRecords">maximum amount of workitems to consult.</param>
        /// <returns>a String of idasyncworkitems grouped in a coma separated string</returns>
        private static string GetIdAsyncWICL(int maxRecords)
        {
            // Declared outside the try so the finally block can dispose it.
            IDataProvider provider = null;
            // Stays empty when no rows qualify, which the caller takes as the signal to stop.
            string result = String.Empty;
            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                string sql;
                // 0 means no age filter is applied.
                int daysToKeepAssynchWorkItems = 0;

                // A missing or empty DaysToKeepAsynchWorkitems setting is treated as "0".
                string sDaystoKeepAssynchWorkItems = string.IsNullOrEmpty(CSettingsFactory.Settings["DaysToKeepAsynchWorkitems"]) ? "0" : CSettingsFactory.Settings["DaysToKeepAsynchWorkitems"];

                if (sDaystoKeepAssynchWorkItems != "0")
                {
                    // A non-numeric setting fails to parse and leaves 0, so no age filter is
                    // applied either.
                    int.TryParse(sDaystoKeepAssynchWorkItems, out daysToKeepAssynchWorkItems);
                }

                if (provider.ProviderType == EProviderType.Oracle)
                {
                    // The batch is capped at 999 when maxRecords exceeds 1000, so 5000 reads 999
                    // while 1000 reads 1000.
                    sql = "SELECT idAsynchWorkitem FROM ASYNCHWORKITEM AW INNER JOIN WORKITEMCL ON AW.idWorkitem = WORKITEMCL.idWorkitem " +
                        string.Format("WHERE rownum <= {0}", maxRecords > 1000 ? 999 : maxRecords);

                    if (daysToKeepAssynchWorkItems > 0)
                    {
                        // Only items created at least the configured number of days ago are
                        // returned; the condition is joined with AND after the rownum limit.
                        sql += " AND awCreationDate <= SYSDATE - " + daysToKeepAssynchWorkItems;
                    }
                }
                else
                {
                    // SQL Server applies the same cap through TOP.
                    sql = string.Format("SELECT TOP({0}) idAsynchWorkitem FROM ASYNCHWORKITEM AW ", maxRecords > 1000 ? 999 : maxRecords)
                              + "INNER JOIN WORKITEMCL ON AW.idWorkitem = WORKITEMCL.idWorkitem ";

                    if (daysToKeepAssynchWorkItems > 0)
                    {
                        // This text lands after the join's ON clause and becomes part of the inner
                        // join condition, which filters rows the same way a WHERE would.
                        sql += " AND awCreationDate <= DATEADD(day, -" + daysToKeepAssynchWorkItems + " ,GETDATE())";
                    }
                }

                // Manage id
                DataTable dataTable = provider.RunQuery(sql, "IDASYNCHWI").Tables["IDASYNCHWI"];
                // Builds the list only when rows came back, so an empty result stays an empty
                // string.
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        // Appends each id and a comma, for example ids 7, 9 and 12 give "7,9,12,"
                        // before trimming.
                        result = result + dr[0] + ",";
                    }

                    // Drops the trailing comma, leaving "7,9,12" for the caller's IN lists.
                    result = result.Substring(0, result.Length - 1);
                }
            }
            catch (ProviderException e)
            {
                // Provider failures are wrapped under Scheduler_CloseError_Delete_Table.
                throw new CSchedulerException(BaseApplicationException.ENumberError.Scheduler_CloseError_Delete_Table, e.Message, e);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            // Returned after the provider has been disposed in the finally block.
            return result;
        }

        /// <summary>
        /// Fetches the script template once, then runs it repeatedly through ExecOptimizedScript,
        /// each run on a fresh provider.
        /// </summary>
        private static void ExecTaskOptimized(IOperationalRange ranges, int maxRecords, OptimizedScripts.Actions action)
        {
            // Used only to select the template passed to OptimizedScripts.GetTemplate.
            IDataProvider providerMaster = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string scriptToExec = OptimizedScripts.GetTemplate(action, providerMaster);
            var execute = true;
            // Repeats while the last run reported rows affected and the window is open.
            while (execute)
            {
                if (!ranges.InActiveTimeRange()) break;

                // A result of zero rows ends the loop after the current run.
                execute = ExecOptimizedScript(scriptToExec, maxRecords) > 0;
            }
        }

        /// <summary>
        /// Runs one batch of an optimized script and returns the row count the script reports in
        /// the first cell of its first result table.
        /// </summary>
        private static int ExecOptimizedScript(string scriptToExecute, int maxRecords)
        {
            IDataProvider provider = null;
            // Stays 0 when the script returns no rows.
            int rowsAffected = 0;
            try
            {
                // A new provider is created for each run and disposed in the finally block; there
                // is no catch, so errors propagate unwrapped.
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Params
                provider.AddParameter("iRows", EDataType.BigInt, 0, maxRecords);

                // On Oracle the script returns its result through an output ref cursor named rc,
                // so the cursor parameter is added only there.
                if (provider.ProviderType == EProviderType.Oracle)
                {
                    provider.AddRefCursorParameter("rc", EParamDirection.Output);
                }

                // The result is read from the first table of the returned DataSet; missing data
                // yields 0.
                DataSet dataSet = provider.RunQuery(scriptToExecute, "table");
                // Returns the rows affected
                rowsAffected = dataSet != null && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0 ?
                                   Convert.ToInt32(dataSet.Tables[0].Rows[0][0]) : 0;
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
            // A positive value tells ExecTaskOptimized to run another batch.
            return rowsAffected;
        }
    }
}
