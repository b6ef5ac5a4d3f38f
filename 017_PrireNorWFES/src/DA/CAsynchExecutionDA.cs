/*
 * Reads and changes the rows that track asynchronous workitems in ASYNCHWORKITEM and its companion
 * tables ASYNCHWORKITEMRUNNING and ASYNCHWIRETRY. A scheduler pulls batches through
 * GetPendingAsyncExecutions, whose cluster and batch settings are loaded once from configuration
 * into static fields. insertAsynchWorkitemRunning and updatePendingAsynchExecution add and remove
 * running markers, modifyAsynchExecution and setBackgroundJob change item state, and
 * addAsynchExecutionRetry logs retries. Administrative queries list disabled items and re-enable
 * or requeue them, with separate Oracle SQL where the dialects differ. Directly coded methods
 * rethrow failures as DataAccessException; the rest pass errAsynchExecution to WFEDataExtensions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon.Scheduler;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Cache;
using PrireNor.Defs;
using Prirenor.Settings;
using System.Configuration;
using System.Text;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.UtilCommon.Scheduler.Enum;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;
namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Asynh execution data access object.
    /// </summary>
    public class CAsynchExecutionDA
    {
        #region Class members

        /// <summary>
        /// Each of these four caches starts at -1, meaning not loaded yet, and the matching
        /// property fills it on first read. The check is a plain less-than-zero test with no lock,
        /// so two threads reading at once may both load the setting, each writing the same result.
        /// </summary>
        private static int _NumJobsToRetrieve = -1;
        private static int _AWIRunningTimeOut = -1;
        private static int _clusterSize = -1;
        private static int _clusterId = -1;

        /// <summary>
        /// Max description lenght for retries.
        /// </summary>
        private const string AsynchWorkitemRetry_MaxDescSize = "AWIR_MAXSIZE";

        /// <summary>
        /// The lock object for clusters.
        /// </summary>
        private static readonly object _lockObject = new object();

        /// <summary>
        /// The AWR object
        /// </summary>
        private static readonly object _AWRObject = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Number of scheduler instances sharing the work, read from the SchedulerClusterSize app
        /// setting. A missing or non-numeric setting yields 1. A parsed negative value stays below
        /// zero, so it is read again on every access; GetPendingAsyncExecutions passes it through
        /// ValidateSchClusterSize, which maps it to 1.
        /// </summary>
        private static int ClusterSize
        {
            get
            {
                if (_clusterSize < 0)
                {
                    // TryParse writes 0 into the field when it fails, so the fallback below must
                    // overwrite it; otherwise 0 would pass the less-than-zero check and be cached
                    // and returned.
                    if (!int.TryParse(ConfigurationManager.AppSettings["SchedulerClusterSize"], out _clusterSize))
                    {
                        _clusterSize = 1;
                    }
                }

                return _clusterSize;
            }
        }

        /// <summary>
        /// Position of this scheduler within the cluster. The SchedulerClusterID app setting wins;
        /// failing that, the third command-line element is tried, and 1 is the last fallback.
        /// </summary>
        public static int ClusterId
        {
            get
            {
                if (_clusterId < 0)
                {
                    // GetCommandLineArgs puts the executable path at index 0, so arguments[2] is
                    // the second argument given on the command line. Example: with the setting
                    // absent and the arguments x and 4, the cluster id becomes 4.
                    string[] arguments = Environment.GetCommandLineArgs();
                    if (!int.TryParse(ConfigurationManager.AppSettings["SchedulerClusterID"], out _clusterId))
                    {
                        // The length check keeps the index in range. Both TryParse calls write 0
                        // on failure, which is why the explicit assignment of 1 is needed instead
                        // of leaving the field as it stands.
                        if (arguments.Length <= 2 || !int.TryParse(arguments[2], out _clusterId))
                        {
                            _clusterId = 1;
                        }
                    }
                }

                return _clusterId;
            }
        }

        /// <summary>
        /// Batch size for one fetch, taken from the AsynchTaskWorkingSetSize setting with 10 passed
        /// as the default argument. It is sent as nNumWIsToRetrive in both branches of
        /// GetPendingAsyncExecutions.
        /// </summary>
        private static int NumTasksToRetrieve
        {
            get
            {
                if (_NumJobsToRetrieve < 0)
                {
                    _NumJobsToRetrieve = CSettingsFactory.Settings.GetValue("AsynchTaskWorkingSetSize", 10);
                }
                return _NumJobsToRetrieve;
            }
        }


        /// <summary>
        ///  Gets the ttl for Running asynch proceses.
        /// </summary>
        /// <value>The running time out.</value>
        private static int RunningTimeOut
        {
            // Read from the AWIRunningTimeOut setting with 60 * 60 = 3600 as the default argument.
            // It is passed to the non-hashed fetch procedure as iRunningTimeoutSecs, so the
            // default amounts to one hour in seconds.
            get
            {
                if (_AWIRunningTimeOut < 0)
                {
                    _AWIRunningTimeOut = CSettingsFactory.Settings.GetValue("AWIRunningTimeOut", 60 * 60);
                }
                return _AWIRunningTimeOut;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the pending async executions.
        /// </summary>
        /// <returns>Datatable with pending asynch executions</returns>
        internal DataTable GetPendingAsyncExecutions()
        {
            // Returns the next batch of workitems for this scheduler, or null when the provider
            // hands back no DataSet. The table is taken from the DataSet before the using block
            // disposes the provider.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Hashing stays on unless the PR_DisableSchedulerWorkitemHashing setting is
                // exactly the string 1. A missing setting (null) or any other text, such as true,
                // keeps the hashed branch. Both operands are strings, so this is value equality,
                // not reference equality.
                if ("1" != ConfigurationManager.AppSettings["PR_DisableSchedulerWorkitemHashing"])
                {
                    dataProvider.AddParameter("nNumWIsToRetrive", EDataType.Int, 0, NumTasksToRetrieve);
                    // Cluster size and id are normalised before binding. Example: size 3 with id 2
                    // sends 3 and 2. Size 1 with id 5 sends 1 and 1, so a lone scheduler always
                    // asks for slot 1. Size 3 with id 0 sends 3 and 1.
                    dataProvider.AddParameter("iMaxSchedulers", EDataType.Int, 0, ValidateSchClusterSize(ClusterSize));
                    dataProvider.AddParameter("iSchedulerNumber", EDataType.Int, 0, ValidateSchClusterId(ClusterSize,ClusterId));

                    // RunProc is asked to name its result table ASYNCHWORKITEM, and the next line
                    // uses that same name to pick the table out of the DataSet.
                    DataSet oDataSet = dataProvider.RunProc("spBA_WFE_GetNextAsyncWIRunHash", "ASYNCHWORKITEM", "out_data");
                    return oDataSet != null ? oDataSet.Tables["ASYNCHWORKITEM"] : null;
                }
                else
                {
                    // The non-hashed branch states the selection criteria explicitly: enabled
                    // items in BatchProcessing state, the batch size, and the running timeout in
                    // seconds. It sends no cluster information, so every scheduler calls this
                    // procedure with the same arguments.
                    dataProvider.AddParameter("iAwEnabled", EDataType.Boolean, 0, true);
                    dataProvider.AddParameter("iAwState", EDataType.Int, 0, (int)EAsynchWorkitemState.BatchProcessing);
                    dataProvider.AddParameter("nNumWIsToRetrive", EDataType.Int, 0, NumTasksToRetrieve);
                    dataProvider.AddParameter("iRunningTimeoutSecs", EDataType.Int, 0, RunningTimeOut);

                    DataSet oDataSet = dataProvider.RunProc("spBA_WFE_GetNextAsyncWIFRunOld", "ASYNCHWORKITEM", "out_data");
                    if (oDataSet != null)
                    {
                        return oDataSet.Tables["ASYNCHWORKITEM"];
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Validate Schedulers Cluster Size
        /// </summary>
        /// <remarks>Version <c>1.0</c>.</remarks>
        /// <returns>Cluster Size</returns>
        private int ValidateSchClusterSize(int configClusterSize)
        {
            // Zero, negative values and 1 all collapse to 1, so the procedure never receives a
            // cluster size below 1. Larger values pass through unchanged.
            if (configClusterSize <= 1)
            {
                return 1;
            }
            return configClusterSize;
        }

        /// <summary>
        /// Validate Schedulers Cluster Id
        /// </summary>
        /// <remarks>Version <c>1.0</c>.</remarks>
        /// <returns>Cluster Id</returns>
        private int ValidateSchClusterId(int configClusterSize, int configClusterId)
        {
            // A single-node cluster forces id 1, whatever was configured. In a larger cluster, ids
            // of 1 or less become 1. Ids above the cluster size are not capped: size 2 with id 5
            // returns 5.
            if (configClusterSize <= 1)
            {
                return 1;
            }
            if (configClusterId <= 1)
            {
                return 1;
            }
            return configClusterId;
        }


        /// <summary>
        /// Updates the pending asynch execution.
        /// </summary>
        internal void updatePendingAsynchExecution(Int64 idAsynchWorkitem)
        {
            // Removes the running marker that insertAsynchWorkitemRunning adds; nothing is deleted
            // from ASYNCHWORKITEM itself. Deleting an id that has no marker affects no rows.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // The query uses a positional ? marker, filled by this single parameter; the
                    // name given here does not appear in the SQL text.
                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 8, idAsynchWorkitem);
                    dataProvider.RunQuery("DELETE ASYNCHWORKITEMRUNNING WHERE idAsynchWorkitem = ? ");
                }
            }
            catch (ProviderException pex)
            {
                // Provider failures keep the asynch-execution error code, and any other exception
                // falls to the next clause and is reported as unknown. A DataAccessException
                // raised inside this clause is not caught by the sibling clause below.
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Get the disabled asynch executions.
        /// </summary>
        /// <returns>DataTable with disabled asynchs executions</returns>
        internal DataTable getDisabledAsynchExecutions()
        {
            // Lists items that are disabled and in any state other than Proccessed or Created,
            // newest awLastProcessDate first. The helper runs the lambda with a provider and is
            // given errAsynchExecution as its error code.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                // Three branches joined by UNION select the same columns. The first needs a
                // matching workitem row. The second left-joins the workitem view, but only for
                // task type 14 with tskIsAsynchTask = 1, so such items appear even without a
                // workitem row. The third skips the workitem view for task type 17. No column
                // comes from the workitem view, so UNION collapses an item found by two branches
                // into one row.
                string lSql = "SELECT * FROM (" +
                    "SELECT AWI.idAsynchWorkitem,  " +
                    "WF.radNumber, AWI.idCase, AWI.idWorkitem, TASK.tskDisplayName,  " +
                    "WFC.wfClsDisplayName, awCurrentRetries, awCreationDate, awLastProcessDate, WFC.idWfClass, CATEGORY.idApplication, WF.idOrg, WF.ancestorPath " +
                    "FROM ASYNCHWORKITEM AWI " +
                    "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                    "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase " +
                    "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                    "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                    "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                    "INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem " +
                    "WHERE awEnabled = @awEnabled AND " +
                    " awState NOT IN(@awState, @awStateCreated) " +
                    "UNION " +
                    "SELECT AWI.idAsynchWorkitem,  " +
                    "WF.radNumber, AWI.idCase, AWI.idWorkitem, TASK.tskDisplayName,  " +
                    "WFC.wfClsDisplayName, awCurrentRetries, awCreationDate, awLastProcessDate, WFC.idWfClass, CATEGORY.idApplication, WF.idOrg, WF.ancestorPath " +
                    "FROM ASYNCHWORKITEM AWI " +
                    "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                    "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase " +
                    "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                    "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                    "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                    "LEFT JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem " +
                    "WHERE awEnabled = @awEnabled AND " +
                    " awState NOT IN(@awState, @awStateCreated) " +
                    " AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1 " +
                    "UNION " +
                    "SELECT AWI.idAsynchWorkitem, WF.radNumber, AWI.idCase, AWI.idWorkitem, TASK.tskDisplayName, WFC.wfClsDisplayName, awCurrentRetries, awCreationDate, awLastProcessDate, WFC.idWfClass, CATEGORY.idApplication, WF.idOrg, WF.ancestorPath " +
                    "FROM ASYNCHWORKITEM AWI " +
                    "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                    "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase " +
                    "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                    "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                    "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                    "WHERE awEnabled = @awEnabled AND awState NOT IN(@awState, @awStateCreated) " +
                    "AND TASK.IdTaskType = 17 " +
                ") DISABLE_EXECUTION " +
                " ORDER BY awLastProcessDate DESC";
                
                // All three branches reuse these three named parameters, so each is added only
                // once. Disabled means awEnabled false, and the two excluded states are bound from
                // the enum rather than written as literals.
                _oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);
                _oDataProvider.AddParameter("@awStateCreated", EDataType.Int, 0, (int)EAsynchWorkitemState.Created);
                DataSet oDataSet = _oDataProvider.RunQuery(lSql, "ASYNCHDISABLED");

                return oDataSet.Tables["ASYNCHDISABLED"];
            }
            , BaseApplicationException.ENumberError.errAsynchExecution);
        }

        /// <summary>
        /// Get the disabled asynch executions.
        /// </summary>
        /// <returns>DataTable with disabled asynchs executions</returns>
        internal DataTable getDisabledAsynchExecutionsAll()
        {
            // Uses the same filter and descending awLastProcessDate order as
            // getDisabledAsynchExecutions, but has no task-type branches: every disabled item
            // outside the Proccessed and Created states is returned.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // ASYNCHWORKITEM is on the preserved side of the RIGHT OUTER JOIN, so its rows
                    // are kept even when the case, workflow, class or category chain finds no
                    // match; those columns then come back null. The workitem and task joins are
                    // LEFT OUTER for the same reason.
                    string lSql = "SELECT AWI.idAsynchWorkitem, " +
                        "WF.radNumber, AWI.idCase, AWI.idWorkitem, TASK.tskDisplayName, " +
                        "WFC.wfClsDisplayName, awCurrentRetries, awCreationDate, awLastProcessDate, WFC.idWfClass, CATEGORY.idApplication, WF.idOrg, WF.ancestorPath " +
                        "FROM WORKFLOW AS WFW " +
                        "INNER JOIN VWBA_WFE_WFCASE AS WF ON WFW.idWorkflow = WF.idWorkflow " +
                        "INNER JOIN WFCLASS AS WFC ON WFC.idWfClass = WFW.idWFClass " +
                        "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                        "RIGHT OUTER JOIN " +
                        "ASYNCHWORKITEM AS AWI ON WF.idCase = AWI.idCase " +
                        "LEFT OUTER JOIN VWBA_WFE_WORKITEM AS WI ON AWI.idWorkitem = WI.idWorkItem " +
                        "LEFT OUTER JOIN TASK ON AWI.idTask = TASK.idTask " +
                        "WHERE awEnabled = @awEnabled AND " +
                        "awState NOT IN(@awState, @awStateCreated) " +
                        "ORDER BY AWI.awLastProcessDate DESC";
                    dataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    dataProvider.AddParameter("@awState", EDataType.Int, 0, Convert.ToInt32(EAsynchWorkitemState.Proccessed));
                    dataProvider.AddParameter("@awStateCreated", EDataType.Int, 0, Convert.ToInt32(EAsynchWorkitemState.Created));

                    DataSet oDataSet = dataProvider.RunQuery(lSql.ToString(), "ASYNCHDISABLED");
                    return oDataSet.Tables["ASYNCHDISABLED"];
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the disabled asynch executions by task.
        /// </summary>
        /// <returns></returns>
        internal DataTable getDisabledAsynchExecutionsByTask()
        {
            // Counts disabled items per workflow class, task, application, organisation and
            // ancestor path, using the same three-branch selection as getDisabledAsynchExecutions.
            // In the outer ORDER BY, DESC applies only to tskDisplayName, so class names sort
            // ascending and task names descending within each class.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
                {
                    // Each branch groups by every non-aggregate column it selects, which COUNT(*)
                    // requires. Any change to the selected columns must also be made to the GROUP
                    // BY list of all three branches.
                    string lSql = "SELECT * FROM (" +
                        "SELECT WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, WF.ancestorPath, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, COUNT(*) as count " +
                        "FROM ASYNCHWORKITEM AWI " +
                        "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                        "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase  " +
                        "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                        "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                        "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                        "INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem " +
                        "WHERE awEnabled = @awEnabled AND " +
                        " awState NOT IN(@awState, @awStateCreated) " +
                        "GROUP BY WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, WF.ancestorPath " +
                        "UNION " +
                        "SELECT WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, WF.ancestorPath, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, COUNT(*) as count " +
                        "FROM ASYNCHWORKITEM AWI " +
                        "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                        "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase  " +
                        "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                        "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                        "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                        "LEFT JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem " +
                        "WHERE awEnabled = @awEnabled AND " +
                        " awState NOT IN(@awState, @awStateCreated) " +
                        " AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1 " +
                        "GROUP BY WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, WF.ancestorPath " +
                        "UNION " +
                        "SELECT WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, WF.ancestorPath, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, COUNT(*) as count " +
                        "FROM ASYNCHWORKITEM AWI " +
                        "INNER JOIN TASK ON AWI.idTask = TASK.idTask " +
                        "INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase  " +
                        "INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow " +
                        "INNER JOIN WFCLASS WFC ON WFC.idWfClass = WFW.idWfClass " +
                        "INNER JOIN CATEGORY ON CATEGORY.idCategory = WFC.idCategory " +
                        "WHERE awEnabled = @awEnabled AND " +
                        " awState NOT IN(@awState, @awStateCreated) " +
                        " AND TASK.IdTaskType = 17 " +
                        "GROUP BY WFC.wfClsDisplayName, TASK.tskDisplayName, " +
                        "WFC.idWFClass, TASK.idTask, CATEGORY.idApplication, WF.IdOrg, WF.ancestorPath" +
                        ") ASYNC_EXECUTION ORDER BY wfClsDisplayName, tskDisplayName DESC";
                    
                    _oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);
                    _oDataProvider.AddParameter("@awStateCreated", EDataType.Int, 0, (int)EAsynchWorkitemState.Created);
                    DataSet oDataSet = _oDataProvider.RunQuery(lSql, "ASYNCHDISABLED");

                    return oDataSet.Tables["ASYNCHDISABLED"];
                }
            , BaseApplicationException.ENumberError.errAsynchExecution);
        }

        /// <summary>
        /// Fix Lost Asynch Executions
        /// </summary>
        public void FixLostAsynchExecutions()
        {
            // Puts stale items back into BatchProcessing with the processing flag cleared. An item
            // qualifies when its creation date is older than the threshold and it is either
            // flagged as processing or in one of the two immediate-queue states.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // The prefix returned for the current database configuration is put in front
                    // of fnBA_DB_DateDifference in both conditions of the WHERE clause.
                    string prefix = dataProvider.DatabaseProperties.GetFunctionPrefix(dataProvider.DatabaseConfiguration);

                    //Update asynch executions states
                    StringBuilder update = new StringBuilder("UPDATE ASYNCHWORKITEM ");
                    update.Append(" SET awState = @awStateNew, ");
                    update.Append(" awProcessing = @awProcessingNew ");
                    update.AppendFormat(" WHERE ({0}fnBA_DB_DateDifference(@currDate, awCreationDate) > @dtHour AND awProcessing = @awProcessing ) ", prefix);
                    update.AppendFormat(" OR ({0}fnBA_DB_DateDifference(@currDate, awCreationDate) > @dtHour AND awState IN (@awStateQueued, @awStateImmediate))", prefix);
                    dataProvider.AddParameter("@awStateNew", EDataType.Int, 0, (int)EAsynchWorkitemState.BatchProcessing);
                    dataProvider.AddParameter("@awProcessingNew", EDataType.Boolean, 0, false);
                    // The current time comes from DateTime.Now, the local clock of this process,
                    // rather than from the database.
                    dataProvider.AddParameter("@currDate", EDataType.DateTime, 0, DateTime.Now);
                    // The threshold is bound as a DateTime one hour past the 1900-01-01 base. The
                    // comparison with the function result therefore expects the difference in that
                    // same DateTime form.
                    dataProvider.AddParameter("@dtHour", EDataType.DateTime, 0, new DateTime(1900, 1, 1, 1, 0, 0));
                    dataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, true);
                    dataProvider.AddParameter("@awStateQueued", EDataType.Int, 0, (int)EAsynchWorkitemState.QueuedForInmediateProcessing);
                    dataProvider.AddParameter("@awStateImmediate", EDataType.Int, 0, (int)EAsynchWorkitemState.ImmediateProcessing);
                    // The scalar returned by RunQueryScalar is discarded; only the update's effect
                    // on the rows matters.
                    dataProvider.RunQueryScalar(update.ToString());
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Fix lost asynch executions by scheduler Id for catastrophe recovery
        /// </summary>
        /// <param name="schedulerId"></param>
        public void FixLostAsynchExecutionsBy(int schedulerId)
        {
            // Resets only items claimed by the given scheduler id that are still
            // QueuedForInmediateProcessing, returning them to BatchProcessing with processing
            // cleared. Unlike FixLostAsynchExecutions it has no age check, so recent items of that
            // scheduler are reset too. Items in other states, such as ImmediateProcessing, are
            // left as they are.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    //Update asynch executions states
                    StringBuilder update = new StringBuilder("UPDATE ASYNCHWORKITEM ");
                    update.Append(" SET awState = @awStateNew, ");
                    update.Append(" awProcessing = @awProcessingNew ");
                    update.AppendFormat(" WHERE awSchedulerId = @awSchedulerId AND awState = @awState");

                    dataProvider.AddParameter("@awStateNew", EDataType.Int, 0, (int)EAsynchWorkitemState.BatchProcessing);
                    dataProvider.AddParameter("@awProcessingNew", EDataType.Boolean, 0, false);
                    dataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.QueuedForInmediateProcessing);
                    dataProvider.AddParameter("@awSchedulerId", EDataType.Int, 0, schedulerId);
                    dataProvider.RunQueryScalar(update.ToString());
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Enables the asynch executions for WFClass and task.
        /// </summary>
        /// <param name="idWfClass">ID WFClass.</param>
        /// <param name="idTask">ID task (0 for all tasks).</param>
        public void enableAsynchExecutions(int idWfClass, int idTask)
        {
            // Re-enables the disabled items of one workflow class, optionally narrowed to one
            // task, and returns them to BatchProcessing with processing cleared. idTask 0 matches
            // every task through the (@idTask = 0 OR AWI.idTask = @idTask) test. Example: class 7
            // with task 0 enables all disabled items of class 7; class 7 with task 12 enables only
            // the items of task 12.
            WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                string lSql = null;
                // Oracle has no UPDATE ... FROM join syntax, so this branch updates by id through
                // an IN subquery. The subquery unions the same three selections that the other
                // branch runs as separate statements.
                if (_oDataProvider.ProviderType == EProviderType.Oracle)
                {
                    lSql = "UPDATE ASYNCHWORKITEM "
                     + " SET awEnabled = @awEnabled, awState = @awState, awProcessing = @awProcessing "
                     + "  WHERE idAsynchWorkitem IN ( "
                        + " SELECT idAsynchWorkitem "
                        + " FROM ASYNCHWORKITEM AWI "
                        + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                        + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                        + " INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem "
                        + " WHERE awEnabled = 0 "
                        + " AND WFW.idWFClass = @idWFClass "
                        + " AND (@idTask = 0 OR AWI.idTask = @idTask) "
                        + " UNION "
                        + " SELECT idAsynchWorkitem  "
                        + " FROM ASYNCHWORKITEM AWI "
                        + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                        + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                        + " INNER JOIN TASK ON AWI.idTask = TASK.idTask "
                        + " WHERE awEnabled = 0 "
                        + " AND WFW.idWFClass = @idWFClass "
                        + " AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1 "
                        + " AND (@idTask = 0 OR AWI.idTask = @idTask) "
                        + " UNION "
                        + " SELECT idAsynchWorkitem "
                        + " FROM ASYNCHWORKITEM AWI "
                        + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                        + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                        + " INNER JOIN TASK ON AWI.idTask = TASK.idTask "
                        + " WHERE awEnabled = 0 "
                        + " AND WFW.idWFClass = @idWFClass "
                        + " AND TASK.IdTaskType = 17 "
                        + " AND (@idTask = 0 OR AWI.idTask = @idTask) "
                     + " ) ";


                }
                else
                {
                    // Three statements run in one batch. Each filters on awEnabled = 0 and sets
                    // awEnabled to true, so a row updated by an earlier statement no longer
                    // matches the later ones. The filter uses the literal 0, while the new value
                    // comes from a parameter.
                    lSql = "UPDATE ASYNCHWORKITEM SET "
                    + " awEnabled = @awEnabled, "
                    + " awState = @awState, "
                    + " awProcessing = @awProcessing "
                    + " FROM ASYNCHWORKITEM AWI "
                    + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                    + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                    + " INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem "
                    + " WHERE awEnabled = 0 "
                    + " AND WFW.idWFClass = @idWFClass "
                    + " AND (@idTask = 0 OR AWI.idTask = @idTask); "
                    + "UPDATE ASYNCHWORKITEM SET "
                    + " awEnabled = @awEnabled, "
                    + " awState = @awState, "
                    + " awProcessing = @awProcessing "
                    + " FROM ASYNCHWORKITEM AWI "
                    + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                    + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                    + " INNER JOIN TASK ON AWI.idTask = TASK.idTask "
                    + " WHERE awEnabled = 0 "
                    + " AND WFW.idWFClass = @idWFClass "
                    + " AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1 "
                    + " AND (@idTask = 0 OR AWI.idTask = @idTask); "
                    + " UPDATE ASYNCHWORKITEM SET "
                    + " awEnabled = @awEnabled, "
                    + " awState = @awState, "
                    + " awProcessing = @awProcessing "
                    + " FROM ASYNCHWORKITEM AWI "
                    + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                    + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                    + " INNER JOIN TASK ON AWI.idTask = TASK.idTask "
                    + " WHERE awEnabled = 0 "
                    + " AND WFW.idWFClass = @idWFClass "
                    + " AND TASK.IdTaskType = 17 "
                    + " AND (@idTask = 0 OR AWI.idTask = @idTask); "
                    ;
                }
                

                // These parameters are shared by every statement of the batch and by every branch
                // of the Oracle subquery.
                _oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, true);
                _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.BatchProcessing);
                _oDataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                _oDataProvider.AddParameter("@idWFClass", EDataType.Int, 0, idWfClass);
                _oDataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                _oDataProvider.RunQuery(lSql.ToString());
            }
            , BaseApplicationException.ENumberError.errAsynchExecution);
        }

        /// <summary>
        /// Enables the asynch executions.
        /// </summary>
        /// <param name="idAsynchWorkitem">ID asynch workitem.</param>
        public void enableAsynchExecutions(Int64 idAsynchWorkitem)
        {
            // Enables one item by id whatever its current state or flag, writing literal values:
            // awEnabled 1, awState 2 and awProcessing 0. An id with no row updates nothing.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    //Enable asynch execution
                    StringBuilder lSql = new StringBuilder();
                    lSql.Append("UPDATE ASYNCHWORKITEM");
                    lSql.Append(" SET ");
                    lSql.Append(" awEnabled = 1, ");
                    lSql.Append(" awState = 2, ");
                    lSql.Append(" awProcessing =0 ");
                    lSql.Append(" WHERE idAsynchWorkitem = @idAsynchWorkitem ");

                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                    dataProvider.RunQuery(lSql.ToString());

                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets ProcessWfClass from subprocess ID
        /// </summary>
        /// <param name="idCase">ID subprocess</param>
        /// <returns>WfClass</returns>
        public int getProcessWfClassFromSubProcessCaseId(int idCase)
        {
            // lData starts as a boxed 0, which is not null, so the loop below runs at least once.
            object lData = 0;
            try
            {
                StringBuilder lSql = new StringBuilder("SELECT idParentCase FROM WFCASE WHERE idCase = ? ");
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    //Retrieve case parent
                    while (!UtilCommons.IsNull(lData))
                    {
                        // Each pass looks up the parent of the current case and climbs to it,
                        // until a case with no parent is reached. Example: case 30 has parent 20,
                        // 20 has parent 10, and 10 has none; the queries run for 30, 20 and 10,
                        // and idCase ends as 10. The parameter is added again on every pass for
                        // the ? marker.
                        dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                        lData = dataProvider.RunQueryScalar(lSql.ToString());

                        if (!UtilCommons.IsNull(lData))
                        {
                            idCase = Convert.ToInt32(lData);
                        }
                    }

                    //Retrieve Wfclass
                    lSql = new StringBuilder("SELECT WORKFLOW.idWFClass ");
                    lSql.Append(" FROM WFCASE INNER JOIN ");
                    lSql.Append(" WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                    lSql.Append(" WHERE (WFCASE.idCase = ?)");

                    // The root case id is bound for the ? marker, and the class id of its workflow
                    // is returned. For a case that never had a parent, the loop ran once and the
                    // input id is used as given.
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    return Convert.ToInt32(dataProvider.RunQueryScalar(lSql.ToString()));
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// Requeues the asynch workitems.
        /// </summary>
        /// <param name="idWfClass">ID wf class.</param>
        /// <param name="idTask">ID task (0 for all).</param>
        /// <returns>Dataset with enabled rows.</returns>
        public DataSet RequeueAsynchWorkitems(int idWfClass, int idTask)
        {
            // Re-enables the disabled items of a class, optionally one task (0 for all), marks
            // them QueuedForInmediateProcessing with processing cleared, and returns the id and
            // backgroundJobId of each updated row. Only the workitem-backed branch and the task
            // type 14 asynch branch are used; the task type 17 items that enableAsynchExecutions
            // covers are not selected here.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                string lSql = null;

                // Parameters are added before the SQL text is chosen because both dialects use the
                // same names.
                _oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, true);
                _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.QueuedForInmediateProcessing);
                _oDataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                _oDataProvider.AddParameter("@idWFClass", EDataType.Int, 0, idWfClass);
                _oDataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                
                if (_oDataProvider.ProviderType == EProviderType.Oracle)
                {
                    // The PL/SQL block collects the ids of the updated rows with RETURNING BULK
                    // COLLECT into a BALISTTABLE of BANUMBERTYPE values. It then opens the ref1
                    // cursor over those ids, so the caller receives exactly the rows it has just
                    // changed.
                    lSql = @"DECLARE
                        ids BALISTTABLE;
                    BEGIN
                    UPDATE ASYNCHWORKITEM U
                    SET
                          U.awEnabled = @awEnabled, 
                          U.awState = @awState, 
                          U.awProcessing = @awProcessing
                    WHERE idAsynchWorkitem IN 
                    (
                          SELECT idAsynchWorkitem  
                          FROM ASYNCHWORKITEM AWI 
                          INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase 
                          INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow 
                          INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem 
                          WHERE awEnabled = 0 
                          AND WFW.idWFClass = @idWFClass 
                          AND (@idTask = 0 OR AWI.idTask = @idTask) 
                          UNION 
                          SELECT idAsynchWorkitem  
                          FROM ASYNCHWORKITEM AWI 
                          INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase 
                          INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow 
                          INNER JOIN TASK ON AWI.idTask = TASK.idTask 
                          WHERE awEnabled = 0 
                          AND WFW.idWFClass = @idWFClass 
                          AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1 
                          AND (@idTask = 0 OR AWI.idTask = @idTask) 
                          )
                    RETURNING BANUMBERTYPE(idAsynchWorkitem) BULK COLLECT INTO ids;

                    OPEN :ref1 FOR
                    SELECT idAsynchWorkitem, backgroundJobId 
                    FROM ASYNCHWORKITEM
                    WHERE idAsynchWorkitem IN (SELECT balistnumber FROM TABLE(ids));
 
                    END;";

                    // ref1 is bound as an output ref cursor; the cursor opened at the end of the
                    // block is handed back through it.
                    _oDataProvider.AddRefCursorParameter("ref1", EParamDirection.Output);                    
                    return _oDataProvider.RunQuery(lSql, "ASYNCHWORKITEM");
                }
                else
                {                   
                    // Each UPDATE reports its changed rows through OUTPUT INSERTED, which carries
                    // the values after the update. The second statement still filters on awEnabled
                    // = 0, so rows enabled by the first are not touched again and no id is
                    // reported twice.
                    lSql = "UPDATE ASYNCHWORKITEM SET "
                        + " awEnabled = @awEnabled, "
                        + " awState = @awState, "
                        + " awProcessing = @awProcessing "
                        + " OUTPUT INSERTED.idAsynchWorkitem, INSERTED.backgroundJobId "
                        + " FROM ASYNCHWORKITEM AWI "
                        + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                        + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                        + " INNER JOIN VWBA_WFE_WORKITEM WI ON AWI.idWorkItem = WI.idWorkItem "
                        + " WHERE awEnabled = 0 "
                        + " AND WFW.idWFClass = @idWFClass"
                        + " AND (@idTask = 0 OR AWI.idTask = @idTask);"
                        + " UPDATE ASYNCHWORKITEM SET "
                        + " awEnabled = @awEnabled, "
                        + " awState = @awState, "
                        + " awProcessing = @awProcessing "
                        + " OUTPUT INSERTED.idAsynchWorkitem, INSERTED.backgroundJobId"
                        + " FROM ASYNCHWORKITEM AWI "
                        + " INNER JOIN VWBA_WFE_WFCASE WF ON AWI.idCase = WF.idCase "
                        + " INNER JOIN WORKFLOW WFW ON WFW.idWorkflow = WF.idWorkflow "
                        + " INNER JOIN TASK ON AWI.idTask = TASK.idTask "
                        + " WHERE awEnabled = 0 "
                        + " AND WFW.idWFClass = @idWFClass"
                        + " AND TASK.IdTaskType = 14 AND TASK.tskIsAsynchTask = 1"
                        + " AND (@idTask = 0 OR AWI.idTask = @idTask); "
                        ;

                    return _oDataProvider.RunQuery(lSql, "ASYNCHWORKITEM");
                }
            }
            , BaseApplicationException.ENumberError.errAsynchExecution);
        }

        /// <summary>
        ///  Requeues the asynch workitems
        /// </summary>
        /// <param name="idAsynchWorkitem">The asynch workitem id</param>
        /// <returns>The background job id, or null if there is none</returns>
        public string RequeueAsynchWorkitems(Int64 idAsynchWorkitem)
        {
            // Requeues a single item by id, whatever its current state: it becomes enabled and
            // QueuedForInmediateProcessing with processing cleared. Its backgroundJobId is read
            // back in the same statement.
            IDataProvider dataProvider = null;
            object result = null;
            try
            {

                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                dataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, true);
                dataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.QueuedForInmediateProcessing);
                dataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                
                string lSql;
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    lSql = "UPDATE ASYNCHWORKITEM SET awEnabled = @awEnabled, awState = @awState, awProcessing = @awProcessing " +
                        "WHERE idAsynchWorkitem = @idAsynchWorkitem RETURNING backgroundJobId INTO :jobIdOutput ";
                    // The Oracle RETURNING INTO clause writes the job id into this output
                    // parameter, sized for up to 100 characters; the value is read from
                    // ldOutParams after execution.
                    dataProvider.AddParameter("jobIdOutput", EDataType.VarChar, 100, null, EParamDirection.Output);
                    dataProvider.ExecuteQueryWithOutputParameters(lSql);
                    result = dataProvider.ldOutParams["jobIdOutput"].ToString();
                }
                else
                {
                    // OUTPUT INSERTED.backgroundJobId returns the column as a one-row result,
                    // which RunQueryScalar reads. When no row has the id, there is no output row.
                    lSql = "UPDATE ASYNCHWORKITEM SET awEnabled = @awEnabled, awState = @awState, awProcessing = @awProcessing " +
                        "OUTPUT INSERTED.backgroundJobId " +
                        "WHERE idAsynchWorkitem = @idAsynchWorkitem ";
                    result = dataProvider.RunQueryScalar(lSql.ToString());
                }
                
                // Null, DBNull and empty text all become null. Example: DBNull.Value turns into an
                // empty string through ToString, and the empty check then maps it to null; a job
                // id of abc is returned as abc.
                return result != DBNull.Value && result !=null && !string.IsNullOrEmpty(result.ToString()) ? result.ToString() : null;
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// Get asynch workitem info from idAsynchWorkitem
        /// </summary>
        /// <param name="idAsynchWorkitem">identifier to search</param>
        /// <returns>AsynchWorkitemVO structure</returns>
        public AsynchWorkitemVO GetAsynchWorkitemInfo(Int64 idAsynchWorkitem)
        {
            // Loads one item together with its task's timeout, retry and priority settings in a
            // single join on idTask.
            DataSet ds = WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                StringBuilder lSql = new StringBuilder();

                lSql.Append("SELECT A.idWorkitem, A.idCase, A.idTask, A.awState, A.awCreationDate, T.tskAsynchTimeout, T.tskNumberOfRetries, T.tskRetryInterval, T.tskPriority ");
                lSql.Append("FROM ASYNCHWORKITEM A INNER JOIN TASK T ON A.idTask = T.idTask WHERE A.idAsynchWorkitem = @idAsynchWorkitem");

                _oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                return _oDataProvider.RunQuery(lSql.ToString(), "ASYNCHWORKITEM");
            }
            , BaseApplicationException.ENumberError.errAsynchExecution);
            AsynchWorkitemVO aw = null;

            // When the helper returns a null DataSet, aw stays null and null is returned to the
            // caller.
            if (ds != null)
            {
                DataRow row = ds.Tables["ASYNCHWORKITEM"].Rows[0];

                // Item columns are converted directly, while task columns go through NullToInt to
                // handle null values. tskAsynchTimeout feeds both Timeout and TimeoutSeconds.
                aw = new AsynchWorkitemVO()
                {
                    IdAsynchWorkItem = idAsynchWorkitem,
                    CreationDate = Convert.ToDateTime(row["awCreationDate"]),
                    IdCase = Convert.ToInt32(row["idCase"]),
                    IdWorkItem = Convert.ToInt64(row["idWorkitem"]),
                    IdTask = Convert.ToInt32(row["idTask"]),
                    State = Convert.ToInt32(row["awState"]),
                    Timeout = UtilCommons.NullToInt(row["tskAsynchTimeout"])
                };
                aw.NumberOfRetries = UtilCommons.NullToInt(row["tskNumberOfRetries"]);
                aw.RetryInterval = UtilCommons.NullToInt(row["tskRetryInterval"]);
                aw.TimeoutSeconds = UtilCommons.NullToInt(row["tskAsynchTimeout"]);
                aw.Priority = UtilCommons.NullToInt(row["tskPriority"]);
            }

            return aw;
        }

        /// <summary>
        /// Creates the asynch workitem log.
        /// </summary>
        /// <param name="idWorkitem">ID workitem.</param>
        /// <param name="idTask">The id task.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="state">The state.</param>
        /// <param name="lastProcessDate">The last process date.</param>
        /// <param name="currentRetries">The current retries.</param>
        /// <param name="backgroundJobId">The background job id.</param>
        /// <returns>Key ID for created row.</returns>
        public Int64 CreateAsynchWorkitemLog(Int64 idWorkitem, int idTask, Int64 idCase, EAsynchWorkitemState state = EAsynchWorkitemState.Created, DateTime? lastProcessDate = null, int currentRetries = 0, string backgroundJobId = null)
        {
            // Inserts a new, disabled item row and returns its generated key. With the defaults,
            // the item is in the Created state with no last process date, zero retries and no
            // background job.
            Int64 key = 0;
            try
            {

                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    string insert =
                    " INSERT INTO ASYNCHWORKITEM(" +
                    " idAsynchWorkitem, idWorkitem, idTask, idCase, awState, awEnabled, backgroundJobId, awCurrentRetries, awLastProcessDate) " +
                    " VALUES (@idAsynchWorkitem, @idWorkitem, @idTask, @idCase, @awState, @awEnabled, @backgroundJobId, @awCurrentRetries, @awLastProcessDate)";

                    // The key is drawn from BAKeyGenerator for ASYNCHWORKITEM before the insert
                    // runs, so a key is consumed even if the insert then fails.
                    key = PAL.Util.BAKeyGenerator.getKey("ASYNCHWORKITEM");
                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, key);
                    dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    dataProvider.AddParameter("@awState", EDataType.Int, 0, (int)state);
                    // New rows are inserted with awEnabled false; enableAsynchExecutions,
                    // RequeueAsynchWorkitems and modifyAsynchExecution are the methods here that
                    // can later set it.
                    dataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    // A null job id is sent as DBNull, so the column is stored as NULL. The cast
                    // to object gives both results of the conditional a common type.
                    dataProvider.AddParameter("@backgroundJobId", EDataType.VarChar, 100, backgroundJobId == null ? DBNull.Value :(object)backgroundJobId  );
                    dataProvider.AddParameter("@awCurrentRetries", EDataType.Int, 0, currentRetries);
                    // This overload takes a flag that is true when no date was given, alongside
                    // the nullable date itself.
                    dataProvider.AddParameter("@awLastProcessDate", EDataType.DateTime, 0, !lastProcessDate.HasValue, lastProcessDate);

                    dataProvider.RunQuery(insert);
                }
                return key;
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// Describes a partial update for modifyAsynchExecution: each member left null keeps its
        /// column unchanged, and each member that is set adds one assignment. As a struct it is
        /// passed by value, so the method works on a copy.
        /// </summary>
        internal struct AsynchExecutionStateVO
        {
            public int? CurrentRetries;
            public NextProcessDateInfo ProcessDate;
            public bool? Enabled;
            public EAsynchWorkitemState? State;
            public bool? IsProcessing;
        }

        /// <summary>
        /// Pairs a last-processing time with a next time derived from the retry interval. Both
        /// values are fixed at construction because the setters are private.
        /// </summary>
        internal class NextProcessDateInfo
        {
            public DateTime LastProcessDate { get; private set; }
            public DateTime NextProcessDate { get; private set; }

            public NextProcessDateInfo(DateTime lastProcessDate, int retryIntervalInMinutes)
            {
                LastProcessDate = lastProcessDate;
                // Example: a last date of 10:00 with an interval of 15 gives 10:15; an interval of
                // 0 makes both dates equal.
                NextProcessDate = lastProcessDate.AddMinutes(retryIntervalInMinutes);
            }
        }

        /// <summary>
        /// Modifies the asynch execution.
        /// </summary>
        /// <param name="idAsynchExecution">ID asynch execution.</param>
        /// <param name="asynchState">The values to update; null members are left unchanged.</param>
        /// <param name="asTransactionless">Use a transactionless data provider.</param>
        internal void modifyAsynchExecution(Int64 idAsynchExecution, AsynchExecutionStateVO asynchState, bool asTransactionless = false)
        {
            // Builds an UPDATE whose SET list holds only the members supplied, then binds a
            // parameter for each of those same members. The SET clauses and the parameter bindings
            // are checked in two separate passes, so any new member needs an entry in both.
            try
            {
                // asTransactionless picks a provider built from the special transactionless
                // configuration instead of the default one.
                using (IDataProvider dataProvider = (asTransactionless ? GetTransactionlessDataProvider() : GetDataProvider()))
                {
                    StringBuilder lSql = new StringBuilder("UPDATE ASYNCHWORKITEM ");
                    StringBuilder lSqlSet = new StringBuilder(" SET ");

                    if (asynchState.CurrentRetries != null)
                    {
                        lSqlSet.Append(" awCurrentRetries = @awCurrentRetries, ");
                    }
                    
                    if (asynchState.ProcessDate != null)
                    {
                        lSqlSet.Append(" awLastProcessDate = @awLastProcessDate, ");
                        lSqlSet.Append(" awNextProcessDate = @awNextProcessDate, ");
                    }

                    if (asynchState.Enabled != null)
                    {
                        lSqlSet.Append(" awEnabled = @awEnabled, ");
                    }

                    if (asynchState.State != null)
                    {
                        lSqlSet.Append(" awState = @awState, ");
                    }

                    if (asynchState.IsProcessing != null)
                    {
                        lSqlSet.Append(" awProcessing = @awProcessing, ");
                    }
                                        
                    // When IsProcessing is true, awProcessingDate is set from the database's own
                    // current-date expression, which is inserted as SQL text rather than bound.
                    // Setting IsProcessing to false leaves awProcessingDate unchanged.
                    if (asynchState.IsProcessing != null && asynchState.IsProcessing.Value)
                    {
                        lSqlSet.Append(" awProcessingDate = " + dataProvider.DatabaseProperties.CurrentDate + ", ");
                    }

                    // The builder starts as " SET ", five characters, so a length above 5 means at
                    // least one assignment was added, and the last two characters, the trailing
                    // comma and space, are removed. Example: with only Enabled and State set, the
                    // list ends in "@awState, " and becomes "@awState". With every member null,
                    // the method returns without running a query.
                    if (lSqlSet.Length > 5)
                    {
                        lSqlSet.Remove(lSqlSet.Length - 2, 2);
                    }
                    else
                    {
                        // Returning from inside the using block still disposes the provider.
                        return;
                    }

                    lSql.Append(lSqlSet);
                    lSql.Append(" WHERE idAsynchWorkitem = @idAsynchWorkitem");

                    if (asynchState.CurrentRetries != null)
                    {
                        dataProvider.AddParameter("@awCurrentRetries", EDataType.Int, 0, asynchState.CurrentRetries.Value);
                    }

                    if (asynchState.ProcessDate != null)
                    {
                        dataProvider.AddParameter("@awLastProcessDate", EDataType.DateTime, 0, asynchState.ProcessDate.LastProcessDate);
                        dataProvider.AddParameter("@awNextProcessDate", EDataType.DateTime, 0, asynchState.ProcessDate.NextProcessDate);
                    }

                    if (asynchState.Enabled != null)
                    {
                        dataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, asynchState.Enabled.Value);
                    }

                    if (asynchState.State != null)
                    {
                        dataProvider.AddParameter("@awState", EDataType.Int, 0, (int)asynchState.State.Value);
                    }

                    if (asynchState.IsProcessing != null)
                    {
                        dataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, asynchState.IsProcessing.Value);
                    }
                    
                    // The item id is bound in every case, whichever optional members were
                    // supplied.
                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchExecution);
                    dataProvider.RunQuery(lSql.ToString());
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// Adds a retry to the retry log.
        /// </summary>
        /// <param name="idAsynchWorkitem">ID asynch workitem.</param>
        /// <param name="sMessage">Message why the asynch workitem was retried.</param>
        public void addAsynchExecutionRetry(Int64 idAsynchWorkitem, String sMessage)
        {
            // Appends a message to an item's retry log, but only while that item row still exists.
            // The existence check and the insert run together in one database-side block.
            try
            {
                // The column's maximum length is read, from the cache or from the schema, before
                // this method opens its own provider.
                int descLength = GetDescriptionLength();
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    string insert = GetAsynchExecutionRetryInsertStatement(dataProvider);
                    // A key is drawn from BAKeyGenerator for ASYNCHWIRETRY even when the guard in
                    // the statement ends up inserting nothing.
                    Int64 key = PAL.Util.BAKeyGenerator.getKey("ASYNCHWIRETRY");
                    dataProvider.AddParameter("@idAsynchWIRetry", EDataType.BigInt, 0, key);
                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                    // Angle brackets are replaced by their HTML entities before storage, which
                    // lengthens the text: a<b, three characters, is stored as a&lt;b, six
                    // characters. The parameter size is the column length found by
                    // GetDescriptionLength. A null message throws here and is reported as
                    // errUnknownException.
                    dataProvider.AddParameter("@awrMessage", EDataType.VarChar, descLength, sMessage.Replace("<", "&lt;").Replace(">", "&gt;"));

                    dataProvider.RunQuery(insert); 
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        private static string GetAsynchExecutionRetryInsertStatement(IDataProvider dataProvider)
        {
            // Oracle and SQL Server need different guard syntax, so the statement text is chosen
            // by provider type. Any provider other than Oracle gets the SQL Server form.
            if (dataProvider.ProviderType.Equals(EProviderType.Oracle))
            {
                return GetOracleAddAsynchExecutionRetryStoredProcedure();
            }
            else
            {
                return GetSQLServerAddAsynchExecutionRetryStoredProcedure();
            }

        }

        private static string GetSQLServerAddAsynchExecutionRetryStoredProcedure()
        {
            // IF EXISTS skips the insert without raising an error when no ASYNCHWORKITEM row has
            // the id.
            return "if EXISTS(SELECT 1 from ASYNCHWORKITEM where idAsynchWorkitem = @idAsynchWorkitem) " +
                "begin " +
                "INSERT INTO ASYNCHWIRETRY(idAsynchWIRetry, idAsynchWorkitem, awrMessage) VALUES(@idAsynchWIRetry, @idAsynchWorkitem, @awrMessage); " +
                "end";
        }

        private static string GetOracleAddAsynchExecutionRetryStoredProcedure()
        {
            // PL/SQL has no IF EXISTS, so the block counts matching items into exst and inserts
            // only when exactly one is found.
            return "declare exst number; " +
                "begin " +
                "SELECT COUNT(1) into exst from ASYNCHWORKITEM where idAsynchWorkitem = @idAsynchWorkitem; " +
                "if exst = 1 " +
                "then " +
                "INSERT INTO ASYNCHWIRETRY(idAsynchWIRetry, idAsynchWorkitem, awrMessage) VALUES(@idAsynchWIRetry, @idAsynchWorkitem, @awrMessage); " +
                "end if; " +
                "end; ";
        }

        /// <summary>
        /// Gets the description length.
        /// </summary>
        /// <returns></returns>
        private static int GetDescriptionLength()
        {
            // Double-checked caching: a cache hit returns without locking. On a miss, the lock is
            // taken and the cache is read again, so one thread runs the schema query while the
            // others wait and then find the cached value.
            object res = CCacheManager.GlobalCache.GetData("ASWI_CONST", AsynchWorkitemRetry_MaxDescSize);
            if (res != null)
            {
                return Convert.ToInt32(res);
            }
            lock (_lockObject)
            {
                res = CCacheManager.GlobalCache.GetData("ASWI_CONST", AsynchWorkitemRetry_MaxDescSize);
                if (res != null)
                {
                    return Convert.ToInt32(res);
                }
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    dataProvider.AddParameter("@TABLE_NAME", EDataType.VarChar, 256, "ASYNCHWIRETRY");
                    string lSql;

                    // SQL Server exposes column sizes through information_schema.columns, and
                    // Oracle through USER_TAB_COLUMNS. Oracle stores unquoted names in upper case,
                    // hence the separate upper-case column name parameter. The table name is
                    // already upper case and serves both.
                    if (dataProvider.ProviderType != EProviderType.Oracle)
                    {
                        lSql = " SELECT CHARACTER_MAXIMUM_LENGTH FROM information_schema.columns WHERE (TABLE_NAME = @TABLE_NAME) AND (COLUMN_NAME = @COLUMN_NAME)";
                        dataProvider.AddParameter("@COLUMN_NAME", EDataType.VarChar, 256, "awrMessage");

                    }
                    else
                    {
                        lSql = " SELECT CHAR_LENGTH FROM USER_TAB_COLUMNS WHERE (TABLE_NAME = @TABLE_NAME) AND (COLUMN_NAME = @COLUMN_NAME_MAYUS)";
                        dataProvider.AddParameter("@COLUMN_NAME_MAYUS", EDataType.VarChar, 256, "AWRMESSAGE");
                    }

                    // The length found is cached under ASWI_CONST with the AWIR_MAXSIZE key, so
                    // later calls skip the schema query.
                    int pos = Convert.ToInt32(dataProvider.RunQueryScalar(lSql));
                    CCacheManager.GlobalCache.Add("ASWI_CONST", AsynchWorkitemRetry_MaxDescSize, pos);
                    return pos;
                }
            }
        }

        /// <summary>
        /// Gets the asynch execution retries log.
        /// </summary>
        /// <param name="idAsynchWorkitem">ID asynch workitem.</param>
        /// <returns>DataTable with asynch execution log</returns>
        public DataTable getAsynchExecutionRetriesLog(Int64 idAsynchWorkitem)
        {
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    // Returns every retry row of an item, newest awrRetryDate first;
                    // getLastRetryLog relies on this order.
                    String lSql = "SELECT *" +
                        " FROM	ASYNCHWIRETRY" +
                        " WHERE idAsynchWorkitem = @idAsynchWorkitem" +
                        " ORDER BY awrRetryDate DESC";

                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                    DataSet oDataSet = dataProvider.RunQuery(lSql.ToString(), "ASYNCHWIRETRY");
                    return oDataSet.Tables["ASYNCHWIRETRY"];
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// Gets the last retry log.
        /// </summary>
        /// <param name="idAsynchWorkitem">The id asynch workitem.</param>
        public DataRow getLastRetryLog(long idAsynchWorkitem)
        {
            // Loads the whole retry log and takes its first row, which is the most recent because
            // of the descending sort. An item with no retries gives null.
            DataTable dt = getAsynchExecutionRetriesLog(idAsynchWorkitem);
            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0];
            }
            return null;
        }

        /// <summary>
        /// verifies if an asynch workitem is running
        /// </summary>
        /// <param name="idAsynchWorkitem"> identified idAsynchWordkitem</param>
        /// <returns>true if its running</returns>
        internal bool verifyAsynchWorkitemRunning(Int64 idAsynchWorkitem)
        {
            // Counts the running markers for the item and reports true only when the count is
            // greater than zero.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                    object scalar = dataProvider.RunQueryScalar("SELECT COUNT(1) FROM AsynchWorkitemRunning WHERE idAsynchWorkitem = ? ");
                    int idFound = 0;

                    // The scalar is parsed from its text form, so any integral type the provider
                    // returns for COUNT is accepted. A null-like scalar or unparsable text gives
                    // false.
                    return !UtilCommons.IsNull(scalar) && int.TryParse(scalar.ToString(), out idFound) && idFound > 0; ;
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
            }
        }

        /// <summary>
        /// inserts a new asynch workitem running
        /// </summary>
        /// <param name="idAsynchWorkitem"> id asynch workitem</param>
        internal void insertAsynchWorkitemRunning(Int64 idAsynchWorkitem)
        {
            // The existence check runs first and outside the try block, so a DataAccessException
            // it throws reaches the caller unchanged. The check and the insert use separate
            // providers.
            if (!verifyAsynchWorkitemRunning(idAsynchWorkitem))
            {
                try
                {
                    using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                    {
                        dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 8, idAsynchWorkitem);

                        // The marker copies the item's own awCreationDate and sets runningState to
                        // 1. If no ASYNCHWORKITEM row has the id, the SELECT yields nothing and no
                        // marker is inserted.
                        dataProvider.ExecuteQuery("INSERT INTO ASYNCHWORKITEMRUNNING (idAsynchWorkitem, awCreationDate, runningState) SELECT idAsynchWorkitem, awCreationDate, 1 FROM ASYNCHWORKITEM WHERE idAsynchWorkitem = ? ");
                    }
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
                }
                catch (Exception ex)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex); ;
                }
            }
        }

        /// <summary>
        /// Records the background job id of an item and sets its state to the literal 3 in one
        /// statement. The parameter size is taken from jobId.Length, so a null jobId throws before
        /// the query runs and is reported as errUnknownException.
        /// </summary>
        internal void setBackgroundJob(Int64 idAsynchWorkitem, string jobId)
        {
            try
            {
                IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder lSql = new StringBuilder();
                lSql.Append("UPDATE ASYNCHWORKITEM");
                lSql.Append(" SET ");
                lSql.Append(" awState = 3, ");
                lSql.Append(" BACKGROUNDJOBID = @jobId ");
                lSql.Append(" WHERE idAsynchWorkitem = @idAsynchWorkitem ");
                dataProvider.AddParameter("@jobId", EDataType.VarChar, jobId.Length,jobId);
                dataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 8, idAsynchWorkitem);
                dataProvider.RunQuery(lSql.ToString());

            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        /// <summary>
        /// Verifies if there are pending subprocesses for a workitem
        /// </summary>
        /// <param name="idWorkitem">The workitem Id</param>
        /// <returns>True if there are pending subprocesses, false otherwise</returns>
        public static bool areTherePendingSubProcessByWorkitem(long idWorkitem)
        {
            // True when the workitem has at least one async row whose awState is not the literal
            // 0; a single COUNT is compared against zero instead of fetching rows.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder lSql = new StringBuilder("SELECT count(idAsynchWorkitem) ");
                    lSql.Append(" FROM ASYNCHWORKITEM ");
                    lSql.Append(" WHERE idWorkitem = @idWorkitem AND awState != 0");

                    dataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                    return Convert.ToInt32(dataProvider.RunQueryScalar(lSql.ToString())) > 0;
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }


        public static bool hasParentCase(int idCase)
        {
            // True only when the case row has an IDPARENTCASE that UtilCommons.IsNull does not
            // treat as null. This is the same parent column that
            // getProcessWfClassFromSubProcessCaseId climbs.
            bool toReturn = false;
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder lSql = new StringBuilder("SELECT IDPARENTCASE ");
                    lSql.Append(" FROM WFCASE ");
                    lSql.Append(" WHERE IDCASE = @IDCASE");

                    dataProvider.AddParameter("@IDCASE", EDataType.Int, 0, idCase);
                    if (!UtilCommons.IsNull(dataProvider.RunQueryScalar(lSql.ToString())))
                    {
                        toReturn = true;
                    }
                    return toReturn;                    
                }
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errAsynchExecution, pex.Message, pex);
            }
            catch (Exception ex)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.errUnknownException, ex.Message, ex);
            }
        }

        #endregion

        #region private methods
        private static IDataProvider GetTransactionlessDataProvider()
        {
            // Builds a provider from the transactionless variant of the default configuration. It
            // goes through CDatabaseFactory, while GetDataProvider and the other methods use
            // CDataServiceFactory.
            CConfiguration transactionlessConfiguration = CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries();
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(transactionlessConfiguration);
        }

        private static IDataProvider GetDataProvider()
        {
            // Creates the default provider, the same kind most methods here create inline;
            // modifyAsynchExecution uses it when asTransactionless is false.
            return CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
        }
        #endregion
    }
}
