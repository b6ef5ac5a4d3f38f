/*
 * Reads and updates the workflow engine's task data: task metadata such as phase, functional area,
 * transitions and transition conditions, plus the runtime counters used when tokens split and
 * join, deferred workitems and multi-instance subprocess entries. Most methods open their own
 * provider from the default configuration, bind parameters, run one SQL statement and rethrow any
 * ProviderException as a DataAccessException with ErrorReading. The token-count methods for joins
 * go through ExecuteFunction, which wraps the call in a transaction when a cache entry is present
 * and no transaction is open, and then picks a SQL Server or Oracle statement that serializes
 * callers with a lock per case and task. The subprocess counter methods work as a set:
 * RegisterSubProcessEntry adds keys, GetNextSequentialSubProcessEntity returns the next key not
 * yet created in spOrder order, UpdateSubProcessEntry sets its flag and ClearSubProcessEntries
 * deletes all entries for the case and task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.WFES.DA
{
	/// <summary>
	/// 	Contains all database access methods related with the Task entity.
	/// </summary>
	public class CTaskDA
	{
		/// <summary>
		/// Factory used by the instance methods to open a new provider for each call; the providers
		/// are disposed by the using blocks, so no connection state is shared between calls on the
		/// same instance.
		/// </summary>
		private readonly IDataServiceFactory _databaseFactory = CDataServiceFactory.getDatabaseFactory();

        /// <summary>
        /// Returns the phase of a task by joining the task view to the phase view on idPhase; if
        /// the task id matches no row, the returned table has no rows.
        /// </summary>
        public DataTable GetPhase(int taskId)
        {
            // The provider is disposed when the block ends, whether the query returns normally or
            // the catch block rethrows.
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The parameter name must match the @idTask placeholder in the query text
                    // below.
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // RunQuery fills a data set under the table name given as its second argument,
                    // so that same name has to be used to take the table back out of the result.
                    return dataProvider.RunQuery(@"
                        SELECT VWBA_PHASE.guidPhase, VWBA_PHASE.idPhase, VWBA_PHASE.phaseName, 
                        VWBA_PHASE.phaseDisplayName, VWBA_PHASE.phaseDescription, VWBA_PHASE.phaseHelpText, 
                        VWBA_PHASE.idPhaseType 
                        FROM VWBA_PHASE, VWBA_TASK 
                        WHERE VWBA_TASK.idPhase = VWBA_PHASE.idPhase AND VWBA_TASK.idTask = @idTask", "PHASE").Tables["PHASE"];
                }
                catch (ProviderException dbException)
                {
                    // Keeps the provider's message and the original exception as the inner
                    // exception, so callers see only DataAccessException for database read errors.
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the functional area that the task points to through VWBA_TASK.idFunctionalArea;
        /// an unknown task id gives an empty table.
        /// </summary>
        public DataTable GetFunctionalArea(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // Implicit join in the WHERE clause: only rows where the task's
                    // idFunctionalArea equals the area's id and the task id matches are returned.
                    return dataProvider.RunQuery(@" 
                        SELECT VWBA_FUNCTIONALAREA.idFunctionalArea, VWBA_FUNCTIONALAREA.faName, 
                        VWBA_FUNCTIONALAREA.faDisplayName, VWBA_FUNCTIONALAREA.faDescription  
                        FROM VWBA_FUNCTIONALAREA, VWBA_TASK 
                        WHERE VWBA_TASK.idFunctionalArea = VWBA_FUNCTIONALAREA.idFunctionalArea AND VWBA_TASK.idTask = @idTask", "FUNCTIONALAREA").Tables["FUNCTIONALAREA"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the outgoing transitions of a task that have idTransitionType 1, together with
        /// their diagram layout columns.
        /// </summary>
        public DataTable GetTransitions(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Bound as @idTaskFrom because the query filters on the transition's source
                    // task.
                    dataProvider.AddParameter("@idTaskFrom", EDataType.Int, 0, taskId);

                    // The inner join to the target task drops any transition whose idTaskTo has no
                    // row in the task view, and ordering by the target task's DiagramYPos returns
                    // the transitions from the top of the diagram down.
                    return dataProvider.RunQuery(@"
                    SELECT VWBA_TRANSITION.idTransition,  
					VWBA_TRANSITION.trName,
					VWBA_TRANSITION.trDisplayName,
					VWBA_TRANSITION.trDescription,
					VWBA_TRANSITION.idTaskFrom,
					VWBA_TRANSITION.idTaskTo,
					VWBA_TRANSITION.idWorkflow,
					VWBA_TRANSITION.guidTransition,
					VWBA_TRANSITION.DiagramXPos,
					VWBA_TRANSITION.DiagramYPos,
					VWBA_TRANSITION.DiagramWidth,
					VWBA_TRANSITION.DiagramHeight,
					VWBA_TRANSITION.trDefaultOption,
					VWBA_TRANSITION.idTransitionType,
					VWBA_TRANSITION.dplyTransition,
					VWBA_TRANSITION.trStartPort,
					VWBA_TRANSITION.trEndPort,
					VWBA_TRANSITION.idErrorCode 
					FROM VWBA_TRANSITION  INNER JOIN VWBA_task ON idTask = idTaskTo
					WHERE VWBA_TRANSITION.idTaskFrom = @idTaskFrom 
					AND VWBA_TRANSITION.idTransitionType = 1
                    ORDER BY VWBA_task.DiagramYPos", "TRANSITION").Tables["TRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the outgoing transitions of a task whose type is not 1, with all columns; used
        /// next to GetTransitions, which returns the type 1 ones.
        /// </summary>
        public DataTable GetTransitionsEvents(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // The <> 1 filter is the complement of the idTransitionType = 1 filter in
                    // GetTransitions for the same source task.
                    return dataProvider.RunQuery(@"
                    SELECT * 
                    FROM VWBA_TRANSITION 
                    WHERE VWBA_TRANSITION.idTaskFrom = @idTask and VWBA_TRANSITION.idTransitionType <> 1", "TRANSITION").Tables["TRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns all rows of EXCEPTIONTRANSITION that start at the given task, read from the base
        /// table and not from a VWBA_ view.
        /// </summary>
        public DataTable GetExceptionTransitions(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@taskId", EDataType.Int, 0, taskId);

                    // The filter uses the @taskId name bound just above, which differs from the
                    // @idTask name used in the other queries.
                    return dataProvider.RunQuery(@"
                    SELECT * 
                    FROM EXCEPTIONTRANSITION 
                    WHERE EXCEPTIONTRANSITION.idTaskFrom = @taskId", "EXCEPTIONTRANSITION").Tables["EXCEPTIONTRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns every transition condition row of a task, ordered by idTransitionCondition so
        /// callers see the conditions in a stable order.
        /// </summary>
        public DataTable GetTaskOutputs(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // The result table is registered and read back under the name TRANSITION, so
                    // both strings have to change together.
                    return dataProvider.RunQuery(@"SELECT * FROM VWBA_TRANSITIONCONDITION WHERE idTask = @idTask ORDER BY idTransitionCondition", "TRANSITION").Tables["TRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the conditions attached to a single transition, ordered by
        /// idTransitionCondition, under the table name TRANSITIONCONDITION.
        /// </summary>
        internal DataTable GetTaskOutput(int transitionId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTransition", EDataType.Int, 0, transitionId);

                    return dataProvider.RunQuery(@" SELECT * FROM VWBA_TRANSITIONCONDITION WHERE idTransition = @idTransition ORDER BY idTransitionCondition ", "TRANSITIONCONDITION").Tables["TRANSITIONCONDITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Counts the transitions that end at the given task, of every transition type, as the
        /// number of tokens to wait for before the task may proceed.
        /// </summary>
        internal int GetTokenNumberToWaitFor(int taskId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTaskTo", EDataType.Int, 0, taskId);

                    // COUNT(*) always returns one row, so the scalar is never null; for example, a
                    // task reached by three transitions gives 3, and a task with no incoming
                    // transitions gives 0.
                    return Convert.ToInt32(dataProvider.RunQueryScalar(@"
                    SELECT COUNT(*)
                    FROM VWBA_TRANSITION
                    WHERE idTaskTo = @idTaskTo"));
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Get the current token number in a process
        /// Note that we are using the SINGLE VALUE OBJECT PATTERN, since we don't want to return
        /// the whole record ( WTRA table has many columns and columns such as XmlBase doesn't need to be loaded on this moment)
        /// </summary>
        /// <param name="procId">Case Identificator</param>
        /// <param name= "workitemId"> Current workitemId</param>
        /// <param name= "taskId"> Current's activity ID, used to group the set of tokens in the same activity (i.e.: work coordination inside an activity)</param>
        /// <returns>Token Number</returns>
        public int GetCurrentTokenNumber(int procId, Int64 workitemId, int taskId)
        {
            // The lambda only chooses the database variant; ExecuteFunction decides whether it
            // runs inside a new transaction.
            Func<IDataProvider, int> function = dataProvider =>
            {
                // With the Hangfire scheduler the onlyOpenWorkitems flag is false, so the count
                // reads the base WORKITEM table; with any other scheduler it is true and the count
                // reads the VWBA_WFE_WORKITEM view. SQL Server providers take the sp_getapplock
                // variant and every other provider type takes the Oracle variant.
                return CWorkflowManager.SchedulerVersion == ESchedulerType.Hangfire ?
                    (dataProvider.ProviderType == EProviderType.SqlServer ? // SQL Server
                        GetCurrentTokenNumberForSqlServer(dataProvider, procId, workitemId, taskId, false) :
                        GetCurrentTokenNumberForOracle(dataProvider, procId, workitemId, taskId, false))
                    :
                    (dataProvider.ProviderType == EProviderType.SqlServer ? // SQL Server
                        GetCurrentTokenNumberForSqlServer(dataProvider, procId, workitemId, taskId, true) :
                        GetCurrentTokenNumberForOracle(dataProvider, procId, workitemId, taskId, true)); //Oracle
            };

            // Returns the count produced by the selected variant, or throws a DataAccessException
            // if the provider raised a ProviderException.
            return ExecuteFunction(function);
        }

        /// <summary>
        /// Method to get Current token number for sql Server
        /// Contains several synchronizations using same databaseInstance
        /// 1- GetCurrentTokeNumber
        /// 2- this method
        /// 3- SchedulerManagerBase.RequestJobsToExecute
        /// </summary>
        /// <param name="dataProvider"
        /// <param name="idCase">idCase</param>
        /// <param name="idWorkitem">idWorkitem</param>
        /// <param name="idTask">task</param>
        /// <param name="onlyOpenWorkitems">Sometimes from WorkitemCloded workitems are not deleted yet, 
        /// so in 11.2.2+11.3.1 we need to use only VWBA_WFE_WORKITEM to designate idTask nodes as open</param>
        /// <returns>return a token number</returns>
        private static int GetCurrentTokenNumberForSqlServer(IDataProvider dataProvider, int idCase, Int64 idWorkitem, int idTask, bool onlyOpenWorkitems)
        {
            // Only the table used for counting changes with the flag; the UPDATE below always
            // writes to the base WORKITEM table.
            string workitemTableName = onlyOpenWorkitems ? "VWBA_WFE_WORKITEM" : "WORKITEM";
            dataProvider.AddParameter("idCase", EDataType.Int, 0, idCase);
            dataProvider.AddParameter("idWorkitem", EDataType.BigInt, 0, idWorkitem);
            dataProvider.AddParameter("idTask", EDataType.Int, 0, idTask);

            // A single batch that takes an exclusive application lock named after the case and
            // task, for example 'GetCurrentTokenNumber_42_7' for case 42 and task 7, marks this
            // workitem as counted, counts the counted workitems of that case and task, and
            // releases the lock. Because the lock is owned by the transaction, two callers for the
            // same case and task cannot mark and count at the same time, so each caller sees a
            // different count.
            object retValue = dataProvider.RunQueryScalar(
                    $@"
                declare @ret int
                declare @lockName varchar(100)
                set @lockName = 'GetCurrentTokenNumber_' + cast(@idCase as varchar) + '_' + cast(@idTask as varchar)
                exec @ret = sp_getapplock @Resource = @lockName, @LockMode = 'Exclusive', @LockOwner = 'Transaction'
                declare @currentTokens int     
                if (@ret >= 0)
                BEGIN
                    UPDATE WORKITEM WITH(ROWLOCK) SET TransitionCounted = 1 WHERE idWorkitem = @idWorkitem

                    SELECT COUNT(0)
                    FROM {workitemTableName} WITH (NOLOCK)
                    WHERE idCase = @idCase AND idTask = @idTask AND TransitionCounted = 1

                END
                exec sp_releaseapplock @Resource = @lockName, @LockOwner = 'Transaction'");

            // When sp_getapplock returns a negative value, the block with the SELECT is skipped
            // and no value comes back, so this method reports 0 tokens instead of throwing.
            if (retValue == null || retValue == DBNull.Value)
                return 0;

            return Convert.ToInt32(retValue);
        }

        private static int GetCurrentTokenNumberForOracle(IDataProvider dataProvider, int idCase, Int64 idWorkitem, int idTask, bool onlyOpenWorkitems)
        {
            // Same choice as the SQL Server variant: the UPDATE always targets WORKITEM and only
            // the counting table depends on the flag.
            string workitemTableName = onlyOpenWorkitems ? "VWBA_WFE_WORKITEM" : "WORKITEM";
            dataProvider.AddParameter("nIdCase", EDataType.Int, 0, idCase);
            dataProvider.AddParameter("nIdWorkitem", EDataType.BigInt, 0, idWorkitem);
            dataProvider.AddParameter("nIdTask", EDataType.Int, 0, idTask);

            // Register output parameters
            dataProvider.AddParameter("currentTokens", EDataType.Int, 0, 0, EParamDirection.Output);

            // PL/SQL block that requests a named lock for the case and task, marks the workitem,
            // commits, counts the counted workitems into the output parameter and releases the
            // lock. On any error it rolls back, releases the lock and re-raises, so the lock is
            // released whether the block ends normally or fails.
            dataProvider.ExecuteQueryWithOutputParameters(
                $@"
                DECLARE
                    sLockName   VARCHAR2(200);
                    sLockHandle VARCHAR2(200);
                BEGIN

                    -- Request lock to serialize callings
                    sLockName:= 'GetCurrentTokenNumber_' || cast(:nIdCase as varchar) || '_' || cast(:nIdTask as varchar);
                    spBA_ORA_RequestLock(sLockName, 6, sLockHandle);

                    UPDATE WORKITEM SET TransitionCounted = 1 WHERE idWorkitem = :nIdWorkitem;
                    COMMIT;
                    SELECT COUNT(0) INTO :currentTokens
                    FROM {workitemTableName}
                    WHERE idCase = :nIdCase AND idTask = :nIdTask AND TransitionCounted = 1;
                    --Release lock
           
                   spBA_ORA_ReleaseLock(sLockHandle);
                EXCEPTION
                  WHEN OTHERS THEN
                ROLLBACK;
                    --Release lock       
                    spBA_ORA_ReleaseLock(sLockHandle);
                    RAISE;
                END;");

            // The count comes back in the provider's output parameter collection under the name
            // registered before the call, not as a query result.
            object retValue = dataProvider.ldOutParams["currentTokens"];
            if (retValue == null || retValue == DBNull.Value)
                return 0;

            return Convert.ToInt32(retValue);
        }

        /// <summary>
        /// Get the current token number in a process
        /// Note that we are using the SINGLE VALUE OBJECT PATTERN, since we don't want to return
        /// the whole record ( WTRA table has many columns and columns such as XmlBase doesn't need to be loaded on this moment)
        /// </summary>
        /// <param name="procId">Case Identificator</param>
        /// <returns>Token Number</returns>
        public int GetCurrentTokenNumberForAdhocTask(int procId, Guid guidAdhocTask)
        {
            // Counts the open workitems of a case that belong to the given ad hoc task; the ad hoc
            // task is identified by its guid and not by a task id.
            Func<IDataProvider, int> function = dataProvider =>
            {
                // Starts at -1 so that this value is what the output parameter is registered with
                // on the SQL Server path.
                int resultado = -1;
                dataProvider.AddParameter("idCase", EDataType.Int, 0, procId);
                dataProvider.AddParameter("guidAdhocTask", EDataType.Guid, 0, guidAdhocTask);

                // Oracle reads a plain count of matching rows in VWBA_WFE_WORKITEM, without a lock
                // or TransitionCounted filter.
                if (dataProvider.ProviderType == EProviderType.Oracle)
                {
                    resultado = Convert.ToInt32(dataProvider.RunQueryScalar(@"SELECT COUNT(0) FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase AND guidAdhocTask = @guidAdhocTask "));
                }
                else
                {
                    // On other providers the spBA_WFE_GetCurTokSyncGtwAdhoc procedure computes the
                    // count and returns it in the currentTokens output parameter, with idCase and
                    // guidAdhocTask bound as its inputs.
                    dataProvider.AddParameter("currentTokens", EDataType.Int, 0, resultado, EParamDirection.Output);
                    dataProvider.RunProc("spBA_WFE_GetCurTokSyncGtwAdhoc");
                    resultado = Convert.ToInt32(dataProvider.ldOutParams["currentTokens"]);
                }

                return resultado;
            };

            return ExecuteFunction(function);
        }

        /// <summary>
        /// Counts the open workitems of a case and task on a separate connection from
        /// GetTransactionlessDataProvider, so the read does not run inside a transaction already
        /// open on the default connection.
        /// </summary>
        internal int GetCurrentTokenNumberTransactionless(long procId, int taskId)
        {
            // The separate provider is disposed at the end of the block, closing that extra
            // connection.
            using (IDataProvider dataProvider = GetTransactionlessDataProvider())
            {
                try
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // Unlike the locked variants, this count does not filter on TransitionCounted;
                    // every row of the case and task in VWBA_WFE_WORKITEM is counted.
                    return Convert.ToInt32(dataProvider.RunQueryScalar(
                        @" SELECT COUNT(1) FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase AND idTask = @idTask"));
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Get the current token number in a whole process and excludes the workitems threads associated
        /// </summary>
        /// <param name="procId">Case Identificator</param>
        /// <returns>Token Number</returns>
        internal int GetCurrentTokenNumberForWholeProcess(int procId, List<long> workitemsToExclude)
        {
            // Counts the open workitems of a case, leaving out the workitem ids in the list; for
            // example, a case with open workitems 10, 11 and 12 and a list containing 11 gives 2.
            return WFEDataExtensions.ExecuteQueryAndProcessException<int>(
                (dataProvider) =>
                {
                    // AddParameterList binds one BigInt parameter per list item, and the Aggregate
                    // joins the items it returns with commas, for example a and b become "a,b", to
                    // form the inside of the NOT IN list.
                    var sbWorkitemsToExclude =
                        dataProvider
                            .AddParameterList(EDataType.BigInt, "@param", workitemsToExclude.Count, workitemsToExclude)
                            .Aggregate(
                                new StringBuilder(),
                                (acc, val) => acc.Length > 0 ? acc.Append(",").Append(val) : acc.Append(val),
                                acc => acc.ToString());

                    // The joined list is placed directly into the statement text, so the statement
                    // changes with the number of excluded ids while the values stay bound as
                    // parameters.
                    string sentence = @"SELECT COUNT(1) FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase AND idWorkitem NOT IN (" + sbWorkitemsToExclude + ")";

                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);
                    return Convert.ToInt32(dataProvider.RunQueryScalar(sentence.ToString()));
                }, BaseApplicationException.ENumberError.ErrorReading, null);
        }

        public DataTable GetCurrentTokenWorkitemsForWholeProcess(int procId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);

                    return dataProvider.RunQuery(@"
                    SELECT idWorkitem
                    FROM VWBA_WFE_WORKITEM
                    WHERE idCase = @idCase", "TOKENWORKITEMS").Tables["TOKENWORKITEMS"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Get the current token number in a whole process and excludes the workitems threads associated
        /// </summary>
        /// <param name="procId">Case Identificator</param>
        /// <returns>Token Number</returns>
        internal int GetCurrentTokenNumberForSameTransaction(int procId, long idParentWorkItem, List<long> workitemsToExclude)
        {
            // Same count as GetCurrentTokenNumberForWholeProcess, further limited to the workitems
            // whose idParentWorkItem equals the given parent, that is, the siblings created from
            // the same parent.
            return WFEDataExtensions.ExecuteQueryAndProcessException<int>(
                (dataProvider) =>
                {
                    var sbWorkitemsToExclude =
                        dataProvider
                            .AddParameterList(EDataType.BigInt, "@param", workitemsToExclude.Count, workitemsToExclude)
                            .Aggregate(
                                new StringBuilder(),
                                (acc, val) => acc.Length > 0 ? acc.Append(",").Append(val) : acc.Append(val),
                                acc => acc.ToString());

                    // The exclusion list is built the same way as in
                    // GetCurrentTokenNumberForWholeProcess, with AddParameterList items joined by
                    // commas.
                    string sentence = @"SELECT COUNT(1) FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase AND idParentWorkItem = @idParentWorkItem AND idWorkitem NOT IN (" + sbWorkitemsToExclude + ")";

                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);
                    dataProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, idParentWorkItem);

                    return Convert.ToInt32(dataProvider.RunQueryScalar(sentence));
                }, BaseApplicationException.ENumberError.ErrorReading, null);
        }

        /// <summary>
        /// Get the current token workitems in a whole process and same transaction excluding the workitems id's thas got in param
        /// </summary>
        /// <param name="procId"></param>
        /// <param name="idWorkitemToExclude"></param>
        /// <returns></returns>
        internal DataTable GetCurrentTokenWorkitemsForSameTransaction(int procId, long idParentWorkItem, long idWorkitemToExclude)
        {
            // Returns the ids of the open workitems of a case that share the given parent, except
            // the one id passed in, which is usually the caller's own workitem.
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);
                dataProvider.AddParameter("@idParentWorkItem", EDataType.BigInt, 0, idParentWorkItem);
                dataProvider.AddParameter("@idWorkitemToExclude", EDataType.BigInt, 0, idWorkitemToExclude);

                return dataProvider.RunQuery(@"
                    SELECT idWorkitem
                    FROM VWBA_WFE_WORKITEM
                    WHERE idCase = @idCase
                    AND idParentWorkItem = @idParentWorkItem
                    AND idWorkitem NOT IN (@idWorkitemToExclude)", "TOKENWORKITEMS").Tables["TOKENWORKITEMS"];
            }
        }

        /// <summary>
        /// Returns the workitems of a case in the base WORKITEM table that have idWorkItemState 1
        /// and wiSubProcMICurrCount 1; this reads the base table and not the open-workitem view.
        /// </summary>
        public DataTable GetMissingToCloseTokenWorkitemsForWholeProcess(int procId)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);

                    // Both conditions must hold; a row matching only one of them is not returned.
                    return dataProvider.RunQuery(@"
                        SELECT idWorkitem
                        FROM WORKITEM
                        WHERE idCase = @idCase and idWorkItemState = 1 and wiSubProcMICurrCount = 1", "TOKENWORKITEMS").Tables["TOKENWORKITEMS"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Same filter as GetMissingToCloseTokenWorkitemsForWholeProcess but across every case, so
        /// idCase is returned with each idWorkitem for the caller to group them.
        /// </summary>
        public DataTable GetMissingToCloseTokenWorkitemsForAllProcesses()
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    return dataProvider.RunQuery(@"
                        SELECT idWorkitem, idCase
                        FROM WORKITEM
                        WHERE idWorkItemState = 1 and wiSubProcMICurrCount = 1", "TOKENWORKITEMS").Tables["TOKENWORKITEMS"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Saves the exit count for the split of a case and task: it looks for an existing counter
        /// row tied to any open or closed workitem of that case and task and updates it, otherwise
        /// it inserts a new row for idWorkitem. The row for a case and task is then keyed on the
        /// most recent workitem passed in.
        /// </summary>
        public void RegisterSplitExitCount(Int64 idWorkitem, int idCase, int idTask, int iExitCount)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The UNION searches both the open workitem view and the closed workitem view
                    // (VWBA_WFE_WORKITEMCL), so a counter created by a workitem that has since
                    // closed is still found.
                    string query = @"
                        SELECT SPLITEXITCOUNTER.idWorkItem
                        FROM SPLITEXITCOUNTER, VWBA_WFE_WORKITEM WORKITEM
                        WHERE SPLITEXITCOUNTER.idWorkItem = WORKITEM.idWorkItem
                        AND WORKITEM.idCase = @idCase
                        AND WORKITEM.idTask = @idTask
                        UNION
                        SELECT SPLITEXITCOUNTER.idWorkItem
                        FROM SPLITEXITCOUNTER, VWBA_WFE_WORKITEMCL WORKITEMCL
                        WHERE SPLITEXITCOUNTER.idWorkItem = WORKITEMCL.idWorkItem
                        AND WORKITEMCL.idCase = @idCase
                        AND WORKITEMCL.idTask = @idTask";

                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    object retVal = dataProvider.RunQueryScalar(query);
                    long idWorkItemTmp = 0;
                    // A null or DBNull scalar means no counter row exists yet, and idWorkItemTmp
                    // stays at 0.
                    if (retVal != DBNull.Value && retVal != null)
                    {
                        idWorkItemTmp = Convert.ToInt64(retVal);
                    }

                    // 0 is used as the marker for no existing row, so the insert branch also runs
                    // if the stored idWorkItem is 0.
                    if (idWorkItemTmp == 0)
                    {
                        // First registration for this case and task: creates the row keyed on the
                        // current workitem.
                        query = @"
                            INSERT INTO
                            SPLITEXITCOUNTER (idWorkItem, exitCount)
                            VALUES (@idWorkItem, @exitCount)";

                        dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);
                        dataProvider.AddParameter("@exitCount", EDataType.Int, 0, iExitCount);
                        dataProvider.RunQuery(query);
                    }
                    else
                    {
                        // Moves the existing row to the current workitem and overwrites its count;
                        // for example, a row (500, 3) found for the case and task becomes (812, 4)
                        // when called with idWorkitem 812 and iExitCount 4.
                        query = @"
                            UPDATE SPLITEXITCOUNTER
                            SET idWorkItem = @idWorkItem,
                            exitCount = @exitCount
                            WHERE idWorkItem = @idWorkItemToUpdate ";
                        dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);
                        dataProvider.AddParameter("@exitCount", EDataType.Int, 0, iExitCount);
                        dataProvider.AddParameter("@idWorkItemToUpdate", EDataType.BigInt, 0, idWorkItemTmp);
                        dataProvider.RunQuery(query);
                    }
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Get the necessary exit count set when creating the split
        /// </summary>
        public int GetSplitExitCount(int procId, int taskId)
        {
            // Stays 0 when no counter row is found, so callers get 0 for a split that was never
            // registered with RegisterSplitExitCount.
            int result = 0;
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);

                    // Uses the same open and closed workitem UNION as RegisterSplitExitCount, so
                    // it finds the row that method wrote even after the workitem that owns it has
                    // closed.
                    object retVal = dataProvider.RunQueryScalar(@"
                        SELECT SPLITEXITCOUNTER.exitCount
                        FROM SPLITEXITCOUNTER, VWBA_WFE_WORKITEM WORKITEM
                        WHERE SPLITEXITCOUNTER.idWorkItem = WORKITEM.idWorkItem
                        AND WORKITEM.idCase = @idCase
                        AND WORKITEM.idTask = @idTask
                        UNION
                        SELECT SPLITEXITCOUNTER.exitCount
                        FROM SPLITEXITCOUNTER, VWBA_WFE_WORKITEMCL WORKITEMCL
                        WHERE SPLITEXITCOUNTER.idWorkItem = WORKITEMCL.idWorkItem
                        AND WORKITEMCL.idCase = @idCase
                        AND WORKITEMCL.idTask = @idTask ");

                    // Only a real value replaces the default 0; both null and DBNull leave it
                    // unchanged.
                    if (retVal != DBNull.Value && retVal != null)
                    {
                        result = Convert.ToInt32(retVal);
                    }
                    return result;
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the idDeferredByWorkItem of the other open workitems in the same case and task,
        /// leaving out the given workitem, or 0 when none exists or the column is DBNull.
        /// </summary>
        public Int64 GetDeferredByWorkItemId(Int64 idWorkitem, int procId, int taskId)
        {
            Int64 result = 0;
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, procId);
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);
                    dataProvider.AddParameter("@idWorkItem", EDataType.BigInt, 0, idWorkitem);

                    // DISTINCT collapses sibling rows that share the same deferring workitem into
                    // one value; the scalar call returns the first value the query yields.
                    object retVal = dataProvider.RunQueryScalar(@"
                    SELECT DISTINCT idDeferredByWorkItem
                    FROM VWBA_WFE_WORKITEM WORKITEM
                    WHERE idCase = @idCase
                    AND idTask = @idTask
                    AND idWorkItem <> @idWorkItem ");

                    // A null result means no other open workitem exists for the case and task;
                    // DBNull means one exists but has no deferring workitem. Both leave the result
                    // at 0.
                    if (retVal != null && retVal != DBNull.Value)
                    {
                        result = Convert.ToInt64(retVal);
                    }
                    return result;
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Returns the ids of all open workitems whose idDeferredByWorkItem is the given id; the
        /// value read by GetDeferredByWorkItemId can be passed here to list them.
        /// </summary>
        public DataTable GetWorkItemsToCancel(Int64 idDeferredByWorkItem)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idDeferredByWorkItem", EDataType.BigInt, 0, idDeferredByWorkItem);

                    return dataProvider.RunQuery(@"
                    SELECT idWorkItem
                    FROM VWBA_WFE_WORKITEM WORKITEM
                    WHERE idDeferredByWorkItem = @idDeferredByWorkItem", "WORKITEM").Tables["WORKITEM"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Update spCreated = 1 for subproc multiple instance based on idCase, idTask , idKey
        /// </summary>
        /// <param name="procId">The process identificator</param>
        /// <param name="taskId">The parent activity identifier</param>
        /// <param name="keyId">Current entity key</param>
        public static void UpdateSubProcessEntry(int iCaseId, int taskId, Int64 iKeyId, bool created)
        {
            // Sets spCreated for one (case, task, key) entry in SUBPROCMULTIINSTCOUNT and raises a
            // DataAccessException when no row matched, so a key that was never registered is
            // reported instead of ignored.
            WFEDataExtensions.ExecuteQueryAndProcessException(
             (IDataProvider dataProvider) =>
             {
                 dataProvider.AddParameter("@created", EDataType.Boolean, 0, created);
                 dataProvider.AddParameter("@iCaseId", EDataType.Int, 0, iCaseId);
                 dataProvider.AddParameter("@taskId", EDataType.Int, 0, taskId);
                 dataProvider.AddParameter("@iKeyId", EDataType.BigInt, 0, iKeyId);

                 string query = @"
                    UPDATE SUBPROCMULTIINSTCOUNT
                    SET spCreated = @created
                    WHERE idCase = @iCaseId
                    AND idTask = @taskId
                    AND idKey = @iKeyId";

                 // ExecuteQuery returns the number of affected rows; any nonzero value means the
                 // entry existed and the method returns.
                 var result = dataProvider.ExecuteQuery(query);

                 //We need to checkif the record has been updated, if not, send an exception
                 if (result != 0)
                     return;

                 // The message carries the three key values, for example (42, 7, 1001), so the
                 // missing entry can be identified from the error alone.
                 string errorMessage = $"The record in SUBPROCMULTIINSTCOUNT with idCase, idTask, idKey ({iCaseId}, {taskId}, {iKeyId}) was not found.";
                 throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, errorMessage);
             }, BaseApplicationException.ENumberError.ErrorReading, null);
        }

        /// <summary>
        /// Returns the idKey of the entry with the lowest spOrder whose spCreated is still 0 for
        /// the case and task; together with UpdateSubProcessEntry this hands out keys one at a time
        /// in registration order.
        /// </summary>
        internal long GetNextSequentialSubProcessEntity(int iCaseId, int taskId)
        {
            long retVal = WFEDataExtensions.ExecuteQueryAndProcessException<long>(
              (dataProvider) =>
              {
                  dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);
                  dataProvider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);

                  // replaceTopSentence rewrites the query to return only one row in the provider's
                  // own syntax, so the same text works for each database type.
                  string query = dataProvider.DatabaseProperties.replaceTopSentence(@"SELECT idKey FROM SUBPROCMULTIINSTCOUNT  WHERE idCase = @idCase  AND idTask = @idTask  AND spCreated = 0 order by spOrder ", 1);

                  object result = dataProvider.RunQueryScalar(query);
                  // When no entry is left, the scalar is null and Convert.ToInt64(null) returns 0,
                  // so 0 signals that every entry has been created.
                  return Convert.ToInt64(result);
              }, BaseApplicationException.ENumberError.ErrorReading, null);

            return retVal;
        }

        /// <summary>
        /// Register a new sub process in the counter
        /// </summary>
        /// <param name="procId">The process identificator</param>
        /// <param name="taskId">The parent activity identifier</param>
        /// <param name="keyId">Current entity key</param>
        /// <returns>True if the operation was sucessfull</returns>
        public bool RegisterSubProcessEntry(int iCaseId, int taskId, Int64 keyId, bool created, int order)
        {
            // Inserts one (case, task, key) entry only if no row with that case, task and key
            // exists, returning true when a row was added and false when it was already there.
            bool result = WFEDataExtensions.ExecuteQueryAndProcessException<bool>(
              (oDataProvider) =>
              {
                  string insertCmd;
                  // SQL Server and Oracle differ only in the set operator and in Oracle needing
                  // FROM DUAL to select constants.
                  if (oDataProvider.ProviderType != EProviderType.Oracle)
                  {
                      // The second SELECT projects the same @spCreated and @spOrder values as the
                      // first, so the set difference compares only case, task and key. An existing
                      // row with another flag or order still cancels the insert, so one key is
                      // never registered twice for a case and task.
                      insertCmd = @"INSERT INTO SUBPROCMULTIINSTCOUNT (idCase, idTask, idKey, spCreated, spOrder) 
                             SELECT @idCase, @idTask, @idkey, @spCreated, @spOrder 
                             EXCEPT 
                             SELECT idCase, idTask, idKey, @spCreated, @spOrder FROM SUBPROCMULTIINSTCOUNT WHERE idCase = @idCase AND idTask = @idTask AND idKey = @idKey ";
                  }
                  else
                  {
                      // Same statement in Oracle syntax: MINUS instead of EXCEPT and DUAL as the
                      // source of the constant row.
                      insertCmd = @"INSERT INTO SUBPROCMULTIINSTCOUNT (idCase, idTask, idKey, spCreated, spOrder) 
                            SELECT @idCase, @idTask, @idkey, @spCreated, @spOrder FROM DUAL 
                            MINUS 
                            SELECT idCase, idTask, idKey, @spCreated, @spOrder FROM SUBPROCMULTIINSTCOUNT WHERE idCase = @idCase AND idTask = @idTask AND idKey = @idKey ";
                  }
                  oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);
                  oDataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);
                  oDataProvider.AddParameter("@idKey", EDataType.BigInt, 0, keyId);
                  oDataProvider.AddParameter("@spCreated", EDataType.Boolean, 0, created);
                  oDataProvider.AddParameter("@spOrder", EDataType.Int, 0, order);

                  // The affected row count is 1 when the key was new and 0 when the set difference
                  // removed it, so the comparison turns it into the returned flag.
                  return oDataProvider.ExecuteQuery(insertCmd) > 0;
              }, BaseApplicationException.ENumberError.ErrorReading, null);

            return result;
        }

        /// <summary>
        /// Deletes all subprocess entries on a multiinstance subprocess
        /// </summary>
        /// <param name="prodId">The process identifier</param>
        /// <param name="taskId">The parent activity identifier</param>
        public void ClearSubProcessEntries(int iCaseId, int taskId)
        {
            // Deletes every subprocess entry of the case and task, whatever its spCreated value,
            // so a later RegisterSubProcessEntry for the same keys inserts them again.
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);
                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, taskId);

                    // The DELETE is sent through RunQuery; it returns no rows and its result is
                    // not used.
                    dataProvider.RunQuery(@"
                        DELETE SUBPROCMULTIINSTCOUNT
                        WHERE idCase = @idCase
                        AND idTask = @idTask ");
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Get a specific transition from database
        /// </summary>
        /// <param name= "iTransitionId">Possible transition id</param>
        /// <returns> DataTable with the transition information</returns>
        public DataTable GetTransitionById(int iTransitionId)
        {
            // Returns all columns of one transition read from the base TRANSITION table by its
            // numeric id; an unknown id gives an empty table.
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    dataProvider.AddParameter("@idTransition", EDataType.Int, 0, iTransitionId);

                    return dataProvider.RunQuery(@" SELECT * FROM TRANSITION WHERE TRANSITION.idTransition = @idTransition", "TRANSITION").Tables["TRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// Looks up a transition by its guid in the base TRANSITION table, returning only the
        /// routing columns and no diagram layout.
        /// </summary>
        internal DataTable GetTransitionByGuid(Guid transitionGuid)
        {
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // The guid is bound as text from Guid.ToString(), which uses the 36-character
                    // form with hyphens, so the lookup matches only rows stored in that same text
                    // form.
                    dataProvider.AddParameter("@transitionGuid", EDataType.NVarChar, 0, transitionGuid.ToString());

                    return dataProvider.RunQuery(@"
                        SELECT idTransition, trName, trDisplayName, trDescription, idTaskFrom, idTaskTo, trDefaultOption, idTransitionType
                        FROM TRANSITION
                        WHERE TRANSITION.guidTransition = @transitionGuid", "TRANSITION").Tables["TRANSITION"];
                }
                catch (ProviderException dbException)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        #region Cache Methods

        /// <summary>
        /// 11.2.2+11.3.1 Method added to improve best performance when using multiple threads
        /// This method will use a new (transactionless) connection to synchorinze cache execution using same databaseInstance
        /// 1- GetCurrentTokeNumber
        /// 2- GetCurrentTokeNumberTransactionless
        /// 3- SchedulerManagerBase.RequestJobsToExecute
        /// </summary>
        /// <param name="function"> function (select count) to execute</param>
        /// <returns>Current token number</returns>
        private int ExecuteFunction(Func<IDataProvider, int> function)
        {
            // The presence of this cache entry turns on transactional execution of the token-count
            // function; when the entry is absent the function runs on the connection as it is.
            var executeFunctionWithCache = CCacheManager.OperationCache.GetData("SII", "SII") != null;
            bool transactionWasInitiatedHere = false;
            // The provider is disposed at the end of the block, after the commit or rollback below
            // has run.
            using (IDataProvider dataProvider = _databaseFactory.createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    // Is is InTransaction or is not using Cache, execute without transaction
                    if (dataProvider.InTransaction || !executeFunctionWithCache)
                    {
                        // If a transaction is already open on this provider, the function runs
                        // inside it and leaves commit or rollback to whoever opened it.
                        return function(dataProvider);
                    }
                    // The flag records that this method opened the transaction, so only this
                    // method commits it or rolls it back.
                    dataProvider.BeginTransaction();
                    transactionWasInitiatedHere = true;
                    //execute within the same transaction
                    int result = function(dataProvider);
                    dataProvider.Commit();
                    return result;
                }
                catch (ProviderException dbException)
                {
                    // The rollback runs only for a transaction opened here, so a transaction
                    // opened by the caller is never rolled back by this method; exceptions other
                    // than ProviderException pass through without being wrapped.
                    if (transactionWasInitiatedHere && executeFunctionWithCache)
                    {
                        dataProvider.Rollback(true);
                    }
                    // The ProviderException is wrapped in a DataAccessException with ErrorReading,
                    // keeping its message and the original as inner exception.
                    throw new DataAccessException(BaseApplicationException.ENumberError.ErrorReading, dbException.Message, dbException);
                }
            }
        }

        /// <summary>
        /// 11.2.2+11.3.1 Method transactionLess to open a new connection
        /// this is done in order to support synchronization between 3 threads working on the same connection at the same time
        /// 1- GetCurrentTokeNumber
        /// 2- GetCurrentTokeNumberTransactionless
        /// 3- SchedulerManagerBase.RequestJobsToExecute
        /// </summary>
        /// <returns>Same databaseInstance</returns>
        private static IDataProvider GetTransactionlessDataProvider()
        {
            // We have to pass the transactionless flag to not take the current connection
            // which could be taken from with a DoInTransaction clause
            var configuration = CConfiguration.DefaultConfiguration.GetSpecialDBConfForCacheSynchronization();
            // Uses CDatabaseFactory with the special configuration for cache synchronization
            // instead of the instance's data service factory, so the provider returned here does
            // not reuse a connection already taken inside a DoInTransaction clause.
            return CDatabaseFactory.getDatabaseFactory().createDataProvider(configuration);
        }

        #endregion Cache Methods
    }
}
