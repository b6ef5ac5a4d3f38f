/*
 * Reads and writes the workflow engine's log tables: transitions, work item and case state
 * history, the work item stack, entity and attribute changes, facts, authentication events, job
 * executions and the case log. Some methods only resolve a service through
 * ServiceLocator.GlobalLazyComponentForLegacyCode and forward their arguments, turning a returned
 * list into a DataTable where the caller expects one. The other methods open an IDataProvider for
 * the call, run SQL text or a stored procedure, and dispose the provider before returning. Most of
 * them catch ProviderException and rethrow it as DataAccessException or, for job logging, as
 * LogException. Calls share nothing except the database and two error-code constants.
 */
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using Prirenor.Injection;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.Interfaces.AuthLog;
using Prirenor.Interfaces.EntityLog;
using Prirenor.Interfaces.ExtendedLog;
using PrireNor.Log.ExceptionManagement;
using PrireNor.Log.ExceptionManagement.DA;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.Log.Loggers.Extended;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using EAssignationLogType = Prirenor.UtilCommon.Interfaces.AssignationLog.EAssignationLogType;

namespace PrireNor.Log.DA
{
    /// <summary>
    /// An instance has no fields other than the two constants below, so keeping one instance and
    /// creating a new one per operation behave the same. Each database method opens and releases
    /// its own provider. The public Dispose at the end of the class has an empty body, and the
    /// declaration lists no interface, so disposing an instance does nothing.
    /// </summary>
    public class CLoggerDA
    {
        /// <summary>
        /// Error number passed with every DataAccessException this class raises after catching a
        /// ProviderException. It is an integer cast to BaseApplicationException.ENumberError rather
        /// than a named member, so the number reaches the exception exactly as written here.
        /// </summary>
        private const BaseApplicationException.ENumberError LogDataAccessError = (BaseApplicationException.ENumberError)751;
        /// <summary>
        /// Error number used only with LogException, which AddToJobLog, AddToCustomJobLog and the
        /// successful-run AddToExecutionLog raise when their provider fails. Like the constant
        /// above, it is a cast integer rather than a named enum member.
        /// </summary>
        private const BaseApplicationException.ENumberError LogJobError = (BaseApplicationException.ENumberError)137;

        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public CLoggerDA()
        {

        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Adds the to transitionlog.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTransitionId">The i transition id.</param>
        /// <param name="iWorkItemFromId">From work item id.</param>
        /// <param name="iWorkItemToId">To work item id.</param>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        public void addToTransitionLog(int iProcId, long iTransitionId, long iWorkItemFromId, long iWorkItemToId, int iUserId, DateTime dtEntryDate)
        {
            // Keeps the shorter parameter list by supplying ETransitionType.Normal. The full
            // overload takes the transition type as its third argument, before the work item ids,
            // so the arguments are reordered here rather than simply appended.
            this.addToTransitionLog(iProcId, iTransitionId, ETransitionType.Normal, iWorkItemFromId, iWorkItemToId, iUserId, dtEntryDate);
        }

        /// <summary>
        /// Adds the to transitionlog.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTransitionId">The i transition id.</param>
        /// <param name="iWorkItemFromId">From work item id.</param>
        /// <param name="iWorkItemToId">To work item id.</param>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="transitionType">Type of the transition.</param>
        /// <exception cref="ExceptionManagement.DA.DataAccessException"></exception>
        public void addToTransitionLog(int iProcId, long iTransitionId, ETransitionType transitionType, long iWorkItemFromId, long iWorkItemToId, int iUserId, DateTime dtEntryDate)
        {
            // TransitionLogService does the insert and is fetched from the service locator on
            // every call. No provider is opened here and there is no try block, so anything the
            // service throws reaches the caller as thrown, without LogDataAccessError.
            var transitionLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service;
            transitionLogService.AddToTransitionLog(iProcId, iTransitionId, transitionType, iWorkItemFromId, iWorkItemToId, iUserId, dtEntryDate);
        }

        /// <summary>
        /// Gets the work items from log after.
        /// </summary>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns></returns>
        /// <exception cref="ExceptionManagement.DA.DataAccessException"></exception>
        public DataTable getWorkItemsFromLogAfter(long iWorkItemId, int iProcId)
        {
            var transitionLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service;
            // TransitionLogService decides which transitions count as coming after iWorkItemId.
            // This method only receives that list and reshapes it.
            var transitions = transitionLogService.GetWorkItemsFromLogAfter(iWorkItemId, iProcId);
            // The list is converted to a DataTable so that callers reading columns by name get the
            // shape they expect. An empty list gives a table with its three columns and no rows.
            return TransitionLogInfoToDataTable(transitions);
        }

        /// <summary>
        /// Builds a table named WORKITEM and adds one row per list element, in list order. Only
        /// IdWorkItemFrom, IdWorkItemTo and TlEntryDate are copied into the table.
        /// </summary>
        private DataTable TransitionLogInfoToDataTable(List<TransitionLogInfo> listAsignation)
        {
            var dt = new DataTable("WORKITEM");
            // Rows.Add below places values by position, so the order of these three columns must
            // match the order of its arguments: from, to, date.
            dt.Columns.Add("idWorkItemFrom", typeof(long));
            dt.Columns.Add("idWorkItemTo", typeof(long));
            dt.Columns.Add("tlEntryDate", typeof(DateTime));

            listAsignation.ForEach(info =>
            {
                dt.Rows.Add(info.IdWorkItemFrom, info.IdWorkItemTo, info.TlEntryDate);
            });

            return dt;
        }

        /// <summary>
        /// Gets the transition log.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns>Transition log records</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DataTable getTransitionLog(int idCase)
        {
            // dp is declared outside the try so that the finally block can reach it. If
            // createDataProvider itself throws, dp stays null and the null check in finally skips
            // disposal. Most methods below repeat this pattern.
            IDataProvider dp = null;

            try
            {
                // A new provider is built from CConfiguration.DefaultConfiguration on every call,
                // so no connection state carries over between calls.
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder strQuery = new StringBuilder("SELECT idTransitionLog, ");
                strQuery.Append("idCase, ");
                strQuery.Append("idTransition, ");
                strQuery.Append("idUser, ");
                strQuery.Append("tlEntryDate, ");
                strQuery.Append("idWorkItemFrom, ");
                strQuery.Append("idWorkItemTo, ");
                strQuery.Append("idTransitionType ");
                strQuery.Append(" FROM TRANSITIONLOG  ");
                // The case id is formatted into the WHERE clause as text rather than bound as a
                // parameter. Because it is an int, the text is only its digits: idCase 42 gives "
                // WHERE idCase = 42".
                strQuery.AppendFormat(" WHERE idCase = {0}", idCase);

                // The result table is named WORKITEM even though its rows come from TRANSITIONLOG.
                // Only Tables[0] is returned, so that name matters only to a caller that reads
                // TableName.
                DataSet trans = dp.RunQuery(strQuery.ToString(), "WORKITEM");
                return trans.Tables[0];
            }
            catch (ProviderException pex)
            {
                // Only ProviderException is translated. Any other exception type leaves the method
                // unchanged, after the finally block has disposed the provider.
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                // The finally block runs after the return value has been produced as well as on
                // failure, so the returned table is already filled before the provider is
                // released.
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Deletes from transitionlog.
        /// </summary>
        /// <param name="iTransitionId">The transition id.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void deleteFromTransitionLog(long iTransitionId)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // This DELETE names the table without FROM and removes the row whose key equals
                // iTransitionId. An id that does not exist matches no row, and nothing here
                // reports how many rows were affected.
                StringBuilder strQuery = new StringBuilder(" DELETE TRANSITIONLOG ");
                strQuery.AppendFormat("WHERE idTransitionLog = {0}", iTransitionId);

                // RunQuery is called without a table name and its result is ignored. This class
                // uses that form for statements that return no rows.
                dp.RunQuery(strQuery.ToString());
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Updates the transitionlog.
        /// </summary>
        /// <param name="iTransitionId">The transition id.</param>
        /// <param name="idWorkItemTo">The id work item to.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void updateTransitionLog(long iTransitionId, long idWorkItemTo)
        {
            IDataProvider dp = null;
            DataTable trans = null;

            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // The first step reads the case and the source work item of the given transition.
                // The UPDATE that follows needs both values and runs only if they were found.
                StringBuilder strQuery = new StringBuilder("SELECT idCase, idWorkItemFrom FROM TRANSITIONLOG ");
                strQuery.AppendFormat(" WHERE idTransitionLog = {0}", iTransitionId);

                trans = dp.RunQuery(strQuery.ToString(), "TRANSITION").Tables[0];

                // If the transition id matches no row, nothing is updated and the method returns
                // without an error.
                if (trans.Rows.Count > 0)
                {
                    // The builder is emptied and reused for the UPDATE text, so none of the SELECT
                    // text carries over.
                    strQuery.Remove(0, strQuery.Length);
                    strQuery.AppendFormat(" UPDATE TRANSITIONLOG ");
                    strQuery.AppendFormat(" SET idWorkItemTo = {0}", idWorkItemTo);
                    // Rewrites the target of every TRANSITIONLOG row in the same case that points
                    // at this transition's source work item. For example, transition 50 has idCase
                    // 7 and idWorkItemFrom 300; with idWorkItemTo 400, every row of case 7 whose
                    // idWorkItemTo is 300 gets 400. Only the first row of the lookup is used, and
                    // its values are written into the text through ToString.
                    strQuery.AppendFormat(" WHERE idCase = {0} AND idWorkItemTo = {1}", trans.Rows[0]["idCase"].ToString(), trans.Rows[0]["idWorkItemFrom"].ToString());
                    dp.RunQuery(strQuery.ToString());
                }
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Adds to workitemstatelog.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        /// <param name="wiState">State of the wi.</param>
        /// <param name="iUserId">The user id.</param>
        /// <param name="dtEntryDate">The entry date.</param>
        /// <param name="iDuration">The duration.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void addToWorkItemStateLog(long iWorkItemId, EWorkItemState wiState, int iUserId, DateTime dtEntryDate, int iDuration)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // These parameter names have no @ prefix, unlike most calls in this class. As in
                // addToEntityLog, the work item id is sent as an 8-byte Decimal rather than as an
                // integer type.
                dp.AddParameter("idWorkItem", EDataType.Decimal, 8, iWorkItemId);
                // The state is cast to int, so the stored value is the numeric value of the
                // EWorkItemState member. Renumbering the enum's members would change what gets
                // written.
                dp.AddParameter("idState", EDataType.Int, 4, (int)wiState);
                dp.AddParameter("idUser", EDataType.Int, 4, iUserId);
                dp.AddParameter("duration", EDataType.Int, 4, iDuration);
                dp.RunProc("spBA_WFE_addtoworkitemstatelog");
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the last state log entry.
        /// </summary>
        /// <param name="iWorkItemId">The work item id.</param>
        /// <returns>Datetime of the last entry on state log for the specified work item.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DateTime getLastWorkItemStateLogEntry(long iWorkItemId)
        {
            object objResult = null;
            DateTime dtLastLogtime = DateTime.MinValue;
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // MAX over one work item's entry dates returns a single value, or SQL NULL when
                // the work item has no WISTATELOG rows.
                StringBuilder strQuery = new StringBuilder(" SELECT MAX(wislEntryDate) ");
                strQuery.Append(" FROM WISTATELOG ");
                strQuery.AppendFormat(" WHERE idWorkItem = {0} ", iWorkItemId);
                objResult = dp.RunQueryScalar(strQuery.ToString());

                // A NULL result from MAX becomes DateTime.MinValue. That is this method's way of
                // reporting that there is no entry, so callers compare the result with MinValue
                // instead of testing for null.
                if (UtilCommons.IsNull(objResult))
                {
                    dtLastLogtime = DateTime.MinValue;
                }
                else
                {
                    // Otherwise the provider's scalar is converted with Convert.ToDateTime.
                    dtLastLogtime = Convert.ToDateTime(objResult);
                }

                return dtLastLogtime;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the last entry state.
        /// </summary>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <returns>State database id of the last work item state log entry.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public EWorkItemState getLastWorkItemEntryState(long iWorkItemId)
        {
            object objResult = null;
            EWorkItemState wiState;
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Finds the state of the latest entry that is not StandBy. StandBy rows are
                // excluded both from the outer filter and from the inner MAX, so a StandBy entry
                // never hides the state recorded before it. Example: rows (state A at 09:00) and
                // (StandBy at 10:00) make 09:00 the maximum, and the query returns A.
                StringBuilder strQuery = new StringBuilder(" SELECT idState ");
                strQuery.Append(" FROM WISTATELOG ");
                strQuery.AppendFormat(" WHERE idWorkItem = {0} ", iWorkItemId);
                strQuery.AppendFormat(" AND idState <> {0} ", (int)EWorkItemState.StandBy);
                // The query has no ORDER BY. If several rows tie on that maximum date, the
                // database chooses their order and the scalar read takes one of them.
                strQuery.AppendFormat(" AND wislEntryDate >= (SELECT MAX(W.wislEntryDate) FROM WISTATELOG W WHERE W.idWorkItem = {0} AND W.idState <> {1}) ", iWorkItemId, (int)EWorkItemState.StandBy);
                objResult = dp.RunQueryScalar(strQuery.ToString());

                // Inactive is returned when no entry other than StandBy exists, including for a
                // work item with no log rows at all.
                if (objResult == null || objResult == DBNull.Value)
                {
                    wiState = EWorkItemState.Inactive;
                }
                else
                {
                    // This cast unboxes the scalar directly, so it succeeds only if the provider
                    // returns the value boxed as the enum's underlying integer type. A boxed
                    // decimal or an integer of another size raises InvalidCastException.
                    wiState = (EWorkItemState)objResult;
                }

                return wiState;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the users of the case.
        /// </summary>
        /// <param name="sRadNumber">The rad number.</param>
        /// <returns>List of users that locked the specified case.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DataTable getCaseUsers(string sRadNumber)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Collects the users linked to a case through WFCASEUSER. The first half finds the
                // case by radNumber in WFCASE and the second half in WFCASECL, so a case found in
                // either table contributes its users.
                StringBuilder strQuery = new StringBuilder("SELECT idUser ");
                strQuery.Append("FROM WFCASEUSER ");
                // SelectWithNoLock comes from CDAUtil.DatabaseProperties and is appended after
                // every table name in both halves. The text inserted there therefore depends on
                // the configured database.
                strQuery.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
                strQuery.Append(" INNER JOIN WFCASE ");
                strQuery.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
                strQuery.Append(" ON WFCASEUSER.idCase = WFCASE.idCase ");
                strQuery.AppendFormat("WHERE     (WFCASE.radNumber = @radNumber )");
                // UNION rather than UNION ALL, so a user linked through both halves appears only
                // once in the result.
                strQuery.Append(" UNION ");
                strQuery.Append("SELECT idUser ");
                strQuery.Append("FROM WFCASEUSER ");
                strQuery.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
                strQuery.Append(" INNER JOIN WFCASECL ");
                strQuery.Append(CDAUtil.DatabaseProperties.SelectWithNoLock);
                strQuery.Append(" ON WFCASEUSER.idCase = WFCASECL.idCase ");
                strQuery.AppendFormat("WHERE (WFCASECL.radNumber = @radNumber )");
                // One parameter serves both occurrences of @radNumber in the text. It is declared
                // as NVarChar with size 20.
                dp.AddParameter("@radNumber", EDataType.NVarChar, 20, sRadNumber);
                // The result table is named WISTATELOG and is read back by that same name on the
                // next statement, so the two strings must stay equal. The rows themselves come
                // from WFCASEUSER.
                DataSet user = dp.RunQuery(strQuery.ToString(), "WISTATELOG");
                return user.Tables["WISTATELOG"];
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the last entry in work item stack.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DataTable getLastEntryInWorkItemStack(int iProcId)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Returns the stack rows of the case whose counter equals that case's highest
                // counter, because >= against the subquery's MAX can match only the maximum. Rows
                // sharing that counter all come back. A case with no stack entries gives an empty
                // table. Example: counters 1, 2 and 3 return one row with counter 3.
                StringBuilder strQuery = new StringBuilder(" SELECT counter FROM WORKITEMSTACK ");
                strQuery.AppendFormat(" WHERE idCase = {0} ", iProcId);
                strQuery.AppendFormat(" AND counter >= (SELECT MAX(S.counter) FROM WORKITEMSTACK S WHERE S.idCase = {0}) ", iProcId);

                DataSet counterSet = dp.RunQuery(strQuery.ToString(), "WORKITEMSTACK");
                return counterSet.Tables["WORKITEMSTACK"];
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Adds to work item stack.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="iCounter">The i counter.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void addToWorkItemStack(int iProcId, long iWorkItemId, DateTime dtEntryDate, int iCounter)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder strQuery = new StringBuilder(" INSERT INTO WORKITEMSTACK (idCase, idWorkItem, wisEntryDate, counter) ");
                // dp.GetQuotedValue turns the date into SQL text, so its quoting and format follow
                // the provider. The ids and the counter are integers written as digits. The
                // counter is chosen by the caller and not generated here;
                // getLastEntryInWorkItemStack and getStackEntriesCount read the existing counters.
                strQuery.AppendFormat(" VALUES ({0}, {1}, {2}, {3}) ", iProcId, iWorkItemId, dp.GetQuotedValue(dtEntryDate), iCounter);
                dp.RunQuery(strQuery.ToString());
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Removes from work item stack.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iCounter">The i counter.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void removeFromWorkItemStack(int iProcId, int iCounter)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Removes the case's stack entry with the given counter. Both values are bound
                // through the @idCase and @iCounter parameters added below, as Int with size 0.
                StringBuilder strQuery = new StringBuilder(" DELETE WORKITEMSTACK ");
                strQuery.AppendFormat(" WHERE idCase = @idCase", iProcId);
                strQuery.AppendFormat(" AND counter = @iCounter", iCounter);
                dp.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                dp.AddParameter("@iCounter", EDataType.Int, 0, iCounter);
                dp.RunQuery(strQuery.ToString());
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Removes the process from work item stack.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void removeProcessFromWorkItemStack(int iProcId)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Unlike removeFromWorkItemStack, this clears every stack entry of the case,
                // whatever its counter.
                StringBuilder strQuery = new StringBuilder(" DELETE WORKITEMSTACK ");
                strQuery.AppendFormat(" WHERE idCase = @idCase ");
                dp.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                dp.RunQuery(strQuery.ToString());
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the stack entries count.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns>Number of work items in the stack log.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public int getStackEntriesCount(int iProcId)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // COUNT(*) returns one row even when the case has no stack entries, with the value
                // 0. Convert.ToInt32 therefore has no NULL case to handle.
                StringBuilder strQuery = new StringBuilder(" SELECT COUNT(*) ");
                strQuery.Append(" FROM WORKITEMSTACK ");
                strQuery.AppendFormat(" WHERE WORKITEMSTACK.idCase = {0} ", iProcId);
                return Convert.ToInt32(dp.RunQueryScalar(strQuery.ToString()));
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Adds to user access log.
        /// </summary>
        /// <param name="sAccessedPage">The accesed page.</param>
        /// <param name="iUserId">The user id.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void addToUserAccessLog(string sAccessedPage, int iUserId)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // The accessed page is declared as NVarChar of size 2000 and the user id as Int.
                // The stored procedure spBA_WFE_addtobauseraccesslog performs the write.
                dp.AddParameter("@accessedPage", EDataType.NVarChar, 2000, sAccessedPage);
                dp.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dp.RunProc("spBA_WFE_addtobauseraccesslog");
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Adds to process state log.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="procState">State of the proc.</param>
        /// <param name="iUserId">The user id.</param>
        /// <param name="dtEntryDate">The entry date.</param>
        /// <param name="iDuration">The duration.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void addToProcessStateLog(int iProcId, EProcessState procState, int iUserId, DateTime dtEntryDate, int iDuration)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Same shape as addToWorkItemStateLog, but for cases. spBA_WFE_add_to_casestatelog
                // receives the case id, the numeric EProcessState value, the user and the
                // duration, here with @-prefixed names and sizes of 0.
                dp.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                dp.AddParameter("@idState", EDataType.Int, 0, (int)procState);
                dp.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dp.AddParameter("@duration", EDataType.Int, 0, iDuration);
                dp.RunProc("spBA_WFE_add_to_casestatelog");
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the last process state log entry.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns>Datetime of the last process state log entry.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DateTime getLastProcessStateLogEntry(int iProcId)
        {
            object objResult = null;
            DateTime dtLastLogtime = DateTime.MinValue;
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Same as getLastWorkItemStateLogEntry, but for CASESTATELOG, and the case id is
                // bound as @idCase instead of being written into the text. MAX over no rows gives
                // NULL, which becomes DateTime.MinValue below.
                StringBuilder strQuery = new StringBuilder(" SELECT MAX(cslEntryDate) ");
                strQuery.Append(" FROM CASESTATELOG ");
                strQuery.Append(" WHERE idCase = @idCase");
                dp.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                objResult = dp.RunQueryScalar(strQuery.ToString());

                // Null and DBNull are tested here directly rather than through UtilCommons.IsNull.
                // Either one leads to DateTime.MinValue.
                if (objResult == null || objResult == DBNull.Value)
                {
                    dtLastLogtime = DateTime.MinValue;
                }
                else
                {
                    dtLastLogtime = Convert.ToDateTime(objResult);
                }

                return dtLastLogtime;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the last process state entry.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns>State database id of the last process state log entry.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public EProcessState getLastProcessEntryState(int iProcId)
        {
            object objResult = null;
            EProcessState procState;
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Mirrors getLastWorkItemEntryState, with Suspended in place of StandBy. The
                // newest entry that is not Suspended decides the result, so a case whose latest
                // entry is Suspended reports the state it held before the suspension.
                StringBuilder strQuery = new StringBuilder(" SELECT idState ");
                strQuery.Append(" FROM CASESTATELOG ");
                strQuery.AppendFormat(" WHERE idCase = {0} ", iProcId);
                strQuery.AppendFormat(" AND idState <> {0} ", (int)EProcessState.Suspended);
                strQuery.AppendFormat(" AND cslEntryDate >= (SELECT MAX(C.cslEntryDate) FROM CASESTATELOG C WHERE C.idCase = {0} AND C.idState <> {1}) ", iProcId, (int)EProcessState.Suspended);

                objResult = dp.RunQueryScalar(strQuery.ToString());

                if (objResult == null || objResult == DBNull.Value)
                {
                    // A case with no entry other than Suspended, or with no entries at all,
                    // reports Initiated.
                    procState = EProcessState.Initiated;
                }
                else
                {
                    // The same unboxing rule as in getLastWorkItemEntryState applies to this cast.
                    procState = (EProcessState)objResult;
                }

                return procState;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the empty string.
        /// </summary>
        /// <returns></returns>
        private string getEmptyString()
        {
            // Supplies the literal that the detail queries compare alNewValue against in order to
            // drop blank values. Oracle treats '' as NULL, so alNewValue <> '' would never be true
            // there, and a single space is used instead. Example: on SQL Server the filter reads
            // alNewValue <> '', on Oracle alNewValue <> ' '. The provider type comes from the
            // default configuration, not from the provider passed around.
            if (CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
            {
                return "' '";
            }
            else
            {
                return "''";
            }
        }

        /// <summary>
        /// Adds to entity log.
        /// </summary>
        /// <param name="idEnt">The id ENT.</param>
        /// <param name="oKeyValue">The key value.</param>
        /// <param name="idWorkItem">The id work item.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="eEntLogType">Type of the entity log.</param>
        /// <param name="bDisabledChange">if set to <c>true</c> [disabled change].</param>
        /// <param name="bNewDisabled">if set to <c>true</c> [new disabled].</param>
        /// <returns>Identity of the entitylog entry.</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public long addToEntityLog(int idEnt, object oKeyValue, long idWorkItem, int idUser, EntityLogType eEntLogType, bool bDisabledChange, bool bNewDisabled)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Inserts one entity change through spBA_WFE_add_to_entitylog and returns what the
                // procedure writes to the RetVal output. The readers below join ATTRIBLOG to
                // ENTITYLOG on idEntityLog, so attribute values written by addToAttribLog need an
                // existing entity log id to attach to.
                dp.AddParameter("@idEnt", EDataType.Int, 0, idEnt);
                // The surrogate key arrives as object and is sent as an 8-byte Decimal, the same
                // declaration as the work item id on the next statement.
                dp.AddParameter("@idSurrogateKey", EDataType.Decimal, 8, oKeyValue);
                dp.AddParameter("@idWorkitem", EDataType.Decimal, 8, idWorkItem);
                dp.AddParameter("@idUser", EDataType.Int, 0, idUser);
                // The operation type is cast to int and sent as TinyInt, so the numeric values of
                // EntityLogType must fit that range.
                dp.AddParameter("@idEntLogOpType", EDataType.TinyInt, 0, (int)eEntLogType);
                // The boolean slot before the value receives !bDisabledChange, and bNewDisabled is
                // the value sent. The same slot takes idUser == 0 and !eventHasSubType in
                // AddToAuthenticationLog, and UtilCommons.IsNull(oKeyValue) in addToAttribLog.
                dp.AddParameter("@elNewDisabled", EDataType.Boolean, 0, bDisabledChange ? false : true, bNewDisabled);
                // Declared as an output with an initial value of 0. It is read from dp.ldOutParams
                // after RunProc, so the read has to stay after the procedure call.
                dp.AddParameter("RetVal", EDataType.Decimal, 8, 0, EParamDirection.Output);
                dp.RunProc("spBA_WFE_add_to_entitylog");
                object objValue = dp.ldOutParams["RetVal"];
                // Null or DBNull gives 0. Any other value is turned into text and then parsed, so
                // an output of 1234 becomes "1234" and then 1234L.
                return (objValue != null && objValue != DBNull.Value) ? Convert.ToInt64(objValue.ToString()) : 0L;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the entity log info result.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns>List of Entities that were changed in the current case</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<EntityLogInfo> GetEntityLogInfoResult(int idCase)
        {
            // The using block disposes the provider even when the catch rethrows. It takes the
            // place of the null check and finally block used in the older methods.
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Gathers the distinct entity and surrogate key pairs touched by any work item
                    // of the case. Work items are looked up in VWBA_WFE_WORKITEM in the first half
                    // and in VWBA_WFE_WORKITEMCL in the second. ENTLOGOPTYPE is joined but none of
                    // its columns are selected, so it only keeps entity log rows whose operation
                    // type exists there. UNION also merges pairs found in both halves.
                    var strQuery = new StringBuilder(@"SELECT DISTINCT ENTITYLOG.idEnt, 
                      ENTITYLOG.idSurrogateKey,
                      WORKITEM.idCase
 FROM ENTITYLOG,
	  ENTLOGOPTYPE,
	  VWBA_WFE_WORKITEM WORKITEM
 WHERE ENTITYLOG.idEntLogOpType = ENTLOGOPTYPE.idEntLogOpType 
   AND ENTITYLOG.idWorkItem = WORKITEM.idWorkItem 
   AND WORKITEM.idCase = @idCase
UNION
SELECT DISTINCT ENTITYLOG.idEnt, 
	  ENTITYLOG.idSurrogateKey,
	  WORKITEMCL.idCase
 FROM ENTITYLOG, 
	  ENTLOGOPTYPE,
	  VWBA_WFE_WORKITEMCL WORKITEMCL
 WHERE ENTITYLOG.idEntLogOpType = ENTLOGOPTYPE.idEntLogOpType 
   AND ENTITYLOG.idWorkItem = WORKITEMCL.idWorkItem 
   AND WORKITEMCL.idCase = @idCase ");
                    // A single @idCase parameter serves both halves of the query.
                    dp.AddParameter("@idCase", EDataType.Int, 4, idCase);

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];

                    // Returning a new list here gives the same result as mapping zero rows. Either
                    // way the caller gets an empty list, not null.
                    if (dt.Rows.Count == 0)
                    {
                        return new List<EntityLogInfo>();
                    }
                    return GetEntityLogInfoList(dt.Rows);
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        /// <summary>
        /// Maps rows one to one and keeps the order the query returned them in.
        /// </summary>
        private List<EntityLogInfo> GetEntityLogInfoList(DataRowCollection dr)
        {
            var resultCollection = new List<EntityLogInfo>();

            foreach (DataRow row in dr)
            {
                resultCollection.Add(GetEntityLogInfo(row));
            }

            return resultCollection;
        }

        /// <summary>
        /// DBNull columns become 0. The surrogate key is sent to the log as a Decimal but read back
        /// with Convert.ToInt32, so a stored key must fit in an int, or an OverflowException is
        /// thrown.
        /// </summary>
        private EntityLogInfo GetEntityLogInfo(DataRow dr)
        {
            return new EntityLogInfo
                       {
                           IdEntity = dr["idEnt"] is DBNull ? 0 : Convert.ToInt32(dr["idEnt"]),
                           IdCase = dr["idCase"] is DBNull ? 0 : Convert.ToInt32(dr["idCase"]),
                           IdSurrogateKey = dr["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(dr["idSurrogateKey"])
                       };
        }

        /// <summary>
        /// Gets the entity log query result.
        /// </summary>
        /// <returns>List of entities</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<EntityLogInfo> GetEntityLogQueryResult()
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Reads every ENTITYLOG row for the single entity id written into the query
                    // text. No parameter changes which entity is read.
                    StringBuilder strQuery = new StringBuilder(@"SELECT idEnt, idSurrogateKey, idWorkItem, idUser, idEntLogOpType, elNewDisabled, elEntryDate 
 FROM  ENTITYLOG WHERE idEnt = 10501 ");

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];
                    if (dt.Rows.Count == 0)
                    {
                        return new List<EntityLogInfo>();
                    }
                    return GetEntityLogQueryInfoList(dt.Rows);
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        private List<EntityLogInfo> GetEntityLogQueryInfoList(DataRowCollection dr)
        {
            var resultCollection = new List<EntityLogInfo>();
            foreach (DataRow row in dr)
            {
                resultCollection.Add(GetEntityQueryLogInfo(row));
            }
            return resultCollection;
        }

        /// <summary>
        /// Unlike the other columns, elEntryDate has no DBNull guard, so every row this reads must
        /// carry an entry date for Convert.ToDateTime to succeed.
        /// </summary>
        private EntityLogInfo GetEntityQueryLogInfo(DataRow dr)
        {
            return new EntityLogInfo
            {
                IdEntity = dr["idEnt"] is DBNull ? 0 : Convert.ToInt32(dr["idEnt"]),
                IdSurrogateKey = dr["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(dr["idSurrogateKey"]),
                IdWorkitem = dr["idWorkItem"] is DBNull ? 0 : Convert.ToInt32(dr["idWorkItem"]),
                IdUser = dr["idUser"] is DBNull ? 0 : Convert.ToInt32(dr["idUser"]),
                IdEntLogOpType = dr["idEntLogOpType"] is DBNull ? 0 : Convert.ToInt32(dr["idEntLogOpType"]),
                ElNewDisabled = dr["elNewDisabled"] is DBNull ? false : Convert.ToBoolean(dr["elNewDisabled"]) ,
                ElEntryDate = Convert.ToDateTime(dr["elEntryDate"])
            };
        }

        /// <summary>
        /// Gets all attribute log records.
        /// </summary>
        /// <returns>List of all the attributes that changed</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<AttribLogInfo> GetAllAttribLogRecords()
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Joins each attribute change to its entity log entry through idEntityLog,
                    // restricted to the same fixed entity id as GetEntityLogQueryResult. The
                    // result has one row per ATTRIBLOG record.
                    StringBuilder strQuery = new StringBuilder(@"SELECT ENTITYLOG.idEnt, 
ENTITYLOG.idWorkItem, 
ENTITYLOG.idSurrogateKey, 
ENTITYLOG.idWorkItem,
ENTITYLOG.idEntityLog,
ATTRIBLOG.idAttrib,
ATTRIBLOG.alNewValue
FROM	
	ATTRIBLOG,
	ENTITYLOG
WHERE 
	ENTITYLOG.idEntityLog = ATTRIBLOG.idEntityLog 
	AND 
	ENTITYLOG.idEnt = 10501 ");

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];
                    if (dt.Rows.Count == 0)
                    {
                        return new List<AttribLogInfo>();
                    }
                    return GetAttribLogQueryInfoList(dt.Rows);
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        private List<AttribLogInfo> GetAttribLogQueryInfoList(DataRowCollection rows)
        {
            var resultCollection = new List<AttribLogInfo>();
            foreach (DataRow row in rows)
            {
                resultCollection.Add(GetAttribQueryLogInfo(row));
            }
            return resultCollection;
        }

        /// <summary>
        /// Copies the ids and the new value from the joined row. DBNull ids become 0 and a DBNull
        /// value becomes an empty string.
        /// </summary>
        private AttribLogInfo GetAttribQueryLogInfo(DataRow row)
        {
            var attrib = new AttribLogInfo();
            attrib.IdEntityLog = row["idEntityLog"] is DBNull ? 0 : Convert.ToInt32(row["idEntityLog"]);
            attrib.IdAttrib = row["idAttrib"] is DBNull ? 0 : Convert.ToInt32(row["idAttrib"]);
            attrib.AlNewValue = row["alNewValue"] is DBNull ? "" : Convert.ToString(row["alNewValue"]);
            attrib.IdWorkItem = row["idWorkItem"] is DBNull ? 0 : Convert.ToInt32(row["idWorkItem"]);
            // The entity id is taken from the idEnt value.
            attrib.IdEnt = row["idEnt"] is DBNull ? 0 : Convert.ToInt32(row["idEnt"]);
            attrib.IdSurrogateKey = row["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(row["idSurrogateKey"]);
            return attrib;
        }

        /// <summary>
        /// Gets the user log entry.
        /// </summary>
        /// <param name="workItems">The work items.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<UserLogDetailInfo> GetUserLogEntry(List<WorkItemCLInfo> workItems)
        {
            // The provider is created before the try, and the finally block below releases it once
            // the query has run or failed with a ProviderException.
            var dp = UtilServer.CreateDataProvider();
            // workItems must hold at least one element, because Aggregate without a seed throws
            // InvalidOperationException on an empty sequence. GroupBy removes duplicate ids before
            // they are joined. Example: ids 5, 5 and 9 give "5,9", and the query reads IN (5,9).
            // The outer string.Join receives a single string and returns it unchanged.
            var views = string.Join(",", workItems.GroupBy(x => x.IdWorkItem).Select(g => g.First())
                .ToList().Select(i => i.IdWorkItem.ToString()).Aggregate((i, j) => i + "," + j));
            try
            {
                // GROUP BY idUser returns each user once, however many entity log rows that user
                // wrote for these work items.
                StringBuilder strQuery = new StringBuilder(@"SELECT ENTITYLOG.idUser 
 FROM ENTITYLOG 
 WHERE ENTITYLOG.idWorkItem IN (" + views + @") 
 GROUP BY ENTITYLOG.idUser");

                DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];
                if (dt.Rows.Count == 0)
                {
                    return new List<UserLogDetailInfo>();
                }
                return GetUserInfoList(dt.Rows);
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        private List<UserLogDetailInfo> GetUserInfoList(DataRowCollection rows)
        {
            var resultCollection = new List<UserLogDetailInfo>();
            foreach (DataRow row in rows)
            {
                resultCollection.Add(GetUserInfo(row));
            }
            return resultCollection;
        }

        /// <summary>
        /// Only IdUser is filled; every other member of UserLogDetailInfo keeps its default.
        /// </summary>
        private UserLogDetailInfo GetUserInfo(DataRow row)
        {
            var userLog = new UserLogDetailInfo();
            userLog.IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]);
            return userLog;
        }

        /// <summary>
        /// Gets the activity detail log entry.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idWorkItemFrom">The id work item from.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkItemFrom)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Lists the attribute changes recorded for one work item and skips NULL and
                    // blank values. The blank literal comes from getEmptyString, so the filter
                    // works on both SQL Server and Oracle.
                    StringBuilder strQuery = new StringBuilder("");
                    strQuery.Append("SELECT ENTITYLOG.idEnt, ");
                    strQuery.Append("ENTITYLOG.idSurrogateKey, ");
                    strQuery.Append("ATTRIBLOG.alNewValue, ");
                    strQuery.Append("ATTRIBLOG.idAttrib, ");
                    // elEntryDate is aliased as blEntryDate, and GetCaseActivityInfo reads the
                    // column by that alias.
                    strQuery.Append(" ENTITYLOG.elEntryDate blEntryDate ");
                    strQuery.Append(" FROM ENTITYLOG, ATTRIBLOG ");
                    strQuery.Append("  WHERE ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog ");
                    strQuery.Append("   AND");
                    strQuery.Append("(");
                    strQuery.Append("ENTITYLOG.idWorkItem = @idWorkItemFrom");
                    strQuery.Append(")");
                    strQuery.Append("    AND");
                    strQuery.Append("(");
                    strQuery.Append("ATTRIBLOG.alNewValue IS NOT NULL");
                    strQuery.Append(")");
                    strQuery.Append("    AND");
                    strQuery.Append("(ATTRIBLOG.alNewValue");
                    strQuery.Append(" <> ");
                    strQuery.Append(this.getEmptyString());
                    strQuery.Append(") ");

                    // Only @idWorkItemFrom is bound, declared as Decimal with size 4.
                    dp.AddParameter("@idWorkItemFrom", EDataType.Decimal, 4, idWorkItemFrom);

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];

                    if (dt.Rows.Count == 0)
                    {
                        return new List<CaseActivityDetailLog>();
                    }
                    return GetCaseActivityLogInfoList(dt.Rows);
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        private List<CaseActivityDetailLog> GetCaseActivityLogInfoList(DataRowCollection rows)
        {
            var resultCollection = new List<CaseActivityDetailLog>();
            foreach (DataRow row in rows)
            {
                resultCollection.Add(GetCaseActivityInfo(row));
            }
            return resultCollection;
        }

        /// <summary>
        /// A DBNull column becomes 0, an empty string or default(DateTime), depending on the
        /// column's type.
        /// </summary>
        private CaseActivityDetailLog GetCaseActivityInfo(DataRow row)
        {
            var log = new CaseActivityDetailLog()
            {
                IdEntity = row["idEnt"] is DBNull ? 0 : Convert.ToInt32(row["idEnt"]),
                IdSurrogateKey = row["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(row["idSurrogateKey"]),
                AlNewValue = row["alNewValue"] is DBNull ? "" : Convert.ToString(row["alNewValue"]),
                BlEntryDate = row["blEntryDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(row["blEntryDate"]),
                IdAttrib = row["idAttrib"] is DBNull ? 0 : Convert.ToInt32(row["idAttrib"]),
            };

            return log;
        }

        /// <summary>
        /// Gets the entity detail log entry.
        /// </summary>
        /// <param name="idEntity">The id entity.</param>
        /// <param name="idCase">The id case.</param>
        /// <param name="workItems">The work items.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<UserLogDetailInfo> GetEntityDetailLogEntry(int idEntity, int idCase, List<WorkItemCLInfo> workItems)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Builds the same distinct id list as GetUserLogEntry, with the same
                    // requirement that workItems is not empty. The ids go into the IN clause as
                    // literals.
                    string views = string.Join(",", workItems.GroupBy(x => x.IdWorkItem).Select(g => g.First())
                        .ToList().Select(i => i.IdWorkItem.ToString()).Aggregate((i, j) => i + "," + j));
                    // Returns the attribute changes of one entity made under the listed work
                    // items, skipping NULL and blank values. idWorkItem is selected so that each
                    // row can be matched back to its task.
                    StringBuilder strQuery = new StringBuilder(@"SELECT ENTITYLOG.idEnt,
       ENTITYLOG.idUser,
       ENTITYLOG.idSurrogateKey,
       ATTRIBLOG.alNewValue,
       ENTITYLOG.elEntryDate blEntryDate,
       ATTRIBLOG.idAttrib,
       ENTITYLOG.idWorkItem FROM ENTITYLOG, ATTRIBLOG 
 WHERE ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog
   AND (ENTITYLOG.idEnt = @idEntity)
  AND (ENTITYLOG.idWorkItem IN (" + views + @")) 
   AND (ATTRIBLOG.alNewValue IS NOT NULL) 
   AND (ATTRIBLOG.alNewValue <> " + this.getEmptyString() + ")");

                    dp.AddParameter("@idEntity", EDataType.Int, 4, idEntity);

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];

                    if (dt.Rows.Count == 0)
                    {
                        return new List<UserLogDetailInfo>();
                    }
                    // workItems is passed on so that every mapped row can look up its task id.
                    return GetEntityAtrribLogInfoList(dt.Rows, workItems);
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        private List<UserLogDetailInfo> GetEntityAtrribLogInfoList(DataRowCollection rows, List<WorkItemCLInfo> workItems)
        {
            var resultCollection = new List<UserLogDetailInfo>();
            foreach (DataRow row in rows)
            {
                resultCollection.Add(GetEntityInfo(row, workItems));
            }
            return resultCollection;
        }

        /// <summary>
        /// Fills the members that match the query's columns, plus IdTask, which comes from the work
        /// item list rather than from the row.
        /// </summary>
        private UserLogDetailInfo GetEntityInfo(DataRow row, List<WorkItemCLInfo> workItems)
        {
            var entity = new UserLogDetailInfo();
            entity.IdEntity = row["idEnt"] is DBNull ? 0 : Convert.ToInt32(row["idEnt"]);
            entity.IdUser = row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]);
            entity.IdSurrogateKey = row["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(row["idSurrogateKey"]);
            entity.AlNewValue = row["alNewValue"] is DBNull ? "" : Convert.ToString(row["alNewValue"]);
            entity.BlEntryDate = row["blEntryDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(row["blEntryDate"]);
            entity.IdAttrib = row["idAttrib"] is DBNull ? 0 : Convert.ToInt32(row["idAttrib"]);
            entity.IdTask = GetTaskInfo(row, workItems);
            return entity;
        }

        /// <summary>
        /// Finds the row's work item in workItems and returns its task id. The queries in
        /// GetEntityDetailLogEntry and GetUserLogInfoResult return only rows whose idWorkItem is in
        /// the IN list built from this same list, so a matching element exists for those rows. If
        /// several elements share the id, the first one's task is used.
        /// </summary>
        private int GetTaskInfo(DataRow row, List<WorkItemCLInfo> workItems)
        {
            var idWorkItem = row["idWorkItem"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItem"]);
            return workItems.Where(c => c.IdWorkItem == idWorkItem).FirstOrDefault().IdTask;
        }

        /// <summary>
        /// Gets the user log info result.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="workItems">The work items.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<UserLogDetailInfo> GetUserLogInfoResult(int idCase, int idUser, List<WorkItemCLInfo> workItems)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Builds the IN list the same way as the other detail readers: duplicate ids
                    // are dropped, and an empty workItems makes Aggregate throw.
                    string views = string.Join(",", workItems.GroupBy(x => x.IdWorkItem).Select(g => g.First())
                        .ToList().Select(i => i.IdWorkItem.ToString()).Aggregate((i, j) => i + "," + j));
                    // Filters by user instead of by entity; otherwise it is the same query as
                    // GetEntityDetailLogEntry.
                    StringBuilder strQuery = new StringBuilder(@"SELECT ENTITYLOG.idEnt,
       ENTITYLOG.idUser,
       ENTITYLOG.idSurrogateKey,
       ATTRIBLOG.alNewValue,
       ENTITYLOG.elEntryDate blEntryDate,
       ATTRIBLOG.idAttrib,
       ENTITYLOG.idWorkItem FROM ENTITYLOG, ATTRIBLOG 
 WHERE ATTRIBLOG.idEntityLog = ENTITYLOG.idEntityLog
   AND (ENTITYLOG.idUser = @idUser)
  AND (ENTITYLOG.idWorkItem IN (" + views + @")) 
   AND (ATTRIBLOG.alNewValue IS NOT NULL) 
   AND (ATTRIBLOG.alNewValue <> " + this.getEmptyString() + ")");

                    dp.AddParameter("@idCase", EDataType.Int, 4, idCase);
                    dp.AddParameter("@idUser", EDataType.Int, 4, idUser);

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "ENTITYLOG").Tables["ENTITYLOG"];

                    // The conditional expression does the same job as the early returns in the
                    // other readers: no rows gives a new empty list.
                    return dt.Rows.Count > 0 ? GetUserLogInfoList(dt.Rows, workItems) : new List<UserLogDetailInfo>();
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        private List<UserLogDetailInfo> GetUserLogInfoList(DataRowCollection dr, List<WorkItemCLInfo> workItems)
        {
            var resultCollection = new List<UserLogDetailInfo>();

            foreach (DataRow row in dr)
            {
                resultCollection.Add(GetUserLogInfo(row, workItems));
            }

            return resultCollection;
        }

        /// <summary>
        /// IdUser is not copied from the row. The query filter already limits every row to the
        /// requested user.
        /// </summary>
        private UserLogDetailInfo GetUserLogInfo(DataRow dr, List<WorkItemCLInfo> workItems)
        {
            return new UserLogDetailInfo
            {
                IdEntity = dr["idEnt"] is DBNull ? 0 : Convert.ToInt32(dr["idEnt"]),
                IdSurrogateKey = dr["idSurrogateKey"] is DBNull ? 0 : Convert.ToInt32(dr["idSurrogateKey"]),
                AlNewValue = dr["alNewValue"] is DBNull ? "" : Convert.ToString(dr["alNewValue"]),
                BlEntryDate = dr["blEntryDate"] is DBNull ? default(DateTime) : Convert.ToDateTime(dr["blEntryDate"]),
                IdAttrib = dr["idAttrib"] is DBNull ? 0 : Convert.ToInt32(dr["idAttrib"]),
                IdTask = this.GetTaskInfo(dr, workItems)
            };
        }

        /// <summary>
        /// Adds to factlog.
        /// </summary>
        /// <param name="idFact">The i fact id.</param>
        /// <param name="oKeyValue">The key value.</param>
        /// <param name="idUser">The id user.</param>
        /// <param name="eFactLogType">Type of the fact log.</param>
        /// <param name="idLeftEntityKey">The id left entity key.</param>
        /// <returns>Identity of the factlog entry</returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public long addToFactLog(int idFact, object oKeyValue, int idUser, FactLogType eFactLogType, object idLeftEntityKey)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Mirrors addToEntityLog for facts. The surrogate key goes as an 8-byte Decimal,
                // the operation type as TinyInt and the left entity key as Int.
                // spBA_WFE_add_to_factlog writes the new identity into RetVal.
                dp.AddParameter("@idFact", EDataType.Int, 0, idFact);
                dp.AddParameter("@idSurrogateKey", EDataType.Decimal, 8, oKeyValue);
                dp.AddParameter("@idUser", EDataType.Int, 0, idUser);
                dp.AddParameter("@idFactLogOpType", EDataType.TinyInt, 0, (int)eFactLogType);
                dp.AddParameter("@idLeftEntityKey", EDataType.Int, 0, idLeftEntityKey);
                dp.AddParameter("RetVal", EDataType.Decimal, 8, 0, EParamDirection.Output);
                dp.RunProc("spBA_WFE_add_to_factlog");
                object objValue = dp.ldOutParams["RetVal"];
                // UtilCommons.IsNull decides when the result is 0. Any other output is converted
                // directly, without the ToString step used in addToEntityLog.
                return UtilCommons.IsNull(objValue) ? 0 : Convert.ToInt64(objValue);
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Used to add a record to AUTHLOG in case of a login attempt
        /// </summary>
        /// <param name="idUser">
        /// identificador del usuario <br />
        /// Si el usuario no exist en el sistema el valor es 0
        /// </param>
        /// <param name="sDomain">Dominio del usuario</param>
        /// <param name="sUserName">Nombre de usuario</param>
        /// <param name="sIpAddress">IP desde donde se hizo el login</param>
        /// <param name="authEventLogtype">Tipo de evento que fue registrado</param>
        /// <param name="authEventLogSubtype">Subtipo del evento</param>
        public void AddToAuthenticationLog(int idUser, string sDomain, string sUserName, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // The size of the domain parameter is read from metadata on every call; see
                // GetDomainLength.
                var domainLength = GetDomainLength();
                // A subtype of None means the event has no subtype, and it is used for the flag on
                // idAuthEventSubType below.
                var eventHasSubType = !authEventLogSubtype.Equals(AuthenticationLogEventSubType.None);

                // The flag slot is true when idUser is 0, the value the parameter documentation
                // gives for a user who is not in the system.
                dp.AddParameter("idUser", EDataType.Int, 4, idUser == 0, idUser);
                dp.AddParameter("domain", EDataType.NVarChar, domainLength, sDomain);
                dp.AddParameter("userName", EDataType.NVarChar, 100, sUserName);
                dp.AddParameter("ipAddress", EDataType.NVarChar, 30, sIpAddress);
                dp.AddParameter("idAuthEventType", EDataType.Int, 4, (int)authEventLogtype);
                // In the same way, the subtype flag is set when the subtype is None.
                dp.AddParameter("idAuthEventSubType", EDataType.Int, 4, !eventHasSubType, (int)authEventLogSubtype);

                dp.RunProc("spBA_WFE_add_to_authlog");
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the information of attempts of login that was registered in AUTHLOG table
        /// </summary>
        /// <param name="authLogParameters">
        /// Object with information of search parameters<br />
        /// Parameters:<br />
        /// Domain: Domain of the user<br />
        /// UserName: Username to which the attempt will be searched <br />
        /// EventType: Event type<br />
        /// DtFrom: Start Date to search. If the value is null the present date is used<br />
        /// DtTo: Last date to search. If the value is null the search will be until the present date<br />
        /// </param>
        /// <param name="paginationInfo">
        /// Object with information about the page to show <br />
        /// Parameters:<br />
        /// CurrentPage: Current page where the user is <br />
        /// TotalRecordsCount: Total of found records <br/>
        /// PageSize: Count of records per page
        /// </param>
        /// <returns>Collection of AuthLogInfo with the result of the execution</returns>
        public List<AuthLogInfo> GetAuthLogQueryResult(AuthLogParameters authLogParameters, PaginationInfo paginationInfo)
        {
            using (IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Every matching row is loaded and paging happens in memory in GetAuthLogList. No
                // ORDER BY is added, so rows are paged in the order the database returns them.
                var query = new StringBuilder(@"SELECT idUser, alEntryDate, domain, userName, ipAddress, idAuthEventType, idAuthEventSubType FROM AUTHLOG ");
                // The filter adds its parameters to this same provider. It must therefore be built
                // on the provider that runs the query, and before RunQuery is called.
                query.Append(BuildAuthLogQueryFilter(authLogParameters, dp)); // Create the filter for AUTHLOG consult


                // There is no catch here, so a ProviderException reaches the caller unwrapped; the
                // using block still disposes the provider.
                var resultData = dp.RunQuery(query.ToString(), "AUTHLOG").Tables[0];

                return GetAuthLogList(resultData, paginationInfo);
            }
        }

        private static int GetDomainLength()
        {
            // Looks up one metadata attribute by a fixed Guid through IMetadataManager and uses
            // the size of its column. A size of 0 or less falls back to 25.
            const string domainAttributeId = "fe50296b-331f-416b-8b69-43fc5a178608";
            var service = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            var domainAttribute = service.GetById<Attrib>(new Guid(domainAttributeId));
            return domainAttribute.Column.Size > 0 ? domainAttribute.Column.Size : 25;
        }

        /// <summary>
        /// Each criterion that is set adds a condition ending in "AND " and binds its parameter;
        /// criteria left empty or set to None are skipped. Domain and UserName are read through
        /// Length, so both must be non-null strings.
        /// </summary>
        private string BuildAuthLogQueryFilter(AuthLogParameters authLogParameters, IDataProvider dataProvider)
        {

            var builder = new StringBuilder();

            if (authLogParameters.Domain.Length > 0)
            {
                builder.Append("domain = @domain AND ");
                dataProvider.AddParameter("@domain", EDataType.NVarChar, 25, authLogParameters.Domain);
            }
            if (authLogParameters.UserName.Length > 0)
            {
                builder.Append("userName = @userName AND ");
                dataProvider.AddParameter("@userName", EDataType.NVarChar, 100, authLogParameters.UserName);
            }
            if (!authLogParameters.EventType.Equals(AuthenticationLogEventType.None))
            {
                builder.Append("AUTHLOG.idAuthEventType = @idAuthEventType AND ");
                dataProvider.AddParameter("@idAuthEventType", EDataType.Int, 0, (int)authLogParameters.EventType);
            }
            if (!authLogParameters.EventSubType.Equals(AuthenticationLogEventSubType.None))
            {
                builder.Append("AUTHLOG.idAuthEventSubType = @idAuthEventSubType AND ");
                dataProvider.AddParameter("@idAuthEventSubType", EDataType.Int, 0, (int)authLogParameters.EventSubType);
            }
            // If only one bound is given, the missing one is replaced with DateTime.Now. Example:
            // DtFrom set and DtTo null searches from DtFrom up to the current time.
            if (authLogParameters.DtFrom != null || authLogParameters.DtTo != null)
            {
                var dtFrom = authLogParameters.DtFrom ?? DateTime.Now;
                var dtTo = authLogParameters.DtTo ?? DateTime.Now;
                builder.Append("alEntryDate BETWEEN @blEntryDate1 AND @blEntryDate2 AND ");
                dataProvider.AddParameter("@blEntryDate1", EDataType.DateTime, 0, dtFrom);
                dataProvider.AddParameter("@blEntryDate2", EDataType.DateTime, 0, dtTo);
            }

            if (builder.Length > 0)
            {
                // Removes the trailing "AND " (4 characters) left by the last condition. Example:
                // with domain and userName set, "domain = @domain AND userName = @userName AND "
                // becomes "domain = @domain AND userName = @userName ", which is returned after "
                // WHERE ".
                builder.Remove(builder.Length - 4, 4);
            }
            // With no criteria the result is an empty string, and the SELECT runs without a
            // filter.
            return builder.Length > 0 ? " WHERE " + builder.ToString() : string.Empty;
        }

        private List<AuthLogInfo> GetAuthLogList(DataTable dt, PaginationInfo pagInfo)
        {
            var index = 0;
            var resultCollection = new List<AuthLogInfo>();
            // Integer division truncates toward zero and gives the page count. Example: 23 rows
            // with PageSize 10 give (22 / 10) + 1 = 3, and 0 rows give (-1 / 10) + 1 = 1, so an
            // empty result still reports one page. PageSize must be positive, or the division
            // throws DivideByZeroException.
            pagInfo.TotalPages = ((dt.Rows.Count - 1) / pagInfo.PageSize) + 1;
            // Walks the slice of the requested page, starting at offset PageSize * (CurrentPage -
            // 1). Example: page 3 of 23 rows with PageSize 10 reads rows 20, 21 and 22, then stops
            // at the end of the table. CurrentPage must be at least 1; a page past the end returns
            // an empty list.
            while (hasRecords(index, pagInfo.PageSize, pagInfo.CurrentPage, dt.Rows.Count))
            {
                // index counts rows within the page; the absolute row adds the rows of all earlier
                // pages.
                var current = dt.Rows[index + (pagInfo.PageSize * (pagInfo.CurrentPage - 1))];
                var user = GetAuthLog(current);
                resultCollection.Add(user);
                index++;
            }
            return resultCollection;
        }

        /// <summary>
        /// idUser and both event types may be DBNull, but alEntryDate has no guard. The text
        /// columns go through Convert.ToString, which turns DBNull into an empty string.
        /// </summary>
        private static AuthLogInfo GetAuthLog(DataRow dr)
        {
            return new AuthLogInfo
            {
                IdUser = dr["idUser"] is DBNull ? 0 : Convert.ToInt32(dr["idUser"]),
                Date = Convert.ToDateTime(dr["alEntryDate"]),
                Domain = Convert.ToString(dr["domain"]),
                IpAddress = Convert.ToString(dr["ipAddress"]),
                UserName = Convert.ToString(dr["userName"]),
                IdAuthLogEventType = dr["idAuthEventType"] is DBNull ? (int?)null : Convert.ToInt32(dr["idAuthEventType"]),
                IdAuthLogEventSubType = dr["idAuthEventSubType"] is DBNull ? (int?)null : Convert.ToInt32(dr["idAuthEventSubType"]),
            };
        }

        /// <summary>
        /// True while the absolute row index is still inside the table and the index within the
        /// page is below pageSize. The test !(index &gt; pageSize - 1) is the same as index &lt;
        /// pageSize.
        /// </summary>
        private bool hasRecords(int index, int pageSize, int actualPage, int totalRecords)
        {
            return (index + (pageSize * (actualPage - 1)) < totalRecords) && !(index > (pageSize - 1));
        }

        /// <summary>
        /// Gets the lock event register by user.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<AuthLogInfo> GetLockEventRegisterByUser(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Orders the user's matching entries newest first and keeps only the first
                    // row, so the list returned holds at most one entry, the latest one.
                    StringBuilder strQuery = new StringBuilder("SELECT alEntryDate ");
                    strQuery.Append(" FROM AUTHLOG ");
                    strQuery.Append(" WHERE idUser = @idUSer ");
                    strQuery.Append(" AND idAuthEventType = @idAuthEventType ");
                    strQuery.Append(" AND idAuthEventSubType = @idAuthEventSubType ORDER BY alEntryDate DESC");

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    // The event type and subtype are fixed to OnLockAccount and MaxLoginAttempts;
                    // only the user varies.
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnLockAccount);
                    dp.AddParameter("@idAuthEventSubType", EDataType.Int, 4, AuthenticationLogEventSubType.MaxLoginAttempts);

                    DataTable dt = dp.RunQuery(strQuery.ToString(), "AUTHLOG").Tables["AUTHLOG"];

                    return dt.Rows.Count == 0 ? new List<AuthLogInfo>() : new List<AuthLogInfo> { GetAuthLog(dt.Rows[0]) };

                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        /// <summary>
        /// Gets the last failed login by user.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public List<AuthLogInfo> GetLastFailedLoginByUser(int idUser)
        {
            using (var dp = UtilServer.CreateDataProvider())
            {
                try
                {
                    // Same approach for failed logins with an invalid password: entries are
                    // ordered newest first and at most one element is returned.
                    StringBuilder strQuery = new StringBuilder("SELECT idUser, alEntryDate, domain, ipAddress, userName, idAuthEventType, idAuthEventSubType");
                    strQuery.Append(" FROM AUTHLOG ");
                    strQuery.Append(" WHERE idUser = @idUSer ");
                    strQuery.Append(" AND idAuthEventType = @idAuthEventType ");
                    strQuery.Append(" AND idAuthEventSubType = @idAuthEventSubType ORDER BY alEntryDate DESC");

                    dp.AddParameter("@idUSer", EDataType.Int, 4, idUser);
                    dp.AddParameter("@idAuthEventType", EDataType.Int, 4, AuthenticationLogEventType.OnFailedLogin);
                    dp.AddParameter("@idAuthEventSubType", EDataType.Int, 4, AuthenticationLogEventSubType.InvalidPassword);
                    DataTable dt = dp.RunQuery(strQuery.ToString(), "AUTHLOG").Tables["AUTHLOG"];

                    return dt.Rows.Count == 0 ? new List<AuthLogInfo>() : new List<AuthLogInfo> { GetAuthLog(dt.Rows[0]) };
                }
                catch (ProviderException pex)
                {
                    throw new DataAccessException(LogDataAccessError, pex.Message, pex);
                }
            }
        }

        /// <summary>
        /// Adds to assignationlog.
        /// </summary>
        /// <param name="idWorkflow">The id workflow.</param>
        /// <param name="idCase">The i proc id.</param>
        /// <param name="idTask">The id task.</param>
        /// <param name="idWorkItem">The i work item id.</param>
        /// <param name="idUser">The i user id.</param>
        /// <param name="dtEntryDate">The dt entry date.</param>
        /// <param name="assignationLogType">Assignation log type.</param>
        public void addToAssignationLog(int idWorkflow, int idCase, int idTask, long idWorkItem, int idUser, DateTime dtEntryDate, EAssignationLogType assignationLogType)
        {
            // Delegates to AssignationLogService. No provider is opened and no exception is
            // wrapped in this class.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service;
            logService.AddToAssignationLog(idWorkflow, idCase, idTask, idWorkItem, idUser, dtEntryDate, assignationLogType);
        }

        /// <summary>
        /// This function works with a unique UserId or a user clause like:  Users(1,2,3,4,5,6, ... )
        /// Adds the <see cref="AssignationLog"/> when a new <see cref="WorkItem"/> was created
        /// </summary>
        /// <param name="iProcDefId"><see cref="Workflow"/> identifier</param>
        /// <param name="iProcId"><see cref="Case"/> identifier</param>
        /// <param name="iTaskId"><see cref="Task"/> identifier</param>
        /// <param name="iWorkItemId"><see cref="WorkItem"/> identifier</param>
        /// <param name="sUsersClause">Users clause</param>
        /// <param name="dtEntryDate">Entry assignation date</param>
        /// <param name="assignationLogType">Assignation log type</param>
        public void addToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, long iWorkItemId, string sUsersClause, DateTime dtEntryDate, EAssignationLogType assignationLogType)
        {
            // sUsersClause is passed through unchanged, so the service handles both a single id
            // and a list of users.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service;
            logService.AddToAssignationLog_multiUser(iProcDefId, iProcId, iTaskId, iWorkItemId, sUsersClause, dtEntryDate, assignationLogType);
        }

        /// <summary>
        /// Adds information to reassignlog
        /// </summary>
        /// <param name="iWorkItemId">work item identifier</param>
        /// <param name="iOldUserId">old user identifier</param>
        /// <param name="iNewUserId">new user identifier</param>
        /// <param name="dtEntryDate">entry date (date of the change)</param>
        /// <param name="iAdmonUserId">administrator user identifier</param>
        public void addToReassignLog(long iWorkItemId, int iOldUserId, int iNewUserId, DateTime dtEntryDate, int iAdmonUserId, int iWorkflowId, int iCaseId, int iTaskId)
        {
            // Delegates to ReAssignLogService with all eight arguments, in the same order.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<ReAssignLogService>.Service;
            logService.AddToReassignLog(iWorkItemId, iOldUserId, iNewUserId, dtEntryDate, iAdmonUserId, iWorkflowId, iCaseId, iTaskId);
        }

        /// <summary>
        /// Adds to attriblog.
        /// </summary>
        /// <param name="idAttrib">The id ATTRIB.</param>
        /// <param name="oKeyValue">The key value.</param>
        /// <param name="idEntityLog">The id entity log.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void addToAttribLog(int idAttrib, object oKeyValue, long idEntityLog)
        {
            // oKeyValue is turned into text before any database work, and the length of that text
            // decides which table receives it.
            string sValue = oKeyValue.ToString();
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Values of up to 32 characters go into ATTRIBLOG as a single row declared
                // NVarChar(32). Its flag comes from UtilCommons.IsNull(oKeyValue).
                if (sValue.Length <= 32)
                {
                    dp.AddParameter("@idEntityLog", EDataType.Decimal, 8, idEntityLog);
                    dp.AddParameter("@idAttrib", EDataType.Int, 0, idAttrib);
                    dp.AddParameter("@alNewValue", EDataType.NVarChar, 32, UtilCommons.IsNull(oKeyValue), sValue);
                    dp.RunQuery("INSERT INTO ATTRIBLOG (idEntityLog, idAttrib, alNewValue) VALUES(@idEntityLog, @idAttrib, @alNewValue)");
                }
                else
                {
                    // Longer values go into ATTRIBCHARLOG, split into chunks of at most 500
                    // characters, one row per chunk and in order. Example: a 1200-character value
                    // is written as 500, 500 and 200 characters. sum is the length of the current
                    // chunk and i is where the next chunk starts.
                    int i = 0;
                    int sum = 0;
                    while (i < sValue.Length)
                    {
                        // Because the comparison is a strict <, a remainder of exactly 500 still
                        // gets one full chunk: with length 1000 and i at 500, 1000 < 1000 is false
                        // and sum is 1000 - 500 = 500.
                        sum = (i + 500) < sValue.Length ? 500 : sValue.Length - i;
                        // All three parameters are added again for each chunk before its INSERT
                        // runs.
                        dp.AddParameter("@idEntityLog", EDataType.Decimal, 8, idEntityLog);
                        dp.AddParameter("@idAttrib", EDataType.Int, 0, idAttrib);
                        dp.AddParameter("@aclNewValue", EDataType.NVarChar, 500, sValue.Substring(i, sum));
                        dp.RunQuery("INSERT INTO ATTRIBCHARLOG (idEntityLog, idAttrib, aclNewValue) VALUES(@idEntityLog, @idAttrib, @aclNewValue)");
                        i += sum;
                    }
                }
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Get the list of the last assigness log information
        /// </summary>
        /// <param name="iProcId">process id</param>
        /// <param name="iTaskId">task id</param>
        /// <returns></returns>
        public List<AssignationLogInfo> getAssigneeIdsFromLog(int iProcId, int iTaskId)
        {
            // Delegates to AssignationLogService and returns its list as is.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.GetAssigneeIdsFromLog(iProcId, iTaskId);
        }

        /// <summary>
        /// Gets the asignation count.
        /// </summary>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="iProcDefId">The i proc def id.</param>
        /// <returns></returns>
        public int getAssignationCount(int iUserId, int iProcDefId)
        {
            // Delegates to AssignationLogService; the count comes from the service.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.GetAssignationCount(iUserId, iProcDefId);
        }

        /// <summary>
        /// Gets the process asignation count.
        /// </summary>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns></returns>
        public int getProcessAssignationCount(int iUserId, int iProcId)
        {
            // Same as getAssignationCount, but the service counts by case instead of by workflow.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.GetProcessAssignationCount(iUserId, iProcId);
        }

        /// <summary>
        /// Removes the assignees from log.
        /// </summary>
        /// <param name="iUserId">The i user id.</param>
        /// <param name="iProcId">The i proc id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        public void removeAssigneesFromLog(int iUserId, int iProcId, int iTaskId, long iWorkItemId)
        {
            // Delegates to AssignationLogService with the same four arguments.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service;
            logService.RemoveAssigneesFromLog(iUserId, iProcId, iTaskId, iWorkItemId);
        }

        /// <summary>
        /// Gets the assignee from log.
        /// </summary>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public int getAssigneeFromLog(long iWorkItemId)
        {
            object objResult = null;
            int iAssignee = 0;
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Reads the user from this work item's WISTATELOG row whose idState equals the
                // fixed value in the query. If there is no such row, the result stays 0.
                StringBuilder strQuery = new StringBuilder(" SELECT idUser ");
                strQuery.Append(" FROM WISTATELOG ");
                strQuery.AppendFormat(" WHERE idWorkItem = {0} ", iWorkItemId);
                strQuery.Append(" AND idState = 4 ");

                objResult = dp.RunQueryScalar(strQuery.ToString());

                // Check whether a workitem have been assigned or not, in order to know if is copied, or aborted
                if (objResult != null && objResult != DBNull.Value)
                {
                    iAssignee = Convert.ToInt32(objResult);
                }

                return iAssignee;
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Get the qty of actives cases for users on the asignation log
        /// </summary>
        /// <param name="arUsersNonCached">list of uscrs to get the count them</param>
        /// <param name="iProcId">id of the process to look for</param>
        /// <returns>arraylist of info</returns>
        public List<AssignationUserLogInfo> getUsersProcessAssignationCount(ArrayList arUsersNonCached, int iProcId)
        {
            // Delegates to AssignationLogService, passing the ArrayList of users through
            // unchanged.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.GetUsersProcessAssignationCount(arUsersNonCached, iProcId);
        }

        /// <summary>
        /// Gets the process family ids.
        /// </summary>
        /// <param name="iProcId">The i proc id.</param>
        /// <returns></returns>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public DataTable getProcessFamilyIds(int iProcId)
        {
            StringBuilder sbQuery = new StringBuilder();
            IDataProvider dp = null;

            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Returns the case itself and its direct child cases, those whose idParentCase
                // equals iProcId. The filter looks only one level down, so children of those
                // children are not included.
                sbQuery.Append(" SELECT idCase, idParentCase ");
                sbQuery.Append(" FROM WFCASE ");
                sbQuery.Append(" WHERE idParentCase = @idCase ");
                sbQuery.Append(" OR idCase = @idCase ");
                dp.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                return dp.RunQuery(sbQuery.ToString(), "PROCFAMILY").Tables[0];
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the assignation log.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <param name="iWorkItemId">The i work item id.</param>
        /// <param name="iTaskId">The i task id.</param>
        /// <returns></returns>
        public DataTable getAssignationLog(int iCaseId, long iWorkItemId, int iTaskId)
        {
            // Gets the assignment rows from AssignationLogService and converts them to a DataTable
            // for callers that read columns by name.
            var assigneeIds = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service.GetAssignationLog(iCaseId, iWorkItemId, iTaskId);
            return AssignationUserLogInfoToDataTable(assigneeIds);
        }

        /// <summary>
        /// Builds an ASSIGNATIONLOG table with eight columns in the order in which Rows.Add below
        /// supplies the values. The column positions and the argument order of Add must stay
        /// aligned.
        /// </summary>
        private DataTable AssignationUserLogInfoToDataTable(List<AssignationUserLogInfo> listAsignation)
        {
            var dt = new DataTable("ASSIGNATIONLOG");
            dt.Columns.Add("idWorkflow", typeof(int));
            dt.Columns.Add("idCase", typeof(int));
            dt.Columns.Add("idTask", typeof(int));
            // idWorkItem is declared as long, matching the work item id type.
            dt.Columns.Add("idWorkItem", typeof(long));
            dt.Columns.Add("idUser", typeof(int));
            dt.Columns.Add("alEntryDate", typeof(DateTime));
            dt.Columns.Add("idAssignationLogType", typeof(int));
            dt.Columns.Add("fullName", typeof(string));

            listAsignation.ForEach(info =>
            {
                dt.Rows.Add(info.IdWorkflow, info.IdCase, info.IdTask, info.IdWorkItem, info.IdUser, info.AlEntryDate, info.IdAssignationLogType, info.FullName);
            });

            return dt;
        }

        /// <summary>
        /// Adds to executionlog.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="bIsInternalJob">If <code>true</code> adds the log to JOBLOG table, otherwise adds to CUSTOMJOBLOG table.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.LogException"></exception>
        public void addToExecutionLog(object iJobId, Exception ex, bool bIsInternalJob)
        {
            // bIsInternalJob chooses JOBLOG with an int job id, or CUSTOMJOBLOG with a Guid job
            // id, so iJobId must hold the matching type.
            if (bIsInternalJob)
                AddToJobLog(iJobId, ex);
            else
                AddToCustomJobLog(iJobId, ex);
        }

        /// <summary>
        /// Adds to joblog.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="ex">The exception.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.LogException"></exception>
        public void AddToJobLog(object iJobId, Exception ex)
        {
            try
            {
                using (IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    String sErrorMessage = GetExceptionMessage(ex);
                    string strQuery = "";
                    // SQL Server gets an IF EXISTS guard, and any other provider gets an
                    // Oracle-style block that counts matching jobs first. In both forms the
                    // failure row is inserted only when the job exists, so an unknown job id adds
                    // nothing and raises no error.
                    if (dp.ProviderType == EProviderType.SqlServer)
                    {
                        strQuery = "if EXISTS(SELECT 1 FROM JOB WHERE idJob = @idJob) \r\n" +
                                   "                     INSERT INTO \r\n" +
                                   "                     JOBLOG (idJob, jobExecutionDate, jobExecutionResult, jobExecutionMessage) \r\n" +
                                   "\t\t\t\t\t VALUES (@idJob, @jobExecutionDate, @jobExecutionResult, @jobExecutionMessage)";
                    }
                    else
                    {
                        strQuery = "DECLARE\r\n" +
                                   "                          aBaTmpCountVar number(10);\r\n" +
                                   "                        BEGIN\r\n" +
                                   "                            SELECT COUNT(*) INTO aBaTmpCountVar FROM JOB WHERE idJob = @idJob;\r\n" +
                                   "                            IF aBaTmpCountVar != 0 \r\n" +
                                   "                            THEN\r\n" +
                                   "                                INSERT \r\n" +
                                   "                                    INTO JOBLOG (idJob, jobExecutionDate, jobExecutionResult, jobExecutionMessage)\r\n" +
                                   "                                    VALUES(@idJob, @jobExecutionDate, @jobExecutionResult, @jobExecutionMessage);\r\n" +
                                   "                            END IF;\r\n" +
                                   "                        END;";
                    }


                    // The parameters are added after the text is chosen; both branches use the
                    // same @ names.
                    dp.AddParameter("@idJob", EDataType.Int, 0, iJobId);
                    dp.AddParameter("@jobExecutionDate", EDataType.DateTime, 0, DateTime.Now);
                    // jobExecutionResult false marks a failed run; AddToExecutionLog writes true
                    // for a successful one.
                    dp.AddParameter("@jobExecutionResult", EDataType.Boolean, 0, false);
                    dp.AddParameter("@jobExecutionMessage", EDataType.NVarChar, 4000, sErrorMessage);
                    dp.RunQuery(strQuery);
                }
            }
            catch (ProviderException pex)
            {
                // The job id is appended to the provider's message so that the LogException
                // carries it; a null id is written as the word null. Example: id 12 adds "---
                // iJobId: 12".
                string data = "--- iJobId: " + (UtilCommons.IsNull(iJobId) ? "null" : iJobId.ToString());
                throw new LogException(LogJobError, pex.Message + data, pex);
            }
        }

        private static String GetExceptionMessage(Exception ex)
        {
            String sErrorMessage = ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace;
            if (sErrorMessage.Length > 4000)
            {
                sErrorMessage = sErrorMessage.Substring(0, 4000);
            }
            return sErrorMessage;
        }

        /// <summary>
        /// Adds to CustomJobLog.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="ex">The exception.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.LogException"></exception>
        public void AddToCustomJobLog(object iJobId, Exception ex)
        {
            try
            {
                using (IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    String sErrorMessage = GetExceptionMessage(ex);
                    // There is no existence check here, unlike AddToJobLog; the Guid is inserted
                    // straight into guidJob.
                    string strQuery = "INSERT INTO \r\n" +
                                      "                                    CUSTOMJOBLOG (guidJob, jobExecutionDate, jobExecutionResult, jobExecutionMessage) \r\n" +
                                      "\t\t\t\t\t                VALUES (@idJob, @jobExecutionDate, @jobExecutionResult, @jobExecutionMessage)";
                    dp.AddParameter("@idJob", EDataType.Guid, 0, iJobId);
                    dp.AddParameter("@jobExecutionDate", EDataType.DateTime, 0, DateTime.Now);
                    dp.AddParameter("@jobExecutionResult", EDataType.Boolean, 0, false);
                    dp.AddParameter("@jobExecutionMessage", EDataType.NVarChar, 4000, sErrorMessage);
                    dp.RunQuery(strQuery);
                }
            }
            catch (ProviderException pex)
            {
                string data = "--- iJobId: " + (UtilCommons.IsNull(iJobId) ? "null" : iJobId.ToString());
                throw new LogException(LogJobError, pex.Message + data, pex);
            }
        }

        /// <summary>
        /// Adds the execution log.
        /// </summary>
        /// <param name="iJobId">The i job id.</param>
        /// <param name="iProcessId">The i process id.</param>
        /// <param name="idWorkitem">The id workitem.</param>
        /// <param name="bIsInternalJob">if set to <c>true</c> [b is internal job].</param>
        /// <param name="RpaMessage">optional message to include in the log</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.LogException"></exception>
        public void AddToExecutionLog(object iJobId, int iProcessId, long idWorkitem, bool bIsInternalJob, string RpaMessage)
        {
            // The setting DisableJobSuccessfulExecutionLog, false when it is absent, turns off
            // logging of successful runs. When the setting is true the method does nothing.
            if (!CSettingsFactory.Settings.GetBoolean("DisableJobSuccessfulExecutionLog", false))
            {
                string sActivityList = string.Empty;
                try
                {
                    using (IDataProvider dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                    {
                        // Lists the display name of the task of every work item of the case. These
                        // names, one per line, make up the log message.
                        string sQuery = string.Format(@" SELECT WORKITEM.idWorkItem, WORKITEM.idTask, TASK.tskDisplayName " +
                                                         " FROM VWBA_WFE_WORKITEM WORKITEM, TASK " +
                                                         " WHERE WORKITEM.idTask = TASK.idTask " +
                                                         " AND WORKITEM.idCase = @idCase ");
                        dp.AddParameter("@idCase", EDataType.Int, 0, iProcessId);
                        DataSet trans = dp.RunQuery(sQuery, "WORKITEM");
                        foreach (DataRow dr in trans.Tables["WORKITEM"].Rows)
                        {
                            sActivityList += dr["tskDisplayName"] + "\r\n";
                        }
                        // The activity list is capped at 4000 characters before the optional
                        // message is appended.
                        if (sActivityList.Length > 4000)
                            sActivityList = sActivityList.Substring(0, 4000);

                        sQuery = @"INSERT INTO  {0} ({1}, jobExecutionDate, jobExecutionResult, jobExecutionMessage) " +
                             " VALUES (@idJob, @jobExecutionDate, @jobExecutionResult, @jobExecutionMessage) ";

                        // The table and the id column come from bIsInternalJob, as in
                        // removeJobFromLog: JOBLOG with idJob, or CUSTOMJOBLOG with guidJob.
                        // Unlike AddToJobLog, nothing checks that the job exists.
                        sQuery = String.Format(sQuery, bIsInternalJob ? "JOBLOG" : "CUSTOMJOBLOG", bIsInternalJob ? "idJob" : "guidJob");
                        // The type of the id parameter follows the same flag: Int for internal
                        // jobs, Guid otherwise.
                        dp.AddParameter("@idJob", bIsInternalJob ? EDataType.Int : EDataType.Guid, 0, iJobId);
                        dp.AddParameter("@jobExecutionDate", EDataType.DateTime, 0, DateTime.Now);
                        dp.AddParameter("@jobExecutionResult", EDataType.Boolean, 0, true);
                        // When RpaMessage is set, the message is the activity list, then " - ",
                        // then RpaMessage; otherwise it is the list alone.
                        dp.AddParameter("@jobExecutionMessage", EDataType.NVarChar, 4000, (String.IsNullOrEmpty(RpaMessage) ? sActivityList : sActivityList + " - " + RpaMessage));
                        dp.RunQuery(sQuery);
                    }
                }
                catch (ProviderException pex)
                {
                    // The error text lists the job, case and work item ids after the provider's
                    // message, with "null" for any that UtilCommons.IsNull reports.
                    string data = "--- iJobId: " + (UtilCommons.IsNull(iJobId) ? "null" : iJobId.ToString());
                    data += " iProcessId: " + (UtilCommons.IsNull(iProcessId) ? "null" : iProcessId.ToString());
                    data += " idWorkitem: " + (UtilCommons.IsNull(idWorkitem) ? "null" : idWorkitem.ToString());
                    throw new LogException(LogJobError, pex.Message + data, pex);
                }
            }
        }

        /// <summary>
        /// Removes from joblog.
        /// </summary>
        /// <param name="idJob">The id job.</param>
        /// <param name="bIsInternalJob">If <code>true</code> removes from JOBLOG table, otherwise removes from CUSTOMJOBLOG table.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.DA.DataAccessException"></exception>
        public void removeJobFromLog(object idJob, bool bIsInternalJob)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sbQuery = new StringBuilder();
                // Removes every log row of the job from the chosen table, not only the latest one.
                sbQuery.AppendFormat(" DELETE {0} WHERE {1} = @idJob ", bIsInternalJob ? "JOBLOG" : "CUSTOMJOBLOG", bIsInternalJob ? "idJob" : "guidJob");

                // Internal job ids are bound as a 4-byte Int and custom job ids as a Guid,
                // matching the types AddToExecutionLog uses.
                if (bIsInternalJob)
                    dp.AddParameter("@idJob", EDataType.Int, 4, idJob);
                else
                    dp.AddParameter("@idJob", EDataType.Guid, 0, idJob);

                dp.RunQuery(sbQuery.ToString());
            }
            catch (ProviderException pex)
            {
                throw new PrireNor.Log.ExceptionManagement.DA.DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Gets the extended log.
        /// </summary>
        /// <param name="idCase">The id case.</param>
        /// <returns>Extended log records for the specified case.</returns>
        public List<ExtendedLogInfo> getExtendedLog(int idCase)
        {
            // Delegates to ExtendedLogService and returns its list unchanged.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ExtendedLogService>.Service.GetExtendedLog(idCase);
        }

        /// <summary>
        /// Adds to replicationLog.
        /// </summary>
        /// <param name="idReplication">The i replication id.</param>
        /// <param name="ex">The exception.</param>
        /// <exception cref="PrireNor.Log.ExceptionManagement.LogException"></exception>
        public void addToReplicationLog(Guid idReplication, Exception ex)
        {
            // JobLogService writes the failed replication; this overload passes the exception on.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
            logService.addToReplicationLog(idReplication, ex);
        }

        /// <summary>
        /// Logs the replication that was successfully run.
        /// </summary>
        /// <param name="idReplication">The id replication.</param>
        public void addToReplicationLog(Guid idReplication)
        {
            // The overload without an exception records a successful replication through the same
            // service.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
            logService.addToReplicationLog(idReplication);
        }

        /// <summary>
        /// Removes from replication log.
        /// </summary>
        /// <param name="idReplication">The replication identifier.</param>
        public void removeReplicationFromLog(Guid idReplication)
        {
            // Delegates the removal to JobLogService.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
            logService.removeReplicationFromLog(idReplication);
        }

        /// <summary>
        /// Adds to schedule log.
        /// </summary>
        /// <param name="log">The log.</param>
        public void addToScheduleLog(ScheduleLog log)
        {
            // Delegates the schedule entry to JobLogService.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
            logService.AddToScheduleLog(log);
        }

        /// <summary>
        /// Removes a job schedule from the log 
        /// </summary>
        /// <param name="log">schedule log object to remove</param>
        public void removeScheduleFromLog(ScheduleLog log)
        {
            // Delegates the removal of the schedule entry to JobLogService, passing the same
            // ScheduleLog object.
            var logService = ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service;
            logService.RemoveScheduleFromLog(log);
        }

        /// <summary>
        /// Adds to the case log the case id
        /// </summary>
        /// <exception cref="DataAccessException" />
        /// <param name="idCase">case which will be added to the case log</param>
        public void addToCaseLog(int idCase, string radNumber)
        {
            IDataProvider dp = null;
            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Adds one BAWFCASELOG row with the case id, radNumber as NVarChar(40), and the
                // application's current local time from DateTime.Now as the entry date.
                var sql = new StringBuilder(@"INSERT INTO BAWFCASELOG (idCase, radNumber, wfCaseLogEntryDate) ");
                sql.Append("VALUES(@idCase, @radNumber, @wfCaseLogEntryDate) ");
                dp.AddParameter("@idCase", EDataType.Int, 0, idCase);
                dp.AddParameter("@radNumber", EDataType.NVarChar, 40, radNumber);
                dp.AddParameter("@wfCaseLogEntryDate", EDataType.DateTime, 0, DateTime.Now);
                dp.RunQuery(sql.ToString());
            }
            catch (ProviderException pex)
            {
                throw new DataAccessException(LogDataAccessError, pex.Message, pex);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }
        }

        /// <summary>
        /// Release all class resources
        /// </summary>
        public void Dispose()
        {
        }

        #endregion Methods
    }
}
