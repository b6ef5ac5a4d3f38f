/*
 * Reads and writes workflow work item rows. It inserts them under retries and locks, closes,
 * cancels and deletes them, and runs the many SELECT and COUNT queries that list them by case,
 * case number, task, user, application or event. Nearly every method opens its own IDataProvider,
 * disposes it when done, and turns a ProviderException into a DataAccessException carrying an
 * insert, update, delete or select code. While the scheduler is processing, closes and gateway
 * cancellations only queue ids in the operation cache, and the case-and-task getWorkItems hides
 * the queued closed ids. Per-user listings embed subquery text from IUserDelegationManager.
 */
using PrireNor.Authentication;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.WFES;
using PrireNor.Globalization;
using Prirenor.Injection;
using PrireNor.Organization.UserDelegate;
using PrireNor.PAL.Util;
using PrireNor.UI.Util;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.WFES.WFE;
using PrireNor.WFES.WFE.Share;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Polly;

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Instances are not static. Each one resolves its three services once in the constructor and
    /// owns its own retry policy. All other state lives in each call, apart from the id lists
    /// shared through CCacheManager.OperationCache.
    /// </summary>
    public class CWorkItemManagerDA
    {
        /// <summary>
        /// Produces per-user availability subqueries as SQL text. The Credential-based listing
        /// methods paste that text inside IN ( ... ) or join it as a derived table, so it must
        /// yield an idWorkItem column.
        /// </summary>
        private readonly IUserDelegationManager _userDelegationManager;
        /// <summary>
        /// Used only by MarkAllWorkItemsAsClosed(long). It decides whether a deadlock may be handed
        /// off to asynchronous closing instead of being thrown.
        /// </summary>
        private readonly ICloseWorkItemManagerAsync _closeWorkItemManager;
        /// <summary>
        /// Receives the warning written when a deadlock on closing a case's work items is queued
        /// for asynchronous processing.
        /// </summary>
        private readonly IEventLogService _eventLogService;
        /// <summary>
        /// Selects one work item by id together with its task definition. The LEFT JOIN keeps the
        /// work item row even when idTask is null or matches no TASK row; in that case every task
        /// column comes back null. Both tables contribute an idtask column, so the result carries
        /// it twice. GetWorkitemById runs this text.
        /// </summary>
        private const string QueryWorkitem = @" SELECT workitem.idworkitem, 
                                                       workitem.idcase, 
                                                       workitem.idtask, 
                                                       workitem.idworkitemstate, 
                                                       workitem.wientrydate, 
                                                       workitem.widuration, 
                                                       workitem.wiestimatedsolutiondate, 
                                                       workitem.idparentworkitem, 
                                                       workitem.wisubprocmicurrcount, 
                                                       workitem.wisubprocmicounttowaitfor, 
                                                       workitem.iddeferredbyworkitem, 
                                                       workitem.wiextduration, 
                                                       workitem.wiextestimatedsolutiondate, 
                                                       workitem.wiclosed, 
                                                       workitem.wisolutiondate, 
                                                       workitem.idworkitemscope, 
                                                       workitem.wimultiinstanceended, 
                                                       workitem.wiparentmiid, 
                                                       workitem.guidworkitem, 
                                                       workitem.guidactivity, 
                                                       workitem.guidadhoctask, 
                                                       workitem.wipriority, 
                                                       workitem.isshared, 
                                                       workitem.transitioncounted, 
                                                       task.idtask, 
                                                       task.tskname, 
                                                       task.tskdisplayname, 
                                                       task.tskdescription, 
                                                       task.tskhelptext, 
                                                       task.tskurlhelp, 
                                                       task.tskduration, 
                                                       task.idtasktype, 
                                                       task.tskcost, 
                                                       task.tskpriority, 
                                                       task.tskcompensation, 
                                                       task.tsktransactional, 
                                                       task.tsktimereventduration, 
                                                       task.allowreassign, 
                                                       task.sendnotification, 
                                                       task.sendalarms, 
                                                       task.tskextduration, 
                                                       task.tskisasynchtask, 
                                                       task.tsknumberofretries, 
                                                       task.tskretryinterval, 
                                                       task.tskshowfeedback, 
                                                       task.tskasynchtimeout, 
                                                       task.guidtask, 
                                                       task.idform, 
                                                       task.tskmobileaccess, 
                                                       task.tskmessageafterprocess, 
                                                       task.tskallowreleaseactivity, 
                                                       task.deleted 
                                                FROM   workitem 
                                                       LEFT JOIN task 
                                                               ON workitem.idtask = task.idtask 
                                                WHERE  workitem.idworkitem = @idWorkItem ";

        /// <summary>
        /// Closes one row by id and stamps wiSolutionDate. The WHERE clause has no wiClosed = 0
        /// condition, so it matches by id alone. It is the statement behind MarkWorkItemAsClosed
        /// and the default sql of UpdateWorkitemsMarkedAsClosed.
        /// </summary>
        private const string UPDATE_WORKITEM_AS_CLOSED_QUERY = @" UPDATE WORKITEM " +
                                                               @" SET wiCLOSED = 1, " +
                                                               @" wiSolutionDate =  @wiSolutionDate " +
                                                               @" WHERE idWorkitem = @idWorkItem";

        /// <summary>
        /// Same shape as the close statement, but it also sets idWorkItemState to 13. It is public
        /// so a caller can pass it, with the matching message, as the sql argument of
        /// UpdateWorkitemsMarkedAsClosed to cancel a batch of work items.
        /// </summary>
        public const string UPDATE_WORKITEM_AS_CANCELLED_BY_EVENT_BASED_EXCLUSIVE_GATEWAY_QUERY = @" UPDATE WORKITEM " +
                                                                           @" SET idWorkItemState = 13, " +
                                                                           @" wiClosed = 1, " +
                                                                           @" wiSolutionDate =  @wiSolutionDate " +
                                                                           @" WHERE idWorkitem = @idWorkItem";

        /// <summary>
        /// Default prefix for the ClosedWorkItemException message in UpdateWorkitemsMarkedAsClosed.
        /// The failing work item id is appended to it, giving for example "Closed Work Item, id:
        /// 1001".
        /// </summary>
        private const string VALIDATE_ALREADY_CLOSE_MESSAGE = "Closed Work Item, id: ";
        /// <summary>
        /// Message prefix meant to be paired with the gateway-cancel statement when both are passed
        /// to UpdateWorkitemsMarkedAsClosed.
        /// </summary>
        public const string VALIDATE_ALREADY_CLOSED_BY_EVENT_BASE_EXCLUSIVE_GATEWAY_MESSAGE = "Cancel workItem by Event Based Exclusive Gateway. Id: ";

        /// <summary>
        /// Retries any exception thrown inside createWorkItem and CreateWorkItemPlan. Polly's
        /// Retry(n) allows n retries after the first try, so there are up to n + 1 tries, and then
        /// the last exception is rethrown. The count comes from the WICreationRetries setting, read
        /// once when this instance is built, and the policy is shared by both insert methods of the
        /// instance.
        /// </summary>
        Polly.Policy WorkitemRetryPolicy = Polly.Policy
            .Handle<Exception>()
            .Retry(CSettingsFactory.GetValue<int>("WICreationRetries", 1000));

        #region Constructors
        /// <summary>
        /// Takes no parameters. The delegation manager, async close manager and event log service
        /// therefore come only from the legacy service locator, resolved once per instance.
        /// </summary>
        public CWorkItemManagerDA()
        {
            _userDelegationManager = ServiceLocator.GlobalLazyComponentForLegacyCode<IUserDelegationManager>.Service;
            _closeWorkItemManager = ServiceLocator.GlobalLazyComponentForLegacyCode<ICloseWorkItemManagerAsync>.Service;
            _eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
        }
        #endregion

        #region Work Item Management Methods


        /// <summary>
        /// Creates an instance of the <see cref="iPrireNor.WFEngine.WorkItem"/> class.
        /// </summary>
        /// <param name="iProcId">Id of process instance that belongs to this work item.</param>
        /// <param name="iTaskId">Id of task that belongs to this work item.</param>
        ///         <param name="wiState">State of the work item.</param>
        /// <param name="dtEntryDate">Date of work item entry.</param>
        /// <param name="iDuration">Estimated work item duration.</param>
        /// <param name="dtEstimatedSolutionDate">Estimated solution date.</param>
        /// <param name="idParentWorkItem">Id of the parent work item, in the case of a subprocess.</param>
        /// <param name="idDeferredByWorkItem">Id of the work item that deferred this instance' creation, in the case of a 
        /// deferred task instance</param>
        /// <param name="iExtendedDuration">Extended estimated duration.</param>
        /// <param name="dtExtendedEstimatedSolutionDate">Extended estimated solution date.</param>
        /// <param name="idWorkitemScope">Scope identifier of the work item.</param>
        public Tuple<long, Guid> createWorkItem(int iProcId, int? iTaskId,
            EWorkItemState wiState, DateTime dtEntryDate, int iDuration, DateTime dtEstimatedSolutionDate,
            long idParentWorkItem, long idDeferredByWorkItem, int iExtendedDuration,
            DateTime dtExtendedEstimatedSolutionDate, long idWorkitemScope, bool isShared, long parentMultiInstanceWorkitemId = 0, Guid? idAdhocTask = null)
        {
            // The whole insert runs inside the retry policy: key generation, query building,
            // parameters and execution. idWorkitem is captured by the lambda and overwritten on
            // each try, so the returned tuple always carries the key of the try that succeeded.
            long idWorkitem = 0;
            // Set by the output-parameter callback declared in BuildQuery. The tuple returns
            // whatever that callback last stored through UtilCommons.NullToGuid.
            Guid guidWorkitem = Guid.Empty;

            try
            {
                // Only a ProviderException that is still thrown after all retries reaches the
                // catch below and is wrapped. Exceptions of other types escape unchanged once the
                // policy gives up.
                return WorkitemRetryPolicy.Execute(() =>
                {
                    using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                    {
                        // A fresh WORKITEM key is drawn on every try. The database does not assign
                        // idWorkItem itself, so the insert relies on this key being unique, and a
                        // retry never reuses the key of a failed try.
                        idWorkitem = BAKeyGenerator.getKey("WORKITEM");
                        // The builder is obtained for this provider. It takes the column-list
                        // text, the VALUES text and the output mappings, and later executes them
                        // against the same provider.
                        var insertQueryBuilder = InsertQueryBuilderFactory.GetBuilder(dataProvider);
                        // The two lambdas build the column list and the VALUES list. They must
                        // apply the same two conditions in the same order, or columns and
                        // placeholders shift against each other. Example: with extended duration
                        // supported and parentMultiInstanceWorkitemId = 0, both lists gain
                        // wiExtDuration and wiExtEstimatedSolutionDate, and neither gains
                        // wiParentMIId.
                        var vo = insertQueryBuilder.BuildQuery(
                            sSQL =>
                            {
                                sSQL.Append("INSERT INTO WORKITEM (idWorkItem, idCase, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, idDeferredByWorkItem, guidAdhocTask, idTask ");
                                // Extended-duration columns are written only when the workflow
                                // manager supports them. Otherwise the INSERT omits them and the
                                // database fills those columns as it does for any omitted column.
                                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                                    sSQL.Append(", wiExtDuration, wiExtEstimatedSolutionDate");
                                // wiParentMIId is included only for a positive parent
                                // multi-instance id. The default 0, or any negative value, leaves
                                // the column out entirely.
                                if (parentMultiInstanceWorkitemId > 0)
                                    sSQL.Append(", wiParentMIId");
                                // idWorkItemScope always closes both lists, so any conditional
                                // column must be added before it, in the same position in both
                                // lambdas.
                                sSQL.Append(", idWorkItemScope) ");
                            },
                            sSQL =>
                            {
                                sSQL.Append(" VALUES(@idWorkItem, @idCase, @idWorkItemState, @wiEntryDate, @wiDuration, @wiEstimatedSolutionDate, @idParentWorkItem, @idDeferredByWorkItem, @guidAdhocTask, @idTask ");
                                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                                    sSQL.Append(", @wiExtDuration, @wiExtEstimatedSolutionDate");
                                if (parentMultiInstanceWorkitemId > 0)
                                    sSQL.Append(", @wiParentMIId");
                                sSQL.Append(", @idWorkItemScope)");
                            },
                            new[] { new InsertQueryBuilder.OutputParamMapper("guidWorkitem", EDataType.Guid, v => { guidWorkitem = UtilCommons.NullToGuid(v); }) }
                        );
                        // Parameters are added to the provider after BuildQuery. Their names must
                        // match the placeholders in the VALUES text, including the optional ones.
                        dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);
                        dataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
                        // The flag before each nullable value is computed from the input. It is
                        // true when idAdhocTask or iTaskId has no value, when a parent or
                        // deferring id is 0, and when the extended date equals DateTime.MinValue.
                        dataProvider.AddParameter("@guidAdhocTask", EDataType.Guid, 0, (!idAdhocTask.HasValue), idAdhocTask);
                        dataProvider.AddParameter("@idTask", EDataType.Int, 4, !iTaskId.HasValue, iTaskId);
                        dataProvider.AddParameter("@idWorkItemState", EDataType.Int, 4, (int)wiState);
                        dataProvider.AddParameter("@wiEntryDate", EDataType.DateTime, 8, dtEntryDate);
                        dataProvider.AddParameter("@wiDuration", EDataType.Int, 4, iDuration);
                        dataProvider.AddParameter("@wiEstimatedSolutionDate", EDataType.DateTime, 8, dtEstimatedSolutionDate);
                        // 0 is the no-parent sentinel. With idParentWorkItem = 0 the flag is true;
                        // with 42 the flag is false and 42 is sent.
                        dataProvider.AddParameter("@idParentWorkItem", EDataType.Int, 8, idParentWorkItem == 0, idParentWorkItem);
                        dataProvider.AddParameter("@idDeferredByWorkItem", EDataType.Int, 8, idDeferredByWorkItem == 0, idDeferredByWorkItem);
                        // Mirrors the condition used in both SQL lambdas. The parameters exist
                        // exactly when their placeholders do.
                        if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                        {
                            dataProvider.AddParameter("@wiExtDuration", EDataType.Int, 4, iExtendedDuration);
                            dataProvider.AddParameter("@wiExtEstimatedSolutionDate", EDataType.DateTime, 8, dtExtendedEstimatedSolutionDate == DateTime.MinValue, dtExtendedEstimatedSolutionDate);
                        }
                        dataProvider.AddParameter("@idWorkItemScope", EDataType.Int, 8, idWorkitemScope);
                        // The same > 0 test as in the lambdas, so the wiParentMIId parameter
                        // exists exactly when its placeholder does.
                        if (parentMultiInstanceWorkitemId > 0)
                        {
                            dataProvider.AddParameter("@wiParentMIId", EDataType.Int, 0, parentMultiInstanceWorkitemId);
                        }
                        // Declared as an output parameter with no input value. Its value reaches
                        // guidWorkitem through the OutputParamMapper registered in BuildQuery.
                        dataProvider.AddParameter("@guidWorkitem", EDataType.Guid, 0, null, EParamDirection.Output);

                        // Runs the insert through the builder. The tuple is built only after this
                        // call, because guidWorkitem is filled by the mapper during execution.
                        insertQueryBuilder.Execute(dataProvider, vo);

                        return new Tuple<long, Guid>(idWorkitem, guidWorkitem);
                    }
                });
            }
            catch (ProviderException e)
            {
                // Reached only after the retry policy gave up. RUN_DB_ERROR_INSERTING marks the
                // failure as an insert error for callers.
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_INSERTING, e.Message, e);
            }
        }

        /// <summary>
        /// Creates an instance of the <see cref="iPrireNor.WFEngine.WorkItem"/> class using SP.
        /// </summary>
        /// <param name="iProcId">Id of process instance that belongs to this work item.</param>
        /// <param name="iTaskId">Id of task that belongs to this work item.</param>
        ///         <param name="wiState">State of the work item.</param>
        /// <param name="dtEntryDate">Date of work item entry.</param>
        /// <param name="iDuration">Estimated work item duration.</param>
        /// <param name="dtEstimatedSolutionDate">Estimated solution date.</param>
        /// <param name="idParentWorkItem">Id of the parent work item, in the case of a subprocess.</param>
        /// <param name="idDeferredByWorkItem">Id of the work item that deferred this instance' creation, in the case of a 
        /// deferred task instance</param>
        /// <param name="iExtendedDuration">Extended estimated duration.</param>
        /// <param name="dtExtendedEstimatedSolutionDate">Extended estimated solution date.</param>
        /// <param name="idWorkitemScope">Scope identifier of the work item.</param>
        public Tuple<long, Guid> createWorkItemSP(int iProcId, int? iTaskId,
            EWorkItemState wiState, DateTime dtEntryDate, int iDuration, DateTime dtEstimatedSolutionDate,
            long idParentWorkItem, long idDeferredByWorkItem, int iExtendedDuration, DateTime dtExtendedEstimatedSolutionDate,
            long idWorkitemScope, long parentMultiInstanceWorkitemId = 0, Guid? idAdhocTask = null)
        {
            // Unlike createWorkItem, this variant runs its own retry loop and optionally its own
            // transaction, and inserts through a provider-specific SQL block that holds a lock.
            // The GUID is generated in code before the insert and passed as an input, so no output
            // value has to be read back.
            long idWorkitem = 0;
            Guid guidWorkitem = Guid.NewGuid();
            // A transaction is wanted only when the operation cache holds an entry under the SII
            // key pair. Only the presence of the entry matters; its value is never read.
            bool requireTransaction = CCacheManager.OperationCache.GetData("SII", "SII") != null;
            // Records whether this method itself began the transaction. It then commits or rolls
            // back only a transaction it owns, never one the caller opened on the provider.
            bool requiresTransaction = false;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                // A transaction already open on the provider is joined as it is. A new one is
                // started only when none is open and the cache entry asks for one.
                if (!dataProvider.InTransaction && requireTransaction)
                {
                    dataProvider.BeginTransaction();
                    requiresTransaction = true;
                }
                // Counts failed tries. It is compared against nMaxRetry after each failure.
                int nAttempt = 0;
                // A missing setting means 3 retries. The raw setting is converted with
                // Convert.ToInt32 before the try block, so a non-numeric value throws here, before
                // any insert and without being wrapped.
                int nMaxRetry = CSettingsFactory.Settings["WICreationRetries"] == null ? 3 : Convert.ToInt32(CSettingsFactory.Settings["WICreationRetries"]);

                try
                {
                    bool nRes = false;
                    // Loops until one insert succeeds. Each failed pass draws a new key and adds
                    // all parameters again before the next try.
                    while (!nRes)
                    {
                        try
                        {
                            // A new key on every pass, so a key collision on one try is not
                            // repeated on the next.
                            idWorkitem = BAKeyGenerator.getKey("WORKITEM");

                            dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);
                            dataProvider.AddParameter("@idCase", EDataType.Int, 8, iProcId);
                            // idTask may be null. The flag is true when iTaskId has no value.
                            dataProvider.AddParameter("@idTask", EDataType.Int, 4, !iTaskId.HasValue, iTaskId);
                            dataProvider.AddParameter("@idWorkItemState", EDataType.Int, 4, (int)wiState);
                            dataProvider.AddParameter("@wiEntryDate", EDataType.DateTime, 8, dtEntryDate);
                            dataProvider.AddParameter("@wiDuration", EDataType.Int, 4, iDuration);
                            dataProvider.AddParameter("@wiEstimatedSolutionDate", EDataType.DateTime, 8, dtEstimatedSolutionDate);
                            dataProvider.AddParameter("@idParentWorkItem", EDataType.Int, 8, idParentWorkItem == 0, idParentWorkItem);
                            dataProvider.AddParameter("@idDeferredByWorkItem", EDataType.Int, 8, idDeferredByWorkItem == 0, idDeferredByWorkItem);
                            if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                            {
                                dataProvider.AddParameter("@wiExtDuration", EDataType.Int, 4, iExtendedDuration);
                                dataProvider.AddParameter("@wiExtEstimatedSolutionDate", EDataType.DateTime, 8, dtExtendedEstimatedSolutionDate == DateTime.MinValue, dtExtendedEstimatedSolutionDate);
                            }
                            dataProvider.AddParameter("@idWorkItemScope", EDataType.Int, 8, idWorkitemScope);
                            if (parentMultiInstanceWorkitemId > 0)
                            {
                                dataProvider.AddParameter("@wiParentMIId", EDataType.Int, 0, parentMultiInstanceWorkitemId);
                            }
                            // Passed as a plain input, not as an output. Both SQL blocks still
                            // create the GUID themselves when the value arrives null.
                            dataProvider.AddParameter("@guidWorkitem", EDataType.Guid, 0, guidWorkitem);

                            // Chooses the SQL block by provider type. Oracle gets the PL/SQL
                            // block; every other provider gets the T-SQL batch built on
                            // sp_getapplock.
                            if (dataProvider.ProviderType == EProviderType.Oracle)
                                ExecuteOracleCreateWorkitemProcedure(dataProvider);
                            else
                                ExecuteSqlServerCreateWorkitemProcedure(dataProvider);

                            // Set only after the block returned without throwing, which ends the
                            // loop.
                            nRes = true;
                        }
                        catch (System.Exception)
                        {
                            // Every failure counts, whatever the exception type.
                            nAttempt = nAttempt + 1;
                            // Outside a transaction the first failure is rethrown at once. Inside
                            // one, the loop keeps trying until failures exceed nMaxRetry. With the
                            // default 3, failures one to three lead to another try and the fourth
                            // is rethrown, so at most four inserts are attempted.
                            if (nAttempt > nMaxRetry || !dataProvider.InTransaction)
                            {
                                // Rethrows the original exception. A ProviderException then
                                // reaches the outer catch; any other type leaves the method
                                // unwrapped, after the finally block runs.
                                throw;
                            }
                        }
                    }

                    // Returns the key of the successful pass and the GUID created before the loop.
                    // Neither value is read back from the database.
                    return new Tuple<long, Guid>(idWorkitem, guidWorkitem);
                }
                catch (ProviderException e)
                {
                    // Rolls back only a transaction this method began. The two flags together mean
                    // the cache asked for one and none was open before the call.
                    if (requiresTransaction && requireTransaction)
                    {
                        dataProvider.Rollback();
                    }

                    // Wraps the provider error as an insert failure. Non-provider exceptions
                    // rethrown from the loop skip this catch.
                    throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_INSERTING, e.Message, e);
                }
                finally
                {
                    // Runs on every exit from the try, so a transaction this method opened gets a
                    // Commit call before the using block disposes the provider.
                    if (requiresTransaction && requireTransaction)
                    {
                        dataProvider.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Sends a T-SQL batch using the parameters createWorkItemSP already placed on the
        /// provider. The batch takes an exclusive application lock named after case, task and work
        /// item, inserts the row, then releases the lock. With the lock owned by the transaction,
        /// concurrent callers using the same name are serialised.
        /// </summary>
        private void ExecuteSqlServerCreateWorkitemProcedure(IDataProvider oDataProvider)
        {
            // sp_getapplock returns 0 or 1 when the lock is granted and a negative value
            // otherwise, so the INSERT runs only when @ret >= 0. Lock name example: case 7, task 3
            // and work item 1001 give CreateWorkitem_7_3_1001. @guidWorkitem is replaced by
            // NEWID() only when it arrives null.
            string sql = @"
                DECLARE @ret INT
	            DECLARE @lockName VARCHAR(100)
	            DECLARE @localGuidWorkitem UNIQUEIDENTIFIER
	            SET @lockName = 'CreateWorkitem_' + CAST(@idCase as varchar) + '_' + CAST(@idTask as varchar) + '_' + CAST(@idWorkItem as varchar)
	            EXEC @ret = sp_getapplock @Resource = @lockName, @LockMode = 'Exclusive', @LockOwner = 'Transaction'
	
	            IF @guidWorkitem IS NULL 
		            SET @guidWorkitem = NEWID() 	
	
	            if (@ret >= 0)
	            BEGIN
	
		            INSERT INTO WORKITEM (idWorkItem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, 
		            idDeferredByWorkItem, wiExtDuration,  wiExtEstimatedSolutionDate, idWorkItemScope, guidWorkitem)
		            VALUES(@idWorkItem, @idCase, @idTask, @idWorkItemState, @wiEntryDate, @wiDuration, @wiEstimatedSolutionDate, @idParentWorkItem, 
		            @idDeferredByWorkItem, @wiExtDuration, @wiExtEstimatedSolutionDate, @idWorkItemScope, @guidWorkitem)
	
	            END
	
	            EXEC sp_releaseapplock @Resource = @lockName, @LockOwner = 'Transaction'	
            ";

            // Executes the batch as one statement. Every placeholder named in the INSERT must
            // already be a parameter on the provider.
            oDataProvider.ExecuteQuery(sql);
        }

        /// <summary>
        /// Runs the Oracle counterpart as an anonymous PL/SQL block. It builds a lock name from
        /// case and task, requests the lock through spBA_ORA_RequestLock, inserts and releases the
        /// handle. On any error it rolls back, releases the lock and re-raises, so the failure
        /// reaches the C# retry loop.
        /// </summary>
        private void ExecuteOracleCreateWorkitemProcedure(IDataProvider oDataProvider)
        {
            // varguidWorkitem takes the supplied GUID, or NEWID() when the value is null. Lock
            // name example for case 7 and task 3: CreateWorkitem_7_3. Here the name holds no work
            // item id, so all inserts for one task in one case share the lock.
            string sql = @"
                            DECLARE
                                    varguidWorkitem varchar2(36);
                                    sLockName   varchar2(200);
                                    sLockHandle varchar2(200);
                            BEGIN
                                sLockName:= 'CreateWorkitem_' || cast(:idCase as varchar) || '_' || cast(:idTask as varchar);
                                IF :guidWorkitem IS NULL THEN
                                    varguidWorkitem:= NEWID();
                                ELSE
                                    varguidWorkitem := :guidWorkitem;
                                END IF;
         
                                BEGIN
                                    -- Request lock to serialize callings, only lock 
                                    spBA_ORA_RequestLock(sLockName, 6, sLockHandle);
                                        
                                    INSERT INTO WORKITEM
                                        (idWorkitem, idCase, idTask, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, idDeferredByWorkItem, wiExtDuration, wiExtEstimatedSolutionDate, idWorkItemScope, guidWorkitem)
                                    VALUES
                                        (:idWorkitem, :idCase, :idTask, :idWorkItemState, :wiEntryDate, :wiDuration, :wiEstimatedSolutionDate, :idParentWorkItem, :idDeferredByWorkItem, :wiExtDuration, :wiExtEstimatedSolutionDate, :idWorkItemScope, varguidWorkitem);
                                
                                    -- Release lock
                                    spBA_ORA_ReleaseLock(sLockHandle);
                                EXCEPTION
                                WHEN OTHERS THEN
                                    ROLLBACK;
                                    -- Release lock
                                    spBA_ORA_ReleaseLock(sLockHandle);
                                    RAISE;
                                END; 
                            END;";

            // An error re-raised by the block surfaces from this call as an exception, which feeds
            // the retry loop in createWorkItemSP.
            oDataProvider.ExecuteQuery(sql);

        }

        /// <summary>
        /// Inserts a work item tied to an activity GUID instead of a task. guidActivity is written,
        /// and idTask is not in the column list. It shares the retry policy and the output-GUID
        /// mechanism of createWorkItem, but has no multi-instance parent or ad hoc task option.
        /// </summary>
        public Tuple<long, Guid> CreateWorkItemPlan(int idCase, Guid idActivity,
            EWorkItemState wiState, DateTime entryDate, int duration, DateTime estimatedSolutionDate,
            long idParentWorkItem, long idDeferredByWorkItem, int extendedDuration, DateTime extendedEstimatedSolutionDate, long idWorkitemScope)
        {
            long idWorkitem = 0;
            // Filled through the output mapper and read only after Execute returns.
            Guid guidWorkitem = Guid.Empty;

            try
            {
                return WorkitemRetryPolicy.Execute(() =>
                {
                    using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                    {
                        // A new key is drawn on each retry, as in createWorkItem.
                        idWorkitem = BAKeyGenerator.getKey("WORKITEM");

                        var insertQueryBuilder = InsertQueryBuilderFactory.GetBuilder(dataProvider);
                        // Column and value lists must apply the single ExtendedDurationSupported
                        // condition in the same way, with idWorkItemScope last in both.
                        var vo = insertQueryBuilder.BuildQuery(
                            sSQL =>
                            {
                                sSQL.Append("INSERT INTO WORKITEM (idWorkItem, idCase, guidActivity, idWorkItemState, wiEntryDate, wiDuration, wiEstimatedSolutionDate, idParentWorkItem, idDeferredByWorkItem");
                                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                                    sSQL.Append(", wiExtDuration, wiExtEstimatedSolutionDate");
                                sSQL.Append(", idWorkItemScope) ");
                            },
                            sSQL =>
                            {
                                sSQL.Append(" VALUES (@idWorkItem, @idCase, @guidActivity, @idWorkItemState, @wiEntryDate, @wiDuration, @wiEstimatedSolutionDate, @idParentWorkItem, @idDeferredByWorkItem");
                                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                                    sSQL.Append(", @wiExtDuration, @wiExtEstimatedSolutionDate");
                                sSQL.Append(", @idWorkItemScope)");
                            },
                            new[] { new InsertQueryBuilder.OutputParamMapper("guidWorkitem", EDataType.Guid, v => { guidWorkitem = UtilCommons.NullToGuid(v); }) }
                        );
                        dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);
                        dataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                        // Unlike the id and date columns, guidActivity gets no null flag. The
                        // value passed in is always sent.
                        dataProvider.AddParameter("@guidActivity", EDataType.Guid, 0, idActivity);
                        dataProvider.AddParameter("@idWorkItemState", EDataType.Int, 4, (int)wiState);
                        dataProvider.AddParameter("@wiEntryDate", EDataType.DateTime, 8, entryDate);
                        dataProvider.AddParameter("@wiDuration", EDataType.Int, 4, duration);
                        dataProvider.AddParameter("@wiEstimatedSolutionDate", EDataType.DateTime, 8, estimatedSolutionDate);
                        // Zero ids are flagged exactly as in createWorkItem.
                        dataProvider.AddParameter("@idParentWorkItem", EDataType.Int, 8, idParentWorkItem == 0, idParentWorkItem);
                        dataProvider.AddParameter("@idDeferredByWorkItem", EDataType.Int, 8, idDeferredByWorkItem == 0, idDeferredByWorkItem);
                        if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                        {
                            dataProvider.AddParameter("@wiExtDuration", EDataType.Int, 4, extendedDuration);
                            dataProvider.AddParameter("@wiExtEstimatedSolutionDate", EDataType.DateTime, 8, extendedEstimatedSolutionDate == DateTime.MinValue, extendedEstimatedSolutionDate);
                        }
                        dataProvider.AddParameter("@idWorkItemScope", EDataType.Int, 8, idWorkitemScope);
                        // Output parameter read back by the mapper declared in BuildQuery.
                        dataProvider.AddParameter("@guidWorkitem", EDataType.Guid, 0, null, EParamDirection.Output);

                        insertQueryBuilder.Execute(dataProvider, vo);

                        return new Tuple<long, Guid>(idWorkitem, guidWorkitem);
                    }
                });
            }
            catch (ProviderException e)
            {
                // Wrapped only after every retry failed with a ProviderException.
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_INSERTING, e.Message, e);
            }
        }

        /// <summary>
        /// Saves the data tracked from transaction control for this work items as part
        /// of a transaction completion.
        /// </summary>
        /// <param name="idWorkitem">Id of this work item.</param>
        /// <param name="idParentWorkitem">Identifier of the Work items</param>
        public void createTransactionalInfo(long idWorkitem, long idParentWorkitem)
        {
            // Declared outside the try so the finally block can dispose it even when the query
            // throws. Most methods below follow the same pattern when they do not use a using
            // block.
            IDataProvider dataProvider = null;

            try
            {
                // Generate Id
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                // The BAWICLOSED row gets its own key from the key generator before the SQL is
                // built.
                long idWIClosed = BAKeyGenerator.getKey("BAWICLOSED");

                // Build query & execute
                StringBuilder sbSQL = new StringBuilder();
                // The INSERT is wrapped in the begin and end block text defined by the provider's
                // DatabaseProperties. The semicolon after VALUES sits inside that block.
                sbSQL.Append(dataProvider.DatabaseProperties.BeginStatementBlock);

                // Generate insert BA WI Closed
                sbSQL.Append(" INSERT INTO BAWICLOSED (idWIClosed, idWorkItem, idParentWorkitem) ");
                // The three ids are numbers written straight into the SQL text. Example: keys 900,
                // 1001 and 1000 give VALUES ( 900, 1001, 1000 );.
                sbSQL.AppendFormat(" VALUES ( {0}, {1}, {2} );", idWIClosed, idWorkitem, idParentWorkitem);

                sbSQL.Append(dataProvider.DatabaseProperties.EndStatementBlock);
                // The statement is sent through RunQuery, and no result is read.
                dataProvider.RunQuery(sbSQL.ToString());
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes the entries in the DB that correspond to the specified work item, including
        /// the assignees data.
        /// </summary>
        /// <param name="idWorkitem">The id of the work item to remove.</param>
        /// <param name="taskType">The task type.</param>
        /// <remarks>
        /// The work item can not be removed if it is already assigned to a user.
        /// </remarks>
        public void deleteWorkItem(long idWorkitem, ETaskType taskType)
        {
            // Removal is delegated to the stored procedure spBA_WFE_close_workitem. This method
            // passes only the id and a flag saying whether assignee data must go as well.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                // These parameter names carry no @ prefix, unlike those in the inline SQL
                // elsewhere in this class.
                dataProvider.AddParameter("idWorkItem", EDataType.Int, 8, idWorkitem);

                //Stored para borrar workitem con currentAssignee
                dataProvider.AddParameter(
                    "delCurrentAssignee",
                    EDataType.Boolean,
                    1,
                    (taskType == ETaskType.UserInteraction || taskType == ETaskType.Event || taskType == ETaskType.Singleton || taskType == ETaskType.ConditionalTask));

                // delCurrentAssignee is true for UserInteraction, Event, Singleton and
                // ConditionalTask types and false for every other type. The procedure decides
                // which rows it touches.
                dataProvider.RunProc("spBA_WFE_close_workitem");
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_DELETING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes from the DB the work items for this process.
        /// </summary>
        /// <param name="iProcId">The id of the process to be removed.</param>
        public void deleteAllWorkItemsForProcess(int iProcId)
        {
            // Deletes every assignee row and every work item row of one case in a single block and
            // a single round trip. The case id is formatted into both statements as an integer.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                StringBuilder sbSQL = new StringBuilder();
                sbSQL.Append(dataProvider.DatabaseProperties.BeginStatementBlock);

                // Assignee rows go first. The subquery finds them through WORKITEM.idCase, so if
                // the work items were deleted before, it would match nothing and the assignee rows
                // would remain.
                sbSQL.Append(" DELETE CURRENTASSIGNEE WHERE idWorkItem IN (");
                sbSQL.AppendFormat(" SELECT idWorkItem FROM WORKITEM WHERE idCase ={0}); ", iProcId);

                sbSQL.Append(" DELETE WORKITEM ");
                // The second statement removes the work items themselves, once nothing in
                // CURRENTASSIGNEE depends on the subquery any more.
                sbSQL.AppendFormat(" WHERE idCase = {0}; ", iProcId);

                sbSQL.Append(dataProvider.DatabaseProperties.EndStatementBlock);
                // RunQuery executes the whole block; no affected count is checked, so a case
                // without work items is not an error.
                dataProvider.RunQuery(sbSQL.ToString());
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_DELETING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Marks the specified work item in the database as closed if it is not.
        /// </summary>
        /// <param name="idWorkitem">The ID of the work item to be marked</param>
        public void MarkWorkItemAsClosed(long idWorkitem)
        {
            // Validation is on, so an update that does not change exactly one row throws
            // ClosedWorkItemException. forceInsert keeps its default false, so during scheduler
            // processing the id is only queued.
            MarkWorkItemAsClosed(idWorkitem, true);
        }

        /// <summary>
        /// Marks the specified work item in the database as closed if it is not.
        /// </summary>
        /// <param name="idWorkitem">The ID of the work item to be marked</param>
        /// <param name="bValidateAlreadyClosed">Validate if the work item is already closed raising exception otherwise</param>
        public void MarkWorkItemAsClosed(long idWorkitem, bool bValidateAlreadyClosed, bool forceInsert = false)
        {
            // During scheduler processing, unless forceInsert is set, nothing is written now. The
            // id is added to the WITD / WORKITEMSTODELETE list, which GetCurrentDeletedWorkitems
            // exposes and getWorkItems(case, task) uses to hide the item.
            if (IsProcessingOnScheduler() && !forceInsert)
            {
                // AddOrGetData supplies an empty list the first time, so repeated calls append to
                // the cached list. Ids are not checked for duplicates before they are added.
                var workitemList = CCacheManager.OperationCache.AddOrGetData("WITD", "WORKITEMSTODELETE", () => new List<long>());
                workitemList.Add(idWorkitem);
                return;
            }

            // The helper supplies the provider and runs the lambda. The error code passed as its
            // last argument is the one used for update failures.
            WFEDataExtensions.ExecuteQueryAndProcessException(dataProvider =>
            {
                // The solution date is the local clock at the moment of the call.
                dataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);
                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 0, idWorkitem);
                
                // Exactly one affected row means success. Any other count, for example 0 when no
                // row has this id, falls through to the validation below.
                if (dataProvider.ExecuteQuery(UPDATE_WORKITEM_AS_CLOSED_QUERY) == 1)
                {
                    return;
                }

                // With validation off, an update that missed is ignored and the method returns
                // normally.
                if (bValidateAlreadyClosed)
                {
                    throw new ClosedWorkItemException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING,
                           "Closed Work Item");
                }
                
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING);
        }

        /// <summary>
        /// Returns the ids queued by MarkWorkItemAsClosed during scheduler processing. When nothing
        /// was queued it returns a new empty list, never null. When a list exists, the cached
        /// instance itself is returned, so changes to it affect later readers.
        /// </summary>
        internal static List<long> GetCurrentDeletedWorkitems()
        {
            var workitemList = (List<long>)CCacheManager.OperationCache.GetData("WITD", "WORKITEMSTODELETE");
            var result = workitemList ?? new List<long>();
            return result;
        }

        /// <summary>
        /// Closes many work items in chunks of ten. For each chunk it first selects the ids still
        /// open, then runs sql once per open id. Ids already closed are skipped before any update,
        /// so they never raise the exception. It fires only when an open id's update does not
        /// change exactly one row and bValidateAlreadyClosed is true.
        /// </summary>
        public void UpdateWorkitemsMarkedAsClosed(List<long> workitemsIdList,
            bool bValidateAlreadyClosed = false,
            string sql = UPDATE_WORKITEM_AS_CLOSED_QUERY, string exceptionMessage = VALIDATE_ALREADY_CLOSE_MESSAGE)
        {
            // Example: 23 ids give chunks of 10, 10 and 3. An empty list gives no chunks and runs
            // no query.
            List<List<long>> lists = SplitList(workitemsIdList);
            // One provider serves every chunk, so all SELECT and UPDATE statements go through it.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    foreach (List<long> list in lists)
                    {
                        // Only rows with wiClosed = 0 come back, so the loop below works only on
                        // the open subset of this chunk.
                        DataTable openWorkitemsList = GetOpenWorkitemsList(dataProvider, list);

                        if (openWorkitemsList.Rows.Count > 0)
                        {
                            foreach (DataRow workitem in openWorkitemsList.Rows)
                            {
                                // Column 0 is idWorkitem, the only column the open-list query
                                // selects.
                                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 0, Convert.ToInt64(workitem[0]));
                                dataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);

                                // sql is whatever the caller passed. Both built-in statements use
                                // @idWorkItem and @wiSolutionDate, the two parameters added just
                                // above.
                                if (dataProvider.ExecuteQuery(sql) != 1)
                                {
                                    if (bValidateAlreadyClosed)
                                    {
                                        // The message is the chosen prefix followed by the id, for
                                        // example "Closed Work Item, id: 1001".
                                        throw new ClosedWorkItemException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING,
                                                                exceptionMessage + workitem[0].ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ProviderException e)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Builds the IN list for one chunk. AddParameterList registers one parameter per id, and
        /// the names it returns are joined with commas, so the ids themselves never appear in the
        /// SQL text. Chunks of ten keep the list and the parameter count small.
        /// </summary>
        private DataTable GetOpenWorkitemsList(IDataProvider dataProvider, List<long> workitems)
        {
            string workitemsIdList = String.Join(",", dataProvider.AddParameterList(EDataType.Int, "@idWorkItem", 10, workitems));
            string query = " SELECT idWorkitem FROM WORKITEM " +
                           " WHERE idWorkitem IN(" + workitemsIdList + ") AND wiClosed = 0 ";
            // The result table is named WORKITEM and read back by that name.
            DataTable result = dataProvider.RunQuery(query, "WORKITEM").Tables["WORKITEM"];
            return result;
        }

        /// <summary>
        /// Closes every open work item of one case in a single UPDATE. On a ProviderException, if
        /// asynchronous retry is enabled and the error is a deadlock, it logs a warning and hands
        /// the case to the async close manager instead of throwing. The caller then continues
        /// without an exception.
        /// </summary>
        public void MarkAllWorkItemsAsClosed(long idCase)
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    // Only rows with wiClosed = 0 are touched, so already closed items keep their
                    // original solution date.
                    string sql =
                        @" UPDATE WORKITEM " +
                        @" SET wiCLOSED = 1, " +
                        @" wiSolutionDate =  @wiSolutionDate " +
                        @" WHERE idCase = @idCase AND wiClosed = 0";

                    dataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    // The affected count is ignored, so a case with no open items is not an error.
                    dataProvider.ExecuteQuery(sql);
                }
                catch (ProviderException e)
                {
                    // Both checks must pass. Any other provider error, or a deadlock while async
                    // retry is disabled, is wrapped and thrown.
                    if (_closeWorkItemManager.EnableRetryAsync() && _closeWorkItemManager.IsDeadLockException(e))
                    {
                        _eventLogService.WriteErrorInEventLog($"Deadlock appeared when trying to close the workitems for the case {idCase}. Added to the processing queue.", EventLogEntryType.Warning);
                        // Queues the same close for this case in the async close manager, which
                        // does the work outside this method's provider.
                        _closeWorkItemManager.MarkAllWorkitemsAsClosedForCaseAsync(idCase);
                    }
                    else throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Cuts a list into consecutive chunks of at most chunkSize, with the remainder in the last
        /// one. Example: 23 items with size 10 give the ranges (0,10), (10,10) and (20,3). An empty
        /// list yields no chunks. chunkSize must be positive, because with 0 the index i never
        /// advances.
        /// </summary>
        private static List<List<T>> SplitList<T>(List<T> mainList, int chunkSize = 10)
        {
            var chunks = new List<List<T>>();

            for (int i = 0; i < mainList.Count; i += chunkSize)
            {
                // Math.Min caps the last range, so GetRange never reads past the end of the list.
                chunks.Add(mainList.GetRange(i, Math.Min(chunkSize, mainList.Count - i)));
            }

            return chunks;
        }

        /// <summary>
        /// Marks all the work items of the specified case as closed if they are not.
        /// </summary>
        /// <param name="lstCases">The list of cases.</param>
        public void markAllWorkItemsAsClosed(List<int> lstCases)
        {
            // Closes open work items case by case on one provider, with one UPDATE per id in
            // lstCases. An empty list runs nothing, and only wiCLOSED = 0 rows are changed.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                foreach (int caseId in lstCases)
                {
                    //Building the query
                    StringBuilder sbSQL = new StringBuilder();
                    sbSQL.Append(" UPDATE WORKITEM ");
                    sbSQL.Append(" SET wiCLOSED = 1, wiSolutionDate =  @wiSolutionDate ");
                    sbSQL.AppendFormat(" WHERE idCase = @idCase AND wiCLOSED = 0");

                    // Each case gets its own solution timestamp, taken as its statement is
                    // prepared.
                    dataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 4, caseId);
                    // Sent through RunQuery, so no affected count is checked, and cases without
                    // open items cause no error.
                    dataProvider.RunQuery(sbSQL.ToString());
                }
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Resets TransitionCounted to 0 for those given ids that are both closed and still
        /// flagged. Per chunk of ten it selects the matching ids, then updates each one by id. Ids
        /// that are open or already reset are left alone.
        /// </summary>
        public void UpdateTransitionCountedtoClosedWorkitems(List<long> workitemsList)
        {
            List<List<long>> lists = SplitList(workitemsList);
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    foreach (List<long> list in lists)
                    {
                        // Uses the same parameter-list IN technique as GetOpenWorkitemsList, with
                        // one parameter per id in the chunk.
                        string idWorkitems = String.Join(",", dataProvider.AddParameterList(EDataType.Int, "@idWorkItem", 10, list));
                        string sql = " SELECT idWorkitem FROM WORKITEM " +
                                     " WHERE idWorkitem IN(" + idWorkitems + ") AND wiClosed = 1 AND TransitionCounted = 1 ";

                        DataTable myDataTable = dataProvider.RunQuery(sql, "WORKITEM").Tables["WORKITEM"];
                        if (myDataTable.Rows.Count > 0)
                        {
                            foreach (DataRow workitem in myDataTable.Rows)
                            {
                                // The UPDATE filters only by id. The closed-and-counted condition
                                // was already enforced by the SELECT above.
                                sql = " UPDATE WORKITEM " +
                                      " SET TransitionCounted = 0 " +
                                      " WHERE idWorkitem = @idWorkItem";
                                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 0, Convert.ToInt64(workitem[0]));
                                // Affected counts are not checked.
                                dataProvider.ExecuteQuery(sql);
                            }
                        }
                    }
                }
                catch (ProviderException e)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Updates the work item scope.
        /// </summary>
        /// <param name="idWorkitem">Id of the work item to be updated.</param>
        /// <param name="idScope">Id for the new scope.</param>
        public void updateWorkItemScope(long idWorkitem, long idScope)
        {
            // Writes a new scope id into the WORKITEM row only. updateNewScopeFromWorkitems also
            // covers WORKITEMCL.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                string sql =
                    @" UPDATE WORKITEM " +
                    @" SET idWorkItemScope = @idWorkItemScope " +
                    @" WHERE idWorkItem = @idWorkItem ";

                dataProvider.AddParameter("@idWorkItemScope", EDataType.Int, 8, idScope);
                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);

                dataProvider.RunQuery(sql);
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Marks the specified work item in the database as cancelled by event based exclusive gateway if it is not.
        /// </summary>
        /// <param name="idWorkitem">The ID of the work item to be marked</param>
        public void MarkWorkItemAsCancelledByEventBasedExclusiveGateway(long idWorkitem, bool forceInsert = false)
        {
            // Cancels one work item by setting state 13 and closing it. During scheduler
            // processing, unless forceInsert is set, it only queues the id. Otherwise exactly one
            // row must change, or a ClosedWorkItemException with RUN_TASK_INSTANCE_ALREADY_CLOSED
            // is thrown.
            IDataProvider dataProvider = null;

            try
            {
                // Queued ids go to the WICBEBEG list, apart from those of MarkWorkItemAsClosed.
                // RemoveWorkItemsMarkedToBeDeleted reads only the other list, so queued
                // cancellations stay visible to getWorkItems.
                if (IsProcessingOnScheduler() && !forceInsert)
                {
                    var workitemList = CCacheManager.OperationCache.AddOrGetData("WICBEBEG", "WORKITEMSCANCELLEDBYEVENTBASEDEXCLUSIVEGATEWAY", () => new List<long>());
                    workitemList.Add(idWorkitem);
                }
                else
                {

                    dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                    //Building the query
                    StringBuilder sbSQL = new StringBuilder();
                    sbSQL.Append(" UPDATE WORKITEM ");
                    // Same SET clause as
                    // UPDATE_WORKITEM_AS_CANCELLED_BY_EVENT_BASED_EXCLUSIVE_GATEWAY_QUERY, built
                    // inline here.
                    sbSQL.Append(@" SET idWorkItemState = 13,
                                   wiClosed = 1,
                                   wiSolutionDate =  @wiSolutionDate ");
                    sbSQL.AppendFormat(" WHERE idWorkitem = @idWorkItem ");
                    dataProvider.AddParameter("@wiSolutionDate", EDataType.DateTime, 0, DateTime.Now);
                    dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);

                    // If no rows, task was already closed
                    int affectedRows = dataProvider.ExecuteQuery(sbSQL.ToString());

                    if (affectedRows != 1)
                    {
                        // Thrown inside the try. Only a ProviderException is wrapped by the catch
                        // below, so this exception otherwise reaches the caller as it is.
                        throw new ClosedWorkItemException(BaseApplicationException.ENumberError.RUN_TASK_INSTANCE_ALREADY_CLOSED,
                                                                       "Cancel workItem by Event Based Exclusive Gateway");
                    }
                }
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets list of workitem according to parent workitem id filter
        /// </summary>
        /// <param name="idParentWorkitem">Parent workitem id</param>
        /// <param name="closed">true when is a closed workitem, false otherwise</param>
        /// <returns>The list of workitems related with the given parent workitem filter.</returns>
        public DataTable getWorkItemByParentWorkitemId(long idParentWorkitem, bool closed)
        {
            // With closed = true it finds the children through BAWICLOSED, reading both the open
            // view and the closed-item view and concatenating them. With closed = false it reads
            // only the open view by idParentWorkitem. Both branches exclude states 9 and 11.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                // The no-lock hint text is applied only in the closed = false branch.
                string withNoLock = dataProvider.DatabaseProperties.SelectWithNoLock;

                DataTable myDataTable;
                if (closed)
                {
                    StringBuilder sbWICyB = new StringBuilder("SELECT WORKITEM.idWorkitem, WORKITEM.idParentWorkitem, BAWICLOSED.idWIClosed ");

                    sbWICyB.Append(" FROM VWBA_WFE_WORKITEM WORKITEM inner join BAWICLOSED on WORKITEM.idWorkItem = BAWICLOSED.idWorkItem ");
                    // The parent id is formatted into the SQL as a number in both halves of the
                    // union.
                    sbWICyB.AppendFormat(" WHERE BAWICLOSED.IdParentWorkitem = {0} and not workitem.idworkitemstate in (9, 11) ", idParentWorkitem);

                    // UNION ALL keeps duplicates, so an id found through both views would appear
                    // twice.
                    sbWICyB.Append(" UNION ALL ");

                    sbWICyB.Append(" SELECT WORKITEM.idWorkitem, WORKITEM.idParentWorkitem, BAWICLOSED.idWIClosed ");
                    sbWICyB.Append(" FROM VWBA_WFE_WORKITEMCL WORKITEM inner join BAWICLOSED on WORKITEM.idWorkItem = BAWICLOSED.idWorkItem ");
                    sbWICyB.AppendFormat(" WHERE BAWICLOSED.IdParentWorkitem = {0} and not workitem.idworkitemstate in (9, 11) ", idParentWorkitem);

                    myDataTable = dataProvider.RunQuery(sbWICyB.ToString(), "WORKITEM").Tables["WORKITEM"];
                }
                else
                {
                    StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.idWorkitem ");
                    sbWI.AppendFormat(" FROM VWBA_WFE_WORKITEM WORKITEM {0} ", withNoLock);
                    sbWI.AppendFormat(" WHERE workitem.IdParentWorkitem = {0} and not workitem.idworkitemstate in (9, 11) ", idParentWorkitem);

                    myDataTable = dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
                }

                return myDataTable;
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }


        /// <summary>
        /// Gets the current work items for a specified task in a process.
        /// </summary>
        /// <param name="iProcId">Id of the process</param>
        /// <param name="iTaskId">Id of the work item</param>
        /// <returns>A dataTable with the current work items of the specified work item in the process instance.</returns>
        public DataTable getWorkItems(int iProcId, int iTaskId, bool useNoLock = true)
        {
            // Returns all open-view columns for one task in one case, with the provider's no-lock
            // hint unless useNoLock is false. During scheduler processing, rows whose ids were
            // queued by MarkWorkItemAsClosed are removed before returning. Those items are closed
            // in intent but not yet in the database.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                string queryText = "SELECT *" +
                                   " FROM VWBA_WFE_WORKITEM WORKITEM " + (useNoLock ? dataProvider.DatabaseProperties.SelectWithNoLock : string.Empty) +
                                   " WHERE idCase = @idCase" +
                                   " AND idTask = @idTask ";

                dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                DataTable workItemsInTask = dataProvider.RunQuery(queryText, "WORKITEM").Tables["WORKITEM"];
                // Must run after the query and before the return. Otherwise items closed earlier
                // in the same scheduler pass would look open again to the caller.
                RemoveWorkItemsMarkedToBeDeleted(workItemsInTask);
                return workItemsInTask;
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Acts only during scheduler processing and only when the queue is non-empty. Matching
        /// rows are marked with Delete, and AcceptChanges then commits the removal, so the returned
        /// table no longer holds them.
        /// </summary>
        private void RemoveWorkItemsMarkedToBeDeleted(DataTable workItemsInTask)
        {
            if (IsProcessingOnScheduler())
            {
                var workitemList = GetCurrentDeletedWorkitems();

                // An empty queue skips the scan entirely.
                if (workitemList != null && workitemList.Any())
                {
                    for (int i = 0; i < workItemsInTask.Rows.Count; i++)
                    {
                        var row = workItemsInTask.Rows[i];
                        long workitemId = Convert.ToInt64(row["idWorkItem"]);
                        // List.Contains is a linear search, so the cost grows with rows times
                        // queued ids.
                        if (workitemList.Contains(workitemId))
                        {
                            row.Delete();
                        }
                    }

                    workItemsInTask.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Lists work items of one case created for an ad hoc task, matched on guidAdhocTask. The
        /// no-lock hint is always applied.
        /// </summary>
        public DataTable GetAdhocWorkItems(int iProcId, Guid taskId)
        {
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    StringBuilder sbWI = new StringBuilder("SELECT * ");
                    sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM " + dataProvider.DatabaseProperties.SelectWithNoLock + " ");
                    sbWI.AppendFormat(" WHERE idCase = @idCase ");
                    sbWI.AppendFormat(" AND guidAdhocTask = @guidAdhocTask ");

                    dataProvider.AddParameter("@guidAdhocTask", EDataType.Guid, 0, taskId);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                    DataTable myDataTable = dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];

                    return myDataTable;
                }
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
        }

        /// <summary>
        /// Gets workitems in a task with same name.
        /// </summary>
        /// <param name="idCase">The process id to whom the task is related.</param>
        /// <param name="taskName">The task name.</param>
        /// <returns>A dataTable with the current work items of the specified task in the process instance.</returns>
        public DataTable getWorkItems(int idCase, string taskName)
        {
            // Finds work items by task name within a case through an inner join to TASK, so work
            // items without a task are never returned. A null taskName throws
            // NullReferenceException at taskName.Length before any query runs, and that exception
            // is not wrapped.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    string queryText = "SELECT WORKITEM.*" +
                                       " FROM VWBA_WFE_WORKITEM WORKITEM INNER JOIN TASK ON WORKITEM.idTask = TASK.idTask" +
                                       " WHERE idCase = @idCase" +
                                       " AND tskName = @taskName ";

                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    dataProvider.AddParameter("@taskName", EDataType.VarChar, taskName.Length, taskName);

                    DataTable workItemsInTask = dataProvider.RunQuery(queryText, "WORKITEM").Tables["WORKITEM"];
                    return workItemsInTask;
                }
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
        }

        /// <summary>
        /// Gets the work items with transition counted (open or closed).
        /// </summary>
        /// <param name="iProcId">Id of the process</param>
        /// <param name="iTaskId">Id of the work item</param>
        /// <returns>A dataTable with the work items (closed or open) with TransitionCounted = 1 of the specified work item in the process instance.</returns>
        public DataTable GetWorkItemsWithTransitionCounted(int iProcId, int iTaskId, bool onlyOpenWorkitems)
        {
            // onlyOpenWorkitems chooses the source: the open view, or the WORKITEM table, which
            // also holds closed rows. Either way only rows with TransitionCounted = 1 for the
            // given case and task are returned.
            string tableName = onlyOpenWorkitems ? "VWBA_WFE_WORKITEM WORKITEM" : "WORKITEM";
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                try
                {
                    StringBuilder sb = new StringBuilder("SELECT * ");
                    sb.AppendFormat(" FROM {0} ", tableName);
                    // The hint follows the table or alias in either source.
                    sb.Append(dataProvider.DatabaseProperties.SelectWithNoLock + " ");
                    sb.Append(" WHERE idCase = @idCase ");
                    sb.Append(" AND idTask = @idTask ");
                    sb.Append(" AND TransitionCounted = @transitionCounted");

                    dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);
                    dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                    const int transitionCounted = 1;
                    dataProvider.AddParameter("@transitionCounted", EDataType.Int, 0, transitionCounted);

                    DataTable workItemsInTask = dataProvider.RunQuery(sb.ToString(), "WORKITEM").Tables["WORKITEM"];
                    return workItemsInTask;
                }
                catch (ProviderException e)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
                }
            }
        }

        /// <summary>
        /// Gets the id of the fist available work item between a current process and task
        /// </summary>
        /// <param name="iProcId">Id of the process</param>
        /// <param name="iTaskId">Id of the work item</param>
        /// <returns>An available work item in the process instance.</returns>
        public long getWorkItemId(int iProcId, int iTaskId)
        {
            // Returns the lowest idWorkItem of the task in the case, read from the open view. MIN
            // over no rows yields NULL, which stays 0 here, so 0 means no open work item.
            long idWorkitem = 0;
            IDataProvider dataProvider = null;

            try
            {
                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT MIN(idWorkItem) idWorkItem ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM ");
                sbWI.AppendFormat(" WHERE idCase = @idCase ");
                sbWI.AppendFormat(" AND idTask = @idTask ");

                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                // Retrieve the result
                object result = dataProvider.RunQueryScalar(sbWI.ToString());

                // Both null and DBNull are treated as no row.
                if (result != null && result != DBNull.Value)
                {
                    idWorkitem = Convert.ToInt64(result);
                }

                return idWorkitem;
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with the work items which corresponds to the specified Work Item Id. This 
        /// DataTable will have one entry per WI. Also searchs in the work item history table.
        /// </summary>
        /// <param name="idWorkitem">The Work Item Id</param>
        /// <returns>A DataTable with the work item instances corresponding to the Work Item Id</returns>
        public DataTable getWorkItemById(long idWorkitem)
        {
            // Looks in the open view first and falls back to getClosedWorkItemById when no row
            // comes back. The caller therefore gets either an open or a closed row with the case
            // number. An id found in neither returns the empty closed-view table.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.*, WFCASE.radNumber ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM ");
                sbWI.Append(" JOIN WFCASE ON WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" WHERE idWorkItem = @idWorkItem ");
                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);

                //Run query
                DataTable myDataTable = dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];

                // The fallback opens a second provider while this one is still open, since this
                // provider is disposed only in finally.
                return (myDataTable.Rows.Count > 0) ? myDataTable : getClosedWorkItemById(idWorkitem);
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with the closed work items which corresponds to the specified Work Item Id. This 
        /// DataTable will have one entry per WI. Also searchs in the work item history table.
        /// </summary>
        /// <param name="idWorkitem">The Work Item Id</param>
        /// <returns>A DataTable with the closed work item instances corresponding to the Work Item Id</returns>
        public DataTable getClosedWorkItemById(long idWorkitem)
        {

            // Reads the closed-item view joined to WFCASE. Its result table is named WORKITEM like
            // in getWorkItemById, so callers can read either result the same way.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEMCL.*, WFCASE.radNumber ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEMCL WORKITEMCL ");
                sbWI.Append(" JOIN WFCASE ON WORKITEMCL.idCase = WFCASE.idCase ");
                sbWI.Append(" WHERE idWorkItem = @idWorkItem ");
                dataProvider.AddParameter("@idWorkItem", EDataType.Int, 8, idWorkitem);

                //Run query
                DataTable myDataTable = dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];

                return myDataTable;
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with the work items executed for the specified case. This 
        /// DataTable will have one entry per WI.
        /// </summary>
        /// <param name="iProcId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items instances from the database.</returns>
        public DataTable getCurrentWorkItems(int iProcId, bool useNoLock = true)
        {

            // Returns the current work items of a case as three UNION ALL branches. The first
            // holds open rows, reported with wiClosed 0. The second holds rows closed in WORKITEM
            // whose asynchronous task with feedback is still processing, and the third holds such
            // rows already in WORKITEMCL, both reported as 1.
            return WFEDataExtensions.ExecuteQueryAndProcessException(dataProvider =>
            {
                // Prepare query
                var withNoLock = useNoLock ? dataProvider.DatabaseProperties.SelectWithNoLock : string.Empty;
                // string.Format fills {0} with the literal 0 or 1. wiClosed in the result is thus
                // a constant per branch, not the stored column value.
                string queryText = " SELECT WORKITEM.idWorkItem, WORKITEM.idCase, WORKITEM.idTask, WORKITEM.idWorkItemState, WORKITEM.wiEntrydate, WORKITEM.wiDuration, " +
                                   " WORKITEM.wiEstimatedSolutionDate, WORKITEM.idParentWorkItem, WORKITEM.wiSubProcMICurrCount, WORKITEM.wiSubprocMiCountToWaitFor, " +
                                   " WORKITEM.idDeferredByWorkItem, WORKITEM.wiExtDuration, WORKITEM.wiExtEstimatedSolutionDate, {0} as wiClosed, WORKITEM.wiSolutionDate, " +
                                   " WORKITEM.idWorkItemScope, WORKITEM.wiMultiInstanceEnded, WORKITEM.wiParentMIId, WORKITEM.guidWorkitem, WORKITEM.guidActivity, WORKITEM.guidAdhocTask, WORKITEM.isShared";
                StringBuilder sbWI = new StringBuilder();
                // Example: the first branch reads "0 as wiClosed", and the other two branches read
                // "1 as wiClosed".
                sbWI.Append(string.Format(queryText, 0));
                sbWI.AppendFormat(" FROM WORKITEM {0}", withNoLock);
                sbWI.AppendFormat(" WHERE idCase = @idCase ");
                sbWI.Append(" AND wiClosed = 0 ");

                sbWI.Append(" UNION ALL ");

                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEM {0} ", withNoLock);
                // The ASYNCHWORKITEM and TASK inner joins restrict this branch to work items that
                // have an async record and a task row.
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" WHERE WORKITEM.idCase = @idCase ");
                sbWI.Append(" AND WORKITEM.wiClosed = 1 ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                sbWI.Append(" UNION ALL ");
                sbWI.Append(string.Format(queryText, 1));
                // WORKITEMCL needs no wiClosed test. The awProcessing and task flags decide which
                // of its rows are kept.
                sbWI.AppendFormat(" FROM WORKITEMCL WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" WHERE WORKITEM.idCase = @idCase ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                // One @idCase parameter serves all three branches.
                dataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "PROPERTY").Tables["PROPERTY"];

            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with the work items executed for the specified case. This 
        /// DataTable will have one entry per WI.
        /// </summary>
        /// <param name="iProcId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items instances from the database.</returns>
        public DataTable getCurrentWorkItemsWithPlans(int iProcId)
        {

            // Same three-branch union as getCurrentWorkItems, extended with workflow, plan, ad hoc
            // process, class and parent-case columns. WORKFLOW and WFCLASS are left joined, so
            // cases without a workflow or class still return rows, with nulls in those columns.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string withNoLock = dataProvider.DatabaseProperties.SelectWithNoLock;

                //Building the query
                string queryText = " SELECT WFCASE.IdWorkflow, WORKITEM.idWorkItem, WORKITEM.idCase, WORKITEM.idTask, WORKITEM.idWorkItemState, WORKITEM.wiEntrydate, WORKITEM.wiDuration, " +
                                    " WORKITEM.wiEstimatedSolutionDate, WORKITEM.idParentWorkItem, WORKITEM.wiSubProcMICurrCount, WORKITEM.wiSubprocMiCountToWaitFor, " +
                                    " WORKITEM.idDeferredByWorkItem, WORKITEM.wiExtDuration, WORKITEM.wiExtEstimatedSolutionDate, {0} as wiClosed, WORKITEM.wiSolutionDate, " +
                                    " WORKITEM.idWorkItemScope, WORKITEM.wiMultiInstanceEnded, WORKITEM.wiParentMIId, WORKITEM.guidWorkitem, WORKITEM.guidActivity, WORKITEM.guidAdhocTask, " +
                                    " WFCASE.idWorkflow, WFCASE.GuidPlan, WFCASE.GuidAdhocProcess, WFCLASS.IDWFCLASS , WFCASE.idParentCase, WORKITEM.isShared";
                StringBuilder sbWI = new StringBuilder();
                // All three branches use the same select list, so their column counts and order
                // match as UNION ALL requires.
                sbWI.Append(string.Format(queryText, 0));
                sbWI.AppendFormat(" FROM WORKITEM {0}", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" left join WORKFLOW {0} on WFCASE.idWorkflow = WORKFLOW.idWorkflow ", withNoLock);
                sbWI.AppendFormat(" left join WFCLASS {0} on WFCLASS.idWFClass = WORKFLOW.idWFClass ", withNoLock);
                sbWI.AppendFormat(" WHERE WORKITEM.idCase = @idCase ");
                sbWI.Append(" AND wiClosed = 0 ");

                sbWI.Append(" UNION ALL ");
                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" left join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" left join WORKFLOW {0} on WFCASE.idWorkflow = WORKFLOW.idWorkflow ", withNoLock);
                sbWI.AppendFormat(" left join WFCLASS {0} on WFCLASS.idWFClass = WORKFLOW.idWFClass ", withNoLock);
                sbWI.AppendFormat(" WHERE WORKITEM.idCase = @idCase ");
                sbWI.Append(" AND WORKITEM.wiClosed = 1 ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                sbWI.Append(" UNION ALL ");
                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEMCL WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" left join WORKFLOW {0} on WFCASE.idWorkflow = WORKFLOW.idWorkflow ", withNoLock);
                sbWI.AppendFormat(" left join WFCLASS {0} on WFCLASS.idWFClass = WORKFLOW.idWFClass ", withNoLock);
                sbWI.AppendFormat(" WHERE WORKITEM.idCase = @idCase ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                dataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "PROPERTY").Tables["PROPERTY"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves the total count of work items that will be retreived by the method getCurrentWorkItems. 
        /// </summary>
        /// <param name="iProcId">The id of the process we want to get the work items from.</param>      
        /// <param name="onlyUserWorkItems">Get only the user work items.</param>
        /// <param name="eventsAsTasks">Include events as tasks into the query.</param>
        /// <param name="isMobileDevice">Include only mobil activities.</param>
        /// <param name="userId">The user Id used to filter only the user work items.</param>
        /// <returns>The total count of work items available for the specified case.</returns>
        public int getCountCurrentWorkItems(int iProcId, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, bool isAutoTesting, int userId)
        {
            // Counts the work items of one case whose task type is in the allowed set. The count
            // can be limited to one user's assignments or to mobile-accessible tasks, and extended
            // with events or waits. Asynchronous tasks are always excluded.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                // Prepare query
                StringBuilder sbWI = new StringBuilder(" SELECT COUNT(WORKITEM.idWorkItem) FROM VWBA_WFE_WORKITEM WORKITEM ");
                sbWI.Append("  INNER JOIN TASK ON WORKITEM.idTask = TASk.idTask");

                // The join here and the idUser filter below are added under the same flag. One
                // without the other would leave an unknown alias or an unjoined filter.
                if (onlyUserWorkItems)
                    sbWI.Append(" INNER JOIN VWBA_WFE_CURRENTASSIGNEE ON WORKITEM.idWorkitem = VWBA_WFE_CURRENTASSIGNEE.idWorkitem ");

                sbWI.AppendFormat(" WHERE idCase = @idCase ");

                if (onlyUserWorkItems)
                    sbWI.Append(" AND VWBA_WFE_CURRENTASSIGNEE.idUser = @idUser ");

                if (isMobileDevice)
                {
                    // User-interaction and conditional tasks count on mobile only when
                    // tskMobileAccess is 1. Other types count when the flag is 0 or 1, and a null
                    // flag matches neither side.
                    sbWI.Append(" AND (TASK.tskMobileAccess = 1 OR (TASK.tskMobileAccess = 0 AND (TASK.idTaskType NOT IN (@UserInteraction, @ConditionalTask)))) ");
                }

                // The IN list stays open so @Event and @Wait can be appended before the closing
                // parenthesis added below. Example with both flags on: IN (@UserInteraction,
                // @Singleton, @ManualTask, @ComplexGateway, @ConditionalTask, @Event, @Wait).
                sbWI.Append(" AND TASK.idTaskType IN (@UserInteraction, @Singleton, @ManualTask, @ComplexGateway, @ConditionalTask");

                if (eventsAsTasks)
                    sbWI.Append(", @Event");

                if (isAutoTesting)
                    sbWI.Append(", @Wait");

                sbWI.Append(") ");

                // Don't include asynchronous task with feedback on. This is done because these tasks are not
                // managed as work items, instead use the AsyncWorkItem Object
                sbWI.Append(" AND (TASK.tskIsAsynchTask = 0 OR TASK.tskIsAsynchTask IS NULL)");

                // Each task-type placeholder gets the integer value of its ETaskType member, so
                // the SQL text holds no type numbers.
                dataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
                dataProvider.AddParameter("@UserInteraction", EDataType.Int, 4, (int)ETaskType.UserInteraction);
                dataProvider.AddParameter("@Singleton", EDataType.Int, 4, (int)ETaskType.Singleton);
                dataProvider.AddParameter("@ManualTask", EDataType.Int, 4, (int)ETaskType.ManualTask);
                dataProvider.AddParameter("@ComplexGateway", EDataType.Int, 4, (int)ETaskType.ComplexGateway);
                dataProvider.AddParameter("@ConditionalTask", EDataType.Int, 4, (int)ETaskType.ConditionalTask);

                // Added under the same flags that put the placeholders into the text, keeping text
                // and parameters in step.
                if (eventsAsTasks)
                    dataProvider.AddParameter("@Event", EDataType.Int, 4, (int)ETaskType.Event);

                if (isAutoTesting)
                    dataProvider.AddParameter("@Wait", EDataType.Int, 4, (int)ETaskType.Wait);

                if (onlyUserWorkItems)
                    dataProvider.AddParameter("@idUser", EDataType.Int, 4, userId);
                // Retrieve the result
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbWI.ToString()));
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with the work items executed for the specified case number. This 
        /// DataTable will have one entry per WI.
        /// </summary>
        /// <param name="procRadNumber">The number of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items instances from the database.</returns>
        public DataTable getCurrentWorkItemsWithRadNumber(string procRadNumber)
        {
            // Same three-branch union as getCurrentWorkItems, but the case is chosen by
            // WFCASE.radnumber, so every branch joins WFCASE.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string withNoLock = dataProvider.DatabaseProperties.SelectWithNoLock;
                //Building the query

                string queryText = " SELECT WORKITEM.idWorkItem, WORKITEM.idCase, WORKITEM.idTask, WORKITEM.idWorkItemState, WORKITEM.wiEntrydate, WORKITEM.wiDuration, " +
                                      " WORKITEM.wiEstimatedSolutionDate, WORKITEM.idParentWorkItem, WORKITEM.wiSubProcMICurrCount, WORKITEM.wiSubprocMiCountToWaitFor, " +
                                      " WORKITEM.idDeferredByWorkItem, WORKITEM.wiExtDuration, WORKITEM.wiExtEstimatedSolutionDate, {0} as wiClosed, WORKITEM.wiSolutionDate, " +
                                      " WORKITEM.idWorkItemScope, WORKITEM.wiMultiInstanceEnded, WORKITEM.wiParentMIId, WORKITEM.guidWorkitem, WORKITEM.guidActivity, WORKITEM.guidAdhocTask, WORKITEM.isShared";

                StringBuilder sbWI = new StringBuilder();
                sbWI.Append(string.Format(queryText, 0));
                sbWI.AppendFormat(" FROM WORKITEM {0}", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND WORKITEM.wiClosed = 0 ");

                sbWI.Append(" UNION ALL ");

                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND WORKITEM.wiClosed = 1 ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                sbWI.Append(" UNION ALL ");
                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEMCL WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" inner join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");


                // The case number is sent as a VarChar of size 40.
                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 40, procRadNumber);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "PROPERTY").Tables["PROPERTY"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }
        /// <summary>
        /// Retrieves a datatable with the work items executed for the specified case number. This 
        /// DataTable will have one entry per WI.
        /// </summary>
        /// <param name="procRadNumber">The number of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items instances from the database.</returns>
        public DataTable getCurrentWorkItemsWithRadNumberAndPlans(string procRadNumber)
        {
            // Union keyed by case number, with plan and class columns. Only the first branch also
            // requires WFCASE.caseClosed = 0, so for a closed case the async-processing branches
            // can still return rows. WORKFLOW and WFCLASS are joined without the hint.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string withNoLock = dataProvider.DatabaseProperties.SelectWithNoLock;
                //Building the query

                string queryText = " SELECT WFCASE.radnumber, WFCASE.IdWorkflow, WORKITEM.idWorkItem, WORKITEM.idCase, WORKITEM.idTask, WORKITEM.idWorkItemState, WORKITEM.wiEntrydate, WORKITEM.wiDuration, " +
                                    " WORKITEM.wiEstimatedSolutionDate, WORKITEM.idParentWorkItem, WORKITEM.wiSubProcMICurrCount, WORKITEM.wiSubprocMiCountToWaitFor, " +
                                    " WORKITEM.idDeferredByWorkItem, WORKITEM.wiExtDuration, WORKITEM.wiExtEstimatedSolutionDate, {0} as wiClosed, WORKITEM.wiSolutionDate, " +
                                    " WORKITEM.idWorkItemScope, WORKITEM.wiMultiInstanceEnded, WORKITEM.wiParentMIId, WORKITEM.guidWorkitem, WORKITEM.guidActivity, WORKITEM.guidAdhocTask, " +
                                    " WORKITEM.isShared, WFCASE.GuidPlan, WFCASE.idWorkflow, WFCASE.GuidAdhocProcess,  WFCLASS.IDWFCLASS , WFCASE.idParentCase, WORKITEM.isShared";

                StringBuilder sbWI = new StringBuilder();
                sbWI.Append(string.Format(queryText, 0));
                sbWI.AppendFormat(" FROM WORKITEM {0}", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.Append(" left join WORKFLOW on WORKFLOW.idWorkflow = WFCASE.IdWorkflow ");
                sbWI.Append(" left join WFCLASS on WORKFLOW.IDWFCLASS = WFCLASS.IDWFCLASS ");
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND WORKITEM.wiClosed = 0 AND WFCASE.caseClosed = 0 ");

                sbWI.Append(" UNION ALL ");

                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" left join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.Append(" left join WORKFLOW on WORKFLOW.idWorkflow = WFCASE.IdWorkflow ");
                sbWI.Append(" left join WFCLASS on WORKFLOW.IDWFCLASS = WFCLASS.IDWFCLASS ");
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND WORKITEM.wiClosed = 1 ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");

                sbWI.Append(" UNION ALL ");
                sbWI.Append(string.Format(queryText, 1));
                sbWI.AppendFormat(" FROM WORKITEMCL WORKITEM {0} ", withNoLock);
                sbWI.AppendFormat(" inner join ASYNCHWORKITEM {0} ON WORKITEM.idWorkitem = ASYNCHWORKITEM.idWorkitem ", withNoLock);
                sbWI.AppendFormat(" inner join WFCASE {0} on WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sbWI.AppendFormat(" left join TASK {0} on WORKITEM.idTask = TASK.idtask ", withNoLock);
                sbWI.Append(" left join WORKFLOW on WORKFLOW.idWorkflow = WFCASE.IdWorkflow ");
                sbWI.Append(" left join WFCLASS on WORKFLOW.IDWFCLASS = WFCLASS.IDWFCLASS ");
                sbWI.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");
                sbWI.Append(" AND ASYNCHWORKITEM.awProcessing = 1 ");
                sbWI.Append(" AND TASK.tskIsAsynchTask = 1 AND TASK.tskShowFeedBack = 1 ");
                // In a UNION the ORDER BY applies to the combined result and refers to the output
                // column radnumber.
                sbWI.Append(" ORDER BY radnumber");

                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 40, procRadNumber);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "PROPERTY").Tables["PROPERTY"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves the total count of work items that will be retreived by the method getCurrentWorkItemsWithRadNumber. 
        /// </summary>
        /// <param name="procRadNumber">The number of the process we want to get the work items from.</param>
        /// <param name="onlyUserWorkItems">Get only the user work items.</param>
        /// <param name="eventsAsTasks">Include events as tasks into the query.</param>
        /// <param name="isMobileDevice">Include only mobil activities.</param>
        /// <param name="userId">The user Id used to filter only the user work items.</param>
        /// <returns>The total count of work items available for the specified case.</returns>
        public int getCountCurrentWorkItemsWithRadNumber(string procRadNumber, bool onlyUserWorkItems, bool eventsAsTasks, bool isMobileDevice, bool isAutoTesting, int userId)
        {
            // Counts work items for a case number with the same task-type, mobile, event and wait
            // filters as getCountCurrentWorkItems. The no-lock hint follows the view and each
            // join. The per-user join and filter apply only when onlyUserWorkItems is set and
            // ShareActivity is disabled.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                string withNoLock = dataProvider.DatabaseProperties.SelectWithNoLock;

                // Prepare query
                StringBuilder sb = new StringBuilder(" SELECT COUNT(WORKITEM.idWorkItem) FROM VWBA_WFE_WORKITEM WORKITEM ");
                // The hint is appended after the view only when the provider defines one. The
                // joins below format it in directly, which adds nothing when it is empty.
                if (!string.IsNullOrEmpty(withNoLock))
                    sb.Append(withNoLock + " ");

                sb.AppendFormat(" INNER JOIN WFCASE {0} ON WORKITEM.idCase = WFCASE.idCase ", withNoLock);
                sb.AppendFormat(" INNER JOIN TASK {0} ON WORKITEM.idTask = TASk.idTask", withNoLock);

                // With ShareActivity enabled no assignee join is made, so the count covers all
                // matching work items of the case, whoever they are assigned to.
                if (onlyUserWorkItems && !ShareActivity.IsEnabled)
                    sb.AppendFormat(" INNER JOIN VWBA_WFE_CURRENTASSIGNEE {0} ON WORKITEM.idWorkitem = VWBA_WFE_CURRENTASSIGNEE.idWorkitem ", withNoLock);

                sb.AppendFormat(" WHERE WFCASE.radnumber = @radNumber ");

                if (onlyUserWorkItems && !ShareActivity.IsEnabled)
                    sb.Append(" AND VWBA_WFE_CURRENTASSIGNEE.idUser = @idUser ");

                if (isMobileDevice)
                {
                    sb.Append(" AND (TASK.tskMobileAccess = 1 OR (TASK.tskMobileAccess = 0 AND (TASK.idTaskType NOT IN (@UserInteraction, @ConditionalTask)))) ");
                }

                sb.Append(" AND TASK.idTaskType IN (@UserInteraction, @Singleton, @ManualTask, @ComplexGateway, @ConditionalTask");

                if (eventsAsTasks)
                    sb.Append(", @Event");

                if (isAutoTesting)
                    sb.Append(", @Wait");

                sb.Append(") ");

                // Don't include asynchronous task with feedback on. This is done because these tasks are not
                // managed as work items, instead use the AsyncWorkItem Object
                sb.Append(" AND (TASK.tskIsAsynchTask = 0 OR TASK.tskIsAsynchTask IS NULL)");

                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 40, procRadNumber);
                dataProvider.AddParameter("@UserInteraction", EDataType.Int, 4, (int)ETaskType.UserInteraction);
                dataProvider.AddParameter("@Singleton", EDataType.Int, 4, (int)ETaskType.Singleton);
                dataProvider.AddParameter("@ManualTask", EDataType.Int, 4, (int)ETaskType.ManualTask);
                dataProvider.AddParameter("@ComplexGateway", EDataType.Int, 4, (int)ETaskType.ComplexGateway);
                dataProvider.AddParameter("@ConditionalTask", EDataType.Int, 4, (int)ETaskType.ConditionalTask);

                if (eventsAsTasks)
                    dataProvider.AddParameter("@Event", EDataType.Int, 4, (int)ETaskType.Event);

                if (isAutoTesting)
                    dataProvider.AddParameter("@Wait", EDataType.Int, 4, (int)ETaskType.Wait);

                if (onlyUserWorkItems)
                    dataProvider.AddParameter("@idUser", EDataType.Int, 4, userId);
                // Retrieve the result
                return Convert.ToInt32(dataProvider.RunQueryScalar(sb.ToString()));
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }


        /// <summary>
        /// Retrieves a datatable with all the work items, esto include ones belong to Events in the system..
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getAllWorkItems(int iUserId)
        {

            // Lists open work items currently assigned to one user across all cases, with their
            // workflow id. It uses comma joins, and rows are sorted by workflow and then by case.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, WORKFLOW, TASK ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                // The user id is appended to the subquery text as an integer.
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = ").Append(iUserId).Append(")");
                sbWI.Append(" ORDER BY WORKFLOW.idWorkflow, WFCASE.idCase");

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the work items
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getAllWorkItems(CCredential Credential)
        {
            // Credential-based version. The allowed work items come from the subquery returned by
            // WorkItemsAvailableToUserByWfClassQuery for the user with 0 as second argument,
            // embedded inside IN ( ... ) and run as it is.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, WORKFLOW, TASK ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByWfClassQuery(Credential.iUserId, 0) + " )");
                sbWI.Append(" ORDER BY WORKFLOW.idWorkflow, WFCASE.idCase");

                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for an application.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iAppId">The id of the application</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getAppWorkItems(int iUserId, int iAppId)
        {

            // Narrows the per-user list to one application by chaining WORKFLOW, WFCLASS, CATEGORY
            // and APPLICATION. The application id is written into the SQL as an integer.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW, WFCLASS, CATEGORY, APPLICATION ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
                sbWI.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
                sbWI.Append(" AND APPLICATION.idApplication = ").Append(iAppId);
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = ").Append(iUserId).Append(")");
                sbWI.Append(" ORDER BY WORKFLOW.idWorkflow, WFCASE.idCase");

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for an application.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iAppId">The id of the application</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getAppWorkItems(CCredential Credential, int iAppId)
        {

            // Same application filter, with the application id sent as @idApp and availability
            // taken from the delegation subquery.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                //Building the query
                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW, WFCLASS, CATEGORY, APPLICATION ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
                sbWI.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
                sbWI.Append(" AND APPLICATION.idApplication = @idApp ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByWfClassQuery(Credential.iUserId, 0) + " )");
                sbWI.Append(" ORDER BY WORKFLOW.idWorkflow, WFCASE.idCase");
                _oDataProvider.AddParameter("@idApp", EDataType.Int, 0, iAppId);

                // Run query
                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for a WF.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iProcDefId">The id of the WF</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getWFWorkItems(int iUserId, int iProcDefId)
        {

            // Lists per-user open work items of one workflow definition, ordered by case. Both ids
            // are appended into the SQL as integers.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWorkflow = ").Append(iProcDefId);
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = ").Append(iUserId).Append(")");
                sbWI.Append(" ORDER BY WFCASE.idCase");

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for a WF.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iProcDefId">The id of the WF</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getWFWorkItems(CCredential Credential, int iProcDefId)
        {

            // Uses WorkItemsAvailableToUserByIdWorkflow with the workflow id. It also filters
            // WORKFLOW.idWorkflow through @idWorkflow.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.*, WORKFLOW.idWorkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWorkflow = @idWorkflow ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByIdWorkflow(Credential.UserId, iProcDefId) + ") ");
                sbWI.Append(" ORDER BY WFCASE.idCase");
                _oDataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iProcDefId);

                // Run query
                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for a specific process.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iProcId">The id of the process</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getProcWorkItems(int iUserId, int iProcId)
        {

            // Lists open work items of one case assigned to one user, through a plain join on the
            // assignee view. Both ids are formatted into the SQL.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, TASK, VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ");
                sbWI.Append(" WHERE WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem ");
                sbWI.AppendFormat(" AND CURRENTASSIGNEE.idUser = {0} ", iUserId);
                sbWI.AppendFormat(" AND WORKITEM.idCase = {0}", iProcId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for a specific process.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iProcId">The id of the process</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getProcWorkItems(CCredential Credential, CProcess process)
        {

            // The availability subquery acts as a derived table aliased CURRENTASSIGNEE and is
            // inner joined on idWorkItem. It is scoped to the workflow class of the process
            // definition, and the case comes from process.Id.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.* ");
                sbWI.Append(" FROM 	VWBA_WFE_WORKITEM WORKITEM INNER JOIN ");
                sbWI.Append(" TASK ON WORKITEM.idTask = TASK.idTask INNER JOIN ");
                sbWI.AppendFormat("({0}) ", _userDelegationManager.WorkItemsAvailableToUserByWfClassQuery(Credential.UserId, process.ProcessDefinition.WorkflowClassId));
                sbWI.Append(" CURRENTASSIGNEE ");
                sbWI.Append(" ON WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem ");
                sbWI.Append(" WHERE WORKITEM.idCase = @idCase");
                _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, process.Id);

                // Run query
                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with all the work items for a specific process using its case number.
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <param name="iProcId">The id of the process</param>
        /// <returns>A DataTable with the work items available.</returns>
        public DataTable getProcWorkItemsByRadNumber(CCredential Credential, string radNUmber)
        {

            // Same join shape as getProcWorkItems(CCredential, CProcess), but the case is given by
            // its number. The delegation subquery is scoped by case number, and WFCASE is joined
            // to filter @radNumber.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.* ");
                sbWI.Append(" FROM 	VWBA_WFE_WORKITEM WORKITEM INNER JOIN ");
                sbWI.Append(" TASK ON WORKITEM.idTask = TASK.idTask INNER JOIN ");
                sbWI.AppendFormat("({0})", _userDelegationManager.WorkItemsAvailableToUserByCaseRadNumberQuery(Credential.UserId, radNUmber));
                sbWI.Append("  CURRENTASSIGNEE ");
                sbWI.Append(" ON WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem ");
                sbWI.Append(" join WFCASE on WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" WHERE WFCASE.radNumber = @radNumber");
                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 40, radNUmber);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the active mutli instance activity
        /// </summary>
        /// <param name="idParentMultiInstanceWorkItem">id workitem parent</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getActivityMultiInstanceWorkItemsByParent(long idParentMultiInstanceWorkItem)
        {
            // Lists open children of a multi-instance activity, matched on wiParentMIId. That
            // column is the parentMultiInstanceWorkitemId value given to createWorkItem.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                StringBuilder sbWI = new StringBuilder("SELECT WORKITEM.* ");
                sbWI.Append(" FROM 	VWBA_WFE_WORKITEM WORKITEM ");
                sbWI.Append(" WHERE WORKITEM.wiParentMIId = @wiParentMIId");
                _oDataProvider.AddParameter("@wiParentMIId", EDataType.Int, 8, idParentMultiInstanceWorkItem);

                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(int iUserId)
        {

            // Lists event work items (task type 12) assigned to one user across all cases, with
            // task, workflow, class, category and application columns.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.*, ");
                sbWI.Append(" WORKFLOW.idWorkflow, ");
                sbWI.Append(" WFCLASS.idWfClass, WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sbWI.Append(" CATEGORY.idCategory, CATEGORY.catName, CATEGORY.catDisplayName, ");
                sbWI.Append(" APPLICATION.idApplication, APPLICATION.appName, APPLICATION.appDisplayName ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW, WFCLASS, CATEGORY, APPLICATION ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
                sbWI.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = @idUser )");
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user
        /// </summary>
        /// <param name="iUserId">The id of the process we want to get the work items from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(CCredential Credential)
        {

            // Same event listing, but availability comes from the delegation subquery for class 0
            // instead of the direct assignee view.
            return WFEDataExtensions.ExecuteQueryAndProcessException(_oDataProvider =>
            {
                //Building the query
                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.*, ");
                sbWI.Append(" WORKFLOW.idWorkflow, ");
                sbWI.Append(" WFCLASS.idWfClass, WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sbWI.Append(" CATEGORY.idCategory, CATEGORY.catName, CATEGORY.catDisplayName, ");
                sbWI.Append(" APPLICATION.idApplication, APPLICATION.appName, APPLICATION.appDisplayName ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW, WFCLASS, CATEGORY, APPLICATION ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
                sbWI.Append(" AND CATEGORY.idApplication = APPLICATION.idApplication ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByWfClassQuery(Credential.UserId, 0) + ")");

                return _oDataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }


        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case
        /// </summary>
        /// <param name="Credential">User's credential</param>
        /// <param name="radNumber">The id of the process we want to get the events from.</param>
        /// <param name="isAutoTesting">Whether to include wait events in query.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItemsbyRadNumber(CCredential Credential, string radNumber, bool isAutoTesting = false)
        {
            // Lists event work items of one case, chosen by case number. The isAutoTesting choice
            // opens two parentheses, and the last append closes both. With isAutoTesting true the
            // text reads AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12 AND
            // WORKITEM.idWorkItem IN (...) )), so type 11 items pass without the availability
            // check.
            return WFEDataExtensions.ExecuteQueryAndProcessException(dataProvider =>
            {
                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WFCASE.radNumber = @radNumber");
                // The two openings differ only in what precedes the type 12 test. Both leave
                // exactly two parentheses open.
                sbWI.Append(isAutoTesting ? " AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12" : " AND ((TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByCaseRadNumberQuery(Credential.UserId, radNumber) + ") ))");

                // The delegation subquery text is built from radNumber itself. @radNumber serves
                // only the WFCASE filter.
                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 20, radNumber);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }, BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING);
        }

        /// <summary>
        /// Retrieves the count of the events available for the specified user and case
        /// </summary>
        /// <param name="Credential">User's credential</param>
        /// <param name="radNumber">The id of the process we want to get the events from.</param>
        /// <param name="isAutoTesting">Whether to include wait events on the count</param>
        /// <returns>The number of the work items available for this user.</returns>
        public int getEventWorkItemsCountbyRadNumber(CCredential Credential, string radNumber, bool isAutoTesting = false)
        {
            // Count version of getEventWorkItemsbyRadNumber, with the same auto-testing
            // parenthesis pattern. The scalar COUNT is converted to int.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT COUNT(WORKITEM.idWorkItem) ");
                sbWI.Append(" FROM VWBA_WFE_WFCASE WFCASE INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase ");
                sbWI.Append(" INNER JOIN TASK ON  WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" WHERE WFCASE.radNumber = @radNumber ");
                sbWI.Append(isAutoTesting ? " AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12" : " AND ((TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByCaseRadNumberQuery(Credential.UserId, radNumber) + ")");

                // Closes the two parentheses opened by the isAutoTesting choice.
                sbWI.Append("))");

                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 20, radNumber);

                // Run query
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbWI.ToString()));
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="iProcId">The id of the process we want to get the events from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(int iUserId, int iProcId)
        {

            // Lists event work items of one case, by case id, limited to items directly assigned
            // to the user.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WFCASE.idCase = @idCase ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = @idUser )");
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves the count of the available events for the specified user and case
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the events from.</param>
        /// <param name="iProcId">The id of the process we want to get the events from.</param>
        /// <returns>The number of the work items available for this user.</returns>
        public int getEventWorkItemsCount(CCredential Credential, int iProcId)
        {
            // Counts event work items of one case available to the user. The case id is appended
            // as an integer.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT COUNT(WORKITEM.idWorkItem) ");
                sbWI.Append(" FROM VWBA_WFE_WFCASE WFCASE INNER JOIN VWBA_WFE_WORKITEM WORKITEM ON WFCASE.idCase = WORKITEM.idCase ");
                sbWI.Append(" INNER JOIN TASK ON  WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" WHERE WFCASE.idCase = ").Append(iProcId);
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                // The delegation text is appended right after IN with no parentheses added here,
                // so it must bring its own.
                sbWI.Append(_userDelegationManager.WorkItemsAvailableToUserByCaseIdQuery(Credential.UserId, iProcId));

                // Run query
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbWI.ToString()));
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="iProcId">The id of the process we want to get the events from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(CCredential Credential, int iProcId, bool isAutoTesting = false)
        {


            // Lists event work items of one case by id, using the case-id availability subquery
            // and the same isAutoTesting parentheses as the case-number variant.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WFCASE.idCase = @idCase ");
                sbWI.Append(isAutoTesting ? " AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12" : " AND ((TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(_userDelegationManager.WorkItemsAvailableToUserByCaseIdQuery(Credential.UserId, iProcId));
                // Closes the two parentheses opened by the isAutoTesting choice.
                sbWI.Append("))");

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="guid">The guid of the case we want to get the events from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(CCredential Credential, Guid guid, bool isAutoTesting = false)
        {


            // Same listing keyed by case GUID. The GUID is written into the SQL in quotes, in
            // Guid.ToString's default 36-character hyphenated form.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WFCASE.CASEGUID = '" + guid + "' ");
                sbWI.Append(isAutoTesting ? " AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12" : " AND ((TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByCaseGuidQuery(Credential.UserId, guid) + ")");
                sbWI.Append("))");

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="guid">The guid of the case we want to get the events from.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public int getCountEventWorkItems(CCredential Credential, Guid guidCase, bool isAutoTesting = false)
        {
            // Count counterpart keyed by case GUID, with the same parenthesis pattern. It returns
            // the scalar COUNT converted to int.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT COUNT(WORKITEM.idWorkItem) ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WFCASE.CASEGUID = '" + guidCase + "' ");
                sbWI.Append(isAutoTesting ? " AND (TASK.idTaskType = 11 OR ( TASK.idTaskType = 12" : " AND ((TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("(" + _userDelegationManager.WorkItemsAvailableToUserByCaseGuidQuery(Credential.UserId, guidCase) + ")");
                sbWI.Append("))");

                // Run query
                return Convert.ToInt32(dataProvider.RunQueryScalar(sbWI.ToString()));
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case name
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="sProcName">The name of the event we want to find.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(int iUserId, string sEventName)
        {

            // Lists event work items assigned to the user whose task name equals sEventName. The
            // name is sent as a VarChar of size 26.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.AppendFormat(" AND TASK.tskName = @tskName ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = @idUser )");
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@tskName", EDataType.VarChar, 26, sEventName);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case name
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="sProcName">The name of the event we want to find.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItems(CCredential Credential, string sEventName)
        {


            // Same lookup by name, with availability from WorkItemsAvailableToUserByTaskNameQuery
            // appended directly after IN.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.AppendFormat(" AND TASK.tskName = @tskName ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(_userDelegationManager.WorkItemsAvailableToUserByTaskNameQuery(Credential.UserId, sEventName));
                dataProvider.AddParameter("@tskName", EDataType.VarChar, 26, sEventName);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case name
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="iTaskId">The taskid of the event.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItemsById(int iUserId, int iTaskId)
        {
            // Lists event work items of one task id that are assigned to the user.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.AppendFormat(" AND TASK.idTask = @idTask ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append(" (SELECT idWorkItem FROM VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE WHERE idUser = @idUser )");
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves a datatable with all the available events for the specified user and case name
        /// </summary>
        /// <param name="iUserId">The id of the user we want to get the work items from.</param>
        /// <param name="iTaskId">The taskid of the event.</param>
        /// <returns>A DataTable with the work items available for this user.</returns>
        public DataTable getEventWorkItemsById(CCredential Credential, int iTaskId)
        {


            // Same lookup by task id, with the availability subquery wrapped in parentheses here.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                //Building the query

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEM.idWorkItem, WORKITEM.idCase, ");
                sbWI.Append(" WORKITEM.idWorkItemState, WORKITEM.wiEntryDate, ");
                sbWI.Append(" WORKITEM.wiDuration, WORKITEM.wiEstimatedSolutionDate, ");
                sbWI.Append(" WORKITEM.idParentWorkItem, TASK.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, VWBA_WFE_WFCASE WFCASE, TASK, WORKFLOW ");
                sbWI.Append(" WHERE WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.AppendFormat(" AND TASK.idTask = @idTask ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idWorkItem IN ");
                sbWI.Append("( " + _userDelegationManager.WorkItemsAvailableToUserByIdTaskQuery(Credential.UserId, iTaskId) + ")");
                dataProvider.AddParameter("@idTask", EDataType.Int, 0, iTaskId);

                // Run query
                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Get all the information for the specific workitem.
        /// </summary>
        /// <param name="idWorkitem">Id of a closed Work Item</param>
        /// <returns>DataTable with information about a specific closed workitem</returns>
        public DataTable getClosedWorkItem(long idWorkitem)
        {

            // Reads one closed work item from the closed-item view. The table is named WORKITEMCL,
            // unlike getClosedWorkItemById, which names it WORKITEM and adds the case number.
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                StringBuilder sbWI = new StringBuilder(" SELECT WORKITEMCL.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEMCL WORKITEMCL ");
                sbWI.AppendFormat(" WHERE WORKITEMCL.idWorkItem = @idWorkitem ");

                dataProvider.AddParameter("@idWorkitem", EDataType.Int, 0, idWorkitem);

                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEMCL").Tables["WORKITEMCL"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the events.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>DataTable with all events according to filters available</returns>
        /// <exception cref="DataAccessException"/>
        public DataTable getEvents(CWorkItemFilters filters)
        {
            // Searches event work items by optional filters for class name, case number, case id,
            // user domain and user name, combined with AND. When every filter is empty the
            // condition AND 1 = 0 is used, so the result is empty rather than every event.
            // DISTINCT collapses duplicates from the many comma joins.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                string sqlFilter = string.Empty;
                sqlFilter += UtilCommons.IsEmpty(filters.ProcessName) ? string.Empty : "AND VWBA_WFCLASS.wfClsName = @ProcessName ";
                sqlFilter += UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASE.radNumber = @RadNumber ";
                sqlFilter += UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : "AND WFCASE.idCase = @IdCase ";
                sqlFilter += UtilCommons.IsEmpty(filters.Domain) ? string.Empty : "AND WFUSER.domain = @Domain ";
                sqlFilter += UtilCommons.IsEmpty(filters.UserName) ? string.Empty : "AND WFUSER.userName = @UserName ";

                // Example: with only RadNumber set, the filter reads "AND WFCASE.radNumber =
                // @RadNumber "; with nothing set, it reads "AND 1 = 0".
                if (sqlFilter.Length == 0)
                    sqlFilter = "AND 1 = 0";

                StringBuilder sbWI = new StringBuilder(" SELECT DISTINCT WORKITEM.*, TASK.*, WFCASE.*, VWBA_WFCLASS.* ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM, TASK, VWBA_WFE_WFCASE WFCASE, WORKFLOW, VWBA_WFCLASS, CATEGORY, APPLICATION, VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE, WFUSER ");
                sbWI.Append(" WHERE WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" AND TASK.idTaskType = 12 ");
                sbWI.Append(" AND WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = VWBA_WFCLASS.idWfClass ");
                sbWI.Append(" AND VWBA_WFCLASS.idCategory = CATEGORY.idCategory ");
                sbWI.Append(" AND APPLICATION.idApplication = APPLICATION.idApplication ");
                sbWI.Append(" AND WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem ");
                sbWI.Append(" AND CURRENTASSIGNEE.idUser = WFUSER.idUser ");
                sbWI.AppendFormat(" {0}", sqlFilter);

                // Each parameter is added only when its filter text was added, so text and
                // parameters stay in step.
                if (!UtilCommons.IsEmpty(filters.ProcessName))
                    dataProvider.AddParameter("@ProcessName", EDataType.VarChar, 26, filters.ProcessName);

                if (!UtilCommons.IsEmpty(filters.Domain))
                    dataProvider.AddParameter("@Domain", EDataType.VarChar, 25, filters.Domain);

                if (!UtilCommons.IsEmpty(filters.UserName))
                    dataProvider.AddParameter("@UserName", EDataType.VarChar, 100, filters.UserName);

                if (!UtilCommons.IsEmpty(filters.RadNumber))
                    dataProvider.AddParameter("@RadNumber", EDataType.VarChar, 20, filters.RadNumber);

                // Convert.ToInt32 on a non-numeric IdCase throws FormatException. That is not a
                // ProviderException, so it is not wrapped.
                if (!UtilCommons.IsEmpty(filters.IdCase))
                    dataProvider.AddParameter("@IdCase", EDataType.Int, 0, !string.IsNullOrEmpty(filters.IdCase) ? Convert.ToInt32(filters.IdCase) : 0);

                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the work items.
        /// </summary>
        /// <param name="filters">The filters.</param>
        /// <returns>DataTable with all work Items use the filters</returns>
        public DataTable getWorkItems(CWorkItemFilters filters)
        {
            // Searches work items with optional filters for application, category, class, case
            // number, user, entry and estimated-solution date ranges, and activity GUID. A row
            // qualifies when it has an assignee who is a known user, or when its task type is 7 or
            // 14, so those types appear even without an assignee.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                string sqlFilter = string.Empty;

                sqlFilter += UtilCommons.IsEmpty(filters.ApplicationName) ? string.Empty : "AND VWBA_APPLICATION.appName = @ApplicationName ";
                // With IdCase set, that case is used whatever IsSOA says. Without it, a non-SOA
                // search is limited to cases with no parent case, and an SOA search has no case
                // restriction.
                sqlFilter += filters.IsSOA ? (UtilCommons.IsEmpty(filters.IdCase) ? string.Empty : " AND WFCASE.idCase = @IdCase ") : (UtilCommons.IsEmpty(filters.IdCase) ? " AND WFCASE.idParentCase IS NULL " : " AND WFCASE.idCase = @IdCase ");
                sqlFilter += UtilCommons.IsEmpty(filters.CategoryName) ? string.Empty : "AND VWBA_CATEGORY.catName = @CategoryName ";
                sqlFilter += UtilCommons.IsEmpty(filters.ProcessName) ? string.Empty : "AND WFCLASS.wfClsName = @ProcessName ";
                sqlFilter += UtilCommons.IsEmpty(filters.RadNumber) ? string.Empty : "AND WFCASE.radNumber = @RadNumber ";
                sqlFilter += UtilCommons.IsEmpty(filters.Domain) ? string.Empty : "AND WFUSER.domain = @Domain ";
                sqlFilter += UtilCommons.IsEmpty(filters.UserName) ? string.Empty : "AND WFUSER.userName = @UserName ";
                // DateTime.MinValue means the bound is unset. Each bound that is set adds an
                // inclusive comparison.
                sqlFilter += filters.CreationFrom == DateTime.MinValue ? string.Empty : "AND WORKITEM.wiEntryDate >= @CreationFrom ";
                sqlFilter += filters.CreationTo == DateTime.MinValue ? string.Empty : "AND WORKITEM.wiEntryDate <= @CreationTo ";
                sqlFilter += filters.ExpirationFrom == DateTime.MinValue ? string.Empty : "AND WORKITEM.wiEstimatedSolutionDate >= @ExpirationFrom ";
                sqlFilter += filters.ExpirationTo == DateTime.MinValue ? string.Empty : "AND WORKITEM.wiEstimatedSolutionDate <= @ExpirationTo ";
                sqlFilter += UtilCommons.IsEmpty(filters.IdActivity) ? string.Empty : "AND WORKITEM.guidActivity = @IdActivity ";

                StringBuilder sbWI = new StringBuilder(" SELECT DISTINCT WORKITEM.*, TASK.*, WFCASE.*, WFCLASS.*,  WORKFLOW.wfSupportsScopes,  WORKFLOW.wfCaseAccessType, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.guidworkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEM WORKITEM ");
                sbWI.Append(" LEFT OUTER JOIN TASK ON WORKITEM.idTask = TASK.idTask ");
                sbWI.Append(" INNER JOIN VWBA_WFE_WFCASE WFCASE ON WORKITEM.idCase = WFCASE.idCase ");
                sbWI.Append(" LEFT OUTER JOIN VWBA_WFE_CURRENTASSIGNEE CURRENTASSIGNEE ON CURRENTASSIGNEE.idWorkItem = WORKITEM.idWorkItem ");
                sbWI.Append(" LEFT OUTER JOIN WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" LEFT OUTER JOIN WFCLASS ON WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.Append(" LEFT OUTER JOIN VWBA_CATEGORY ON WFCLASS.idCategory = VWBA_CATEGORY.idCategory ");
                sbWI.Append(" LEFT OUTER JOIN VWBA_APPLICATION ON VWBA_CATEGORY.idApplication = VWBA_APPLICATION.idApplication ");
                sbWI.Append(" LEFT OUTER JOIN WFUSER ON CURRENTASSIGNEE.idUser = WFUSER.idUser ");
                // The LEFT joins keep work items that have no assignee, task or class. The WHERE
                // then readmits only assigned rows or types 7 and 14. A Domain or UserName filter
                // drops unassigned rows again, since WFUSER is null for them.
                sbWI.Append(" WHERE (( WORKITEM.idWorkItem = CURRENTASSIGNEE.idWorkItem  AND CURRENTASSIGNEE.idUser = WFUSER.idUser ) OR TASK.idTaskType in(7,14)) ");
                sbWI.AppendFormat(" {0} ", sqlFilter);

                if (!UtilCommons.IsEmpty(filters.ApplicationName))
                    dataProvider.AddParameter("@ApplicationName", EDataType.VarChar, 26, filters.ApplicationName);

                if (!UtilCommons.IsEmpty(filters.CategoryName))
                    dataProvider.AddParameter("@CategoryName", EDataType.VarChar, 26, filters.CategoryName);

                if (!UtilCommons.IsEmpty(filters.ProcessName))
                    dataProvider.AddParameter("@ProcessName", EDataType.VarChar, 26, filters.ProcessName);

                if (!UtilCommons.IsEmpty(filters.Domain))
                    dataProvider.AddParameter("@Domain", EDataType.VarChar, 25, filters.Domain);

                if (!UtilCommons.IsEmpty(filters.UserName))
                    dataProvider.AddParameter("@UserName", EDataType.VarChar, 100, filters.UserName);

                if (!UtilCommons.IsEmpty(filters.RadNumber))
                    dataProvider.AddParameter("@RadNumber", EDataType.VarChar, 20, filters.RadNumber);

                if (!UtilCommons.IsEmpty(filters.IdCase))
                    dataProvider.AddParameter("@IdCase", EDataType.Int, 0, !string.IsNullOrEmpty(filters.IdCase) ? Convert.ToInt32(filters.IdCase) : 0);

                if (filters.CreationFrom != DateTime.MinValue)
                    dataProvider.AddParameter("@CreationFrom", EDataType.DateTime, 8, filters.CreationFrom);

                if (filters.CreationTo != DateTime.MinValue)
                    dataProvider.AddParameter("@CreationTo", EDataType.DateTime, 8, filters.CreationTo);

                if (filters.ExpirationFrom != DateTime.MinValue)
                    dataProvider.AddParameter("@ExpirationFrom", EDataType.DateTime, 8, filters.ExpirationFrom);

                if (filters.ExpirationTo != DateTime.MinValue)
                    dataProvider.AddParameter("@ExpirationTo", EDataType.DateTime, 8, filters.ExpirationTo);

                // Guid.Parse throws FormatException for text that is not a GUID, and that
                // exception is not wrapped.
                if (!UtilCommons.IsEmpty(filters.IdActivity))
                    dataProvider.AddParameter("@IdActivity", EDataType.Guid, 0, Guid.Parse(filters.IdActivity));

                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEM").Tables["WORKITEM"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the closed work items by case id.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns>DataTable with work Items Closed of case</returns>
        public DataTable getClosedWorkItems(int iCaseId)
        {
            // Returns closed work items of one case with task, case, class and workflow columns,
            // read once with the open-case view and once with the closed-case view. UNION removes
            // identical rows across both halves.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

                StringBuilder sbWI = new StringBuilder(" SELECT DISTINCT WORKITEMCL.*, TASK.*, WFCASE.*, WFCLASS.*, WORKFLOW.wfSupportsScopes,  WORKFLOW.wfCaseAccessType, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.guidworkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEMCL WORKITEMCL, TASK, VWBA_WFE_WFCASE WFCASE, WORKFLOW, WFCLASS ");
                sbWI.Append(" WHERE WORKITEMCL.idTask = TASK.idTask ");
                sbWI.Append(" AND WORKITEMCL.idCase = WFCASE.idCase ");
                sbWI.Append(" AND WFCASE.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                // The first half writes the case id into the text; the second half uses @idCase.
                sbWI.AppendFormat(" AND WORKITEMCL.idCase = {0}", iCaseId);

                sbWI.Append(" UNION ");

                sbWI.Append(" SELECT DISTINCT WORKITEMCL.*, TASK.*, WFCASECL.*, WFCLASS.*, WORKFLOW.wfSupportsScopes,  WORKFLOW.wfCaseAccessType, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.guidworkflow ");
                sbWI.Append(" FROM VWBA_WFE_WORKITEMCL WORKITEMCL, TASK, VWBA_WFE_WFCASECL WFCASECL, WORKFLOW, WFCLASS ");
                sbWI.Append(" WHERE WORKITEMCL.idTask = TASK.idTask ");
                sbWI.Append(" AND WORKITEMCL.idCase = WFCASECL.idCase ");
                sbWI.Append(" AND WFCASECL.idWorkflow = WORKFLOW.idWorkflow ");
                sbWI.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
                sbWI.AppendFormat(" AND WORKITEMCL.idCase = @idCase ");

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, iCaseId);

                return dataProvider.RunQuery(sbWI.ToString(), "WORKITEMCL").Tables["WORKITEMCL"];
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the first Valid WorkItem By Id
        /// </summary>
        /// <param name=" idCase">The id of the process instance that belongs to this work item.</param>
        /// <param name=" idTask">The id of task that belongs to this work item.</param>
        /// <param name=" idWorkitem">The id of task that belongs to this work item.</param>
        /// <returns>A DataTable with the work items instances from the database.</returns>
        internal long GetFirstValidWorkItemById(long idCase, int idTask, long idWorkitem)
        {

            // Chooses the work item to use. It returns the given idWorkitem if that item is in the
            // open view for this case, otherwise an open work item of idTask in the case,
            // otherwise 0. Example: with 1001 open in case 7, the opt 1 row sorts first and 1001
            // is returned.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                //Building the query
                string query = "SELECT TOP 1 idworkitem, opt FROM ( " +
                                        "SELECT TOP 1 idworkitem, 2 opt FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase AND idTask = @idTask " +
                                          "UNION ALL " +
                                        "SELECT idworkitem, 1 opt FROM VWBA_WFE_WORKITEM WHERE idCase = @idCase and idworkitem = @idWorkitem ) a ORDER BY opt ";

                dataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                dataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                dataProvider.AddParameter("@idWorkitem", EDataType.Int, 0, idWorkitem);

                // The query uses T-SQL TOP. The inner TOP 1 has no ORDER BY, so when several work
                // items of the task are open, the one it picks is not fixed.
                object result = dataProvider.RunQueryScalar(query);

                // A null result, DBNull, or a result that does not parse as a long all end as 0.
                return (result != null && result != DBNull.Value && long.TryParse(result.ToString(), out long idW)) ? idW : 0;
            }
        }

        /// <summary>
        /// Updates the new scopeId from specified workitemId in workitem and workitem closed table.
        /// </summary>
        /// <param name="idWorkitem">id of the workitem</param>
        /// <param name="idNewScope">idscope value to update</param>
        public void updateNewScopeFromWorkitems(long idWorkitem, long idNewScope)
        {

            // Applies the same new scope to the id in WORKITEM and in WORKITEMCL. An update that
            // matches no row is not an error, so the id can live in either table.
            IDataProvider dataProvider = null;

            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                StringBuilder sb = new StringBuilder();

                //Update into Workitem table
                sb.AppendFormat("UPDATE WORKITEM SET idWorkitemScope = @idWorkitemScope " +
                                "where idWorkitem = @idWorkitem ");

                dataProvider.AddParameter("@idWorkitem", EDataType.Int, 8, idWorkitem);
                dataProvider.AddParameter("@idWorkitemScope", EDataType.Int, 8, idNewScope);

                dataProvider.RunQuery(sb.ToString());

                //Update into Workitem closed table
                sb = new StringBuilder();
                sb.AppendFormat("UPDATE WORKITEMCL SET idWorkitemScope = @idWorkitemScope " +
                                "where idWorkitem = @idWorkitem ", idWorkitem, idNewScope);

                dataProvider.AddParameter("@idWorkitem", EDataType.Int, 8, idWorkitem);
                dataProvider.AddParameter("@idWorkitemScope", EDataType.Int, 8, idNewScope);

                dataProvider.RunQuery(sb.ToString());
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_UPDATING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the workitem by workitem id
        /// </summary>
        /// <param name="idWorkitem">id of the Workitem</param>
        /// <returns>Datatable with information about the workitem</returns>
        public DataTable GetWorkitemById(long idWorkitem)
        {
            // Runs QueryWorkitem, which reads the WORKITEM table itself rather than the open view.
            // It returns task definition columns instead of the case number, in a table named
            // WORKITEMTASK.
            try
            {
                using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {

                    dataProvider.AddParameter("@idWorkItem", EDataType.Int, 0, idWorkitem);

                    // A work item created without a task, for example through CreateWorkItemPlan,
                    // comes back with every task column null because of the LEFT JOIN.
                    return dataProvider.RunQuery(QueryWorkitem, "WORKITEMTASK").Tables["WORKITEMTASK"];
                }
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
        }

        /// <summary>
        /// A single switch read from WFEExecutionContext. The queuing in MarkWorkItemAsClosed and
        /// in the gateway cancel, and the filtering in getWorkItems(case, task), all depend on it.
        /// </summary>
        internal static bool IsProcessingOnScheduler()
        {
            return WFEExecutionContext.IsProcessingOnScheduler;
        }

        /// <summary>
        /// Looks up the case id of the open-view work item with this GUID. It returns null when no
        /// row matches, and the first row wins if more than one does.
        /// </summary>
        public int? GetIdCaseFromWorkitemGuid(Guid guidWorkitem)
        {
            IDataProvider dataProvider = null;
            try
            {
                dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                dataProvider.AddParameter("@guidWorkitem", EDataType.Guid, 0, guidWorkitem);
                var result = dataProvider.RunQuery("select idCase from VWBA_WFE_WORKITEM where guidWorkitem=@guidWorkitem", "workitemTable");
                if (result.Tables["workitemTable"].Rows.Count > 0)
                {
                    return Convert.ToInt32(result.Tables["workitemTable"].Rows[0]["idCase"]);
                }
                return null;
            }
            catch (ProviderException e)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.RUN_DB_ERROR_SELECTING, e.Message, e);
            }
            finally
            {
                if (dataProvider != null)
                {
                    dataProvider.Dispose();
                }
            }

        }
    }
}
