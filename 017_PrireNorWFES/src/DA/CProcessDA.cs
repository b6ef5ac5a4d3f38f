/*
 * Reads and writes workflow case data through IDataProvider instances that each method creates
 * from CDataServiceFactory with the default configuration and disposes before returning. It covers
 * several areas: the case number and state, the dynamic property tables and their copy to closed
 * tables, the work item and rollback stacks, and ASYNCHWORKITEM rows that queue asynchronous work.
 * Most methods turn a ProviderException into a DataAccessException with ERROR_DATABASE and let
 * other exceptions pass unchanged. The private helpers getInsertNames, getInsertValues,
 * getUpdateString and getValue build literal SQL fragments from a Hashtable for setProperties.
 * Several reads try the open tables or views first and then the closed ones (WFCASE and WFCASECL),
 * so callers get a result whether the case is still running or already closed.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

// Common Dependences
using PrireNor.Defs;
using PrireNor.Commons;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;

using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Enum;

// Business Entities
using PrireNor.BusinessEntities;
using PrireNor.Log;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.UI.Util;

// WFES Dependences
using PrireNor.WFES.Definition;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.PAL.Util;
using PrireNor.Configuration;
using PrireNor.Cache;
using PrireNor.Defs.AppDomains.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrireNor.Resources;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using EAsynchWorkitemState = Prirenor.UtilCommon.Scheduler.Enum.EAsynchWorkitemState;

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// The process data access class.
    /// </summary>
    public class CProcessDA
    {
        /// <summary>
        /// Only the length of this prefix is used: getClosedPropsTableName strips that many leading
        /// characters from a property table name and puts PVAppEntityClosedPrefix in their place.
        /// Changing either constant changes which table closeProperties writes to.
        /// </summary>
        internal const string PVAppEntityPrefix = "PV";
        internal const string PVAppEntityClosedPrefix = "PVCL";
        /// <summary>
        /// Used by getInformationWFCaseByIdCase. It reads only the open WFCASE table, so a case
        /// that exists only in WFCASECL yields an empty table rather than an error.
        /// </summary>
        internal const string QueryWfcaseByIdCase = @"SELECT radNumber, 
															 CaseGUID 
													  FROM WFCASE 
													  WHERE idcase = @idCase";
		
        #region Methods

        /// <summary>
		/// Gets the null radication number for a process.
		/// </summary>
		/// <param name="iProcessId">The process identifier</param>
		/// <returns></returns>
		public string getRadicationNumber(int iProcessId)
		{
			// Starts empty but is always overwritten by the scalar's string form when the query
			// runs.
			string sRetVal = "";
            using (IDataProvider oDataProvider = CDataServiceFactory
                .getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcessId);

                // The UNION lets the number be found in the open table or in the closed table with
                // one round trip. UNION also drops duplicate rows, so a case present in both
                // tables with the same number gives a single value.
                sRetVal = oDataProvider.RunQueryScalar(@"SELECT radNumber FROM WFCASE where idcase = @idCase UNION SELECT radNumber FROM WFCASECL where idcase = @idCase").ToString();
            }

            return sRetVal;
		}

        /// <summary>
        /// Gets the information of  a process.
        /// </summary>
        /// <param name="idCase">The process identifier</param>
        /// <returns></returns>
        public DataTable getInformationWFCaseByIdCase(long idCase)
        {
            DataTable dtResult;
            using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Numeric is used here because idCase is a long, while most other methods in this
                // class bind case ids as Int.
                oDataProvider.AddParameter("@idCase", EDataType.Numeric, 0, idCase);
                // The DataSet table is named "WFCASE" by the second RunQuery argument, and the
                // same name selects it back. The caller receives that table, which may have zero
                // rows.
                dtResult = oDataProvider.RunQuery(QueryWfcaseByIdCase, "WFCASE").Tables["WFCASE"];                
            }
            return dtResult;
            
        }

		/// <summary>
		/// Sets a radication number for a process.
		/// </summary>
		/// <param name="iProcessId">The process identifier</param>
		/// <param name="sRadicationNumber">The new radication number</param>
		public void setRadicationNumber(int iProcessId, string sRadicationNumber)
		{
			try
			{
                using (IDataProvider oDataProvider = CDataServiceFactory
                    .getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    //Insert the radication number for the process
                    oDataProvider.AddParameter("@radNumber", EDataType.NVarChar, 4000, sRadicationNumber);
                    // The case id is bound as Int with size 32, while the number is NVarChar with
                    // size 4000. A value longer than the radNumber column is rejected by the
                    // database, and the catch below turns that into CaseNumberTooLongException.
                    oDataProvider.AddParameter("@idCase", EDataType.Int, 32, iProcessId);

                    // The number is set together with hasCaseNumber = 1. The affected row count is
                    // not checked, so an unknown id updates nothing and the log entry below is
                    // still written.
                    oDataProvider.RunQuery(@"UPDATE WFCASE SET radNumber=@radNumber, hasCaseNumber = 1 WHERE idCase = @idCase");
                }
				//Creation of  the log based on  the generated  number 
				CLogManager oLogManager = PrireNor.Log.CLogManager.getInstance();
				// The logger returned for LogType.CASE_LOG is cast to CaseLog. The entry is built
				// and written only after the UPDATE has run without throwing, so a failed update
				// leaves no log record.
				CaseLog oCaseLog = (CaseLog)oLogManager.getLogger(LogType.CASE_LOG);
				oCaseLog.IdCase = iProcessId;
				oCaseLog.RadNumber = sRadicationNumber;
				oLogManager.write(oCaseLog);
			}
			catch (Exception ex)
			{
				// The test matches on message text, and it covers every exception from the try
				// block, including the log write. Any message containing "truncated" becomes a
				// CaseNumberTooLongException whose text comes from the resource catalog for the
				// current thread's UI culture.
				if (ex.Message.Contains("truncated"))
				{
                    IResourceCatalog rCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
                    String message = rCatalog.GetResource(System.Threading.Thread.CurrentThread.CurrentUICulture.Name, "workportal-error-new-case-number-too-long");
					// The numeric value of DataRuleException's CASE_NUMBER_TOO_LARGE is carried
					// over by casting it to BaseApplicationException's enum type.
					throw new CaseNumberTooLongException((BaseApplicationException.ENumberError)DataRuleException.ENumberError.CASE_NUMBER_TOO_LARGE, message);
				}
				else
				{
					// Any other failure is rethrown unchanged with its original stack trace.
					// Unlike most methods here, it is not wrapped in DataAccessException.
					throw;
				}
			}
		}

		/// <summary>
		/// Adds the properties to a process
		/// </summary>
		/// <param name="iProcessId">The process identifier</param>
		/// <param name="htProperties">Properties of the process</param>
		/// <param name="sApplicationEntitySource">Application entity source to be used to save the properties</param>
		/// <returns>A IDataReader object with the properties</returns>
		public DataTable setProperties(int iProcessId, Hashtable htProperties, string sApplicationEntitySource)
		{
			try
			{
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder queryString = new StringBuilder();

                    // The table name is taken as given and put into the SQL text. Callers choose
                    // which property table is written.
                    string pvAppEntity = sApplicationEntitySource;

                    StringBuilder sqlSelect = new StringBuilder(" SELECT idCase FROM ");
                    sqlSelect.Append(pvAppEntity);
                    sqlSelect.Append(" WHERE idCase = ");
                    sqlSelect.Append(iProcessId);

                    // verify if it exists and update or insert
                    object iExists = oDataProvider.RunQueryScalar(sqlSelect.ToString());

                    if (iExists == null)
                    {
                        queryString.Append(" INSERT INTO ");
                        queryString.Append(pvAppEntity);
                        // getInsertNames and getInsertValues both enumerate the same unchanged
                        // Hashtable, so the n-th column lines up with the n-th value, and both
                        // append idCase last. For example, {amount:5, note:"a"} with id 42 gives
                        // "( amount,note,idCase) VALUES ( 5,'a',42);", with the key order being
                        // whatever the Hashtable yields.
                        queryString.Append(" ( ").Append(getInsertNames(htProperties)).Append(")");
                        queryString.Append(" VALUES ( ").Append(getInsertValues(iProcessId, htProperties)).Append(");");

                        // The write and the read-back go in one batch, so RunQuery returns the row
                        // as stored after the INSERT or UPDATE.
                        queryString.Append(" SELECT * FROM ");
                        queryString.Append(pvAppEntity);
                        queryString.Append(" WHERE idCase = @iProcessId");
                    }
                    else
                    {
                        StringBuilder updateString = new StringBuilder(getUpdateString(iProcessId, htProperties));
                        
                        // An empty Hashtable gives an empty SET list. Assigning idCase to itself
                        // keeps the UPDATE syntactically valid, so the method still returns the
                        // current row, for example " SET  idCase = 42".
                        if (updateString.Length <= 0)
                        {
                            updateString.Append(" idCase = ").Append(iProcessId);
                        }

                        queryString.Append(" UPDATE ").Append(pvAppEntity);
                        queryString.Append(" SET ").Append(updateString.ToString());
                        queryString.Append(" WHERE idCase = ").Append(iProcessId).Append(";");
                        queryString.Append(" SELECT * FROM ").Append(pvAppEntity);
                        queryString.Append(" WHERE idCase = @iProcessId");
                    }

                    // Only the trailing SELECT uses this parameter. The INSERT and UPDATE carry
                    // the id as a literal in the SQL text.
                    oDataProvider.AddParameter("@iProcessId", EDataType.Int, 4, iProcessId);
                    return oDataProvider.RunQuery(queryString.ToString(), "PROPERTY").Tables["PROPERTY"];
                }
			}
			catch (ProviderException pe)
			{
				// Only ProviderException is wrapped. Other exceptions, such as those thrown while
				// formatting values, propagate as they are.
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
			}
		}

		/// <summary>
		/// Returns the properties for the specified process
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="sApplicationEntitySource">Application entity source to be used to save the properties</param>
		/// <returns>The process properties</returns>
		public DataTable getProperties(int iProcId, string sApplicationEntitySource)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// Returns every column of the given property table for the case. The result is an
				// empty table when the case has no row there.
				StringBuilder queryString = new StringBuilder(" SELECT * FROM ");
				queryString.Append(sApplicationEntitySource);
				queryString.Append(" WHERE idCase = ").Append(iProcId);

				return oDataProvider.RunQuery(queryString.ToString(), "PROPERTY").Tables["PROPERTY"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
			}
			finally
			{
				// The provider is disposed in finally, so the connection is released whether
				// RunQuery returns or throws.
				if (oDataProvider != null)
				{
					oDataProvider.Dispose();
				}
			}
		}

		/// <summary>
		/// Copy properties from the open table to the closed table
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="sApplicationEntitySource">Application entity source to be used to save the properties</param>
		public void closeProperties(int iProcId, string sApplicationEntitySource)
		{
			IDataProvider oDataProvider = null;
			string sPropsTableName = sApplicationEntitySource;
			// The closed table name is derived before the try block. A source name shorter than
			// the two-character prefix makes Substring throw ArgumentOutOfRangeException, and that
			// exception is neither caught nor wrapped here.
			string sClosedPropsTableName = this.getClosedPropsTableName(sApplicationEntitySource);
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// The stored procedure receives both table names and the case id. These parameter
				// names carry no "@", unlike the inline queries in this class.
				oDataProvider.AddParameter("propsTableName", EDataType.NVarChar, 80, sPropsTableName);
				oDataProvider.AddParameter("closedPropsTableName", EDataType.NVarChar, 80, sClosedPropsTableName);
				oDataProvider.AddParameter("idCase", EDataType.Int, 4, iProcId);
				// delCurrentAssignee is fixed to 0 for every call from this method.
				oDataProvider.AddParameter("delCurrentAssignee", EDataType.Int, 1, 0);

                //Insert the data from properties entity from work entity to closed table
                oDataProvider.RunProc("spBA_WFE_close_properties");

                return;
			}
			catch (ProviderException pe)
			{
				// A primary key violation that names the closed table is swallowed, so closing the
				// same case twice completes without error. Every other provider failure is
				// wrapped. In both paths the finally block disposes the provider.
				if (!this.IsPKViolatedException(sClosedPropsTableName, pe))
				{
					throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
				}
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
		/// Determines if the exception is caused because a record for the table already exists
		/// </summary>
		/// <param name="sTableName">Table name</param>
		/// <param name="ex">Exception analyzed</param>
		/// <returns>True if the exception is the result of a duplicated primary key, False otherwise</returns>
		private bool IsPKViolatedException(string sTableName, Exception ex)
		{
			//ms sql error "Violation of PRIMARY KEY constraint '<index name>'. Cannot insert duplicate key in object '<table-name>'."
			string msPKViolationExceptionMessage = "violation of primary key constraint";
			// Both conditions are case-insensitive substring tests. A key violation on a table
			// whose name does not contain sTableName is not matched. For example, "Violation of
			// PRIMARY KEY constraint 'PK_A'. Cannot insert duplicate key in object
			// 'dbo.PVCLORDER'." matches when sTableName is "PVCLORDER".
			if (!string.IsNullOrEmpty(ex.Message)
				&& ex.Message.IndexOf(msPKViolationExceptionMessage, StringComparison.InvariantCultureIgnoreCase) != -1
				&& ex.Message.IndexOf(sTableName, StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				return true;
			}

			//No other exceptions
			return false;
		}

		/// <summary>
		/// Gets the taskid extracting it from the worklowRoutingStack table.
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="iTaskId">The task identifier</param>
		/// <returns>The requested task identifier</returns>
		public int getTaskIdFromTaskStack(int iProcId, int iTaskId)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// The subquery takes the highest counter among the case's stack entries whose task
				// is not iTaskId. The outer query returns the tasks of entries at or above that
				// counter, again excluding iTaskId. Example: counters 3 (task 7), 5 (task 9) and 6
				// (task 12) with iTaskId 12 give a maximum of 5, so task 9 is returned.
				StringBuilder queryString = new StringBuilder(" SELECT TASK.idTask ");
				queryString.Append(" FROM TASK, VWBA_WFE_WORKITEMCL WORKITEMCL, WORKITEMSTACK ");
				queryString.Append(" WHERE TASK.idTask = WORKITEMCL.idTask ");
				queryString.Append(" AND WORKITEMCL.idWorkItem = WORKITEMSTACK.idWorkItem ");
				queryString.Append(" AND WORKITEMSTACK.idCase = @idCase ");
				queryString.Append(" AND WORKITEMCL.idTask <> @idTask ");
				queryString.Append(" AND WORKITEMSTACK.counter >= (SELECT MAX(S.counter) ");
				queryString.Append(" FROM WORKITEMSTACK S, VWBA_WFE_WORKITEMCL W, TASK T ");
				queryString.Append(" WHERE S.idWorkItem = W.idWorkItem ");
				queryString.Append(" AND W.idTask = T.idTask ");
				queryString.Append(" AND T.idTask <> @idTask ");
				queryString.Append(" AND S.idCase = WORKITEMSTACK.idCase) ");

				oDataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
				oDataProvider.AddParameter("@idTask", EDataType.Int, 4, iTaskId);

				object oTaskId = oDataProvider.RunQueryScalar(queryString.ToString());
				// An empty result or a NULL gives 0, so callers must treat 0 as "no earlier task".
				if (oTaskId == null || oTaskId == DBNull.Value)
				{
					return 0;
				}
				// The value goes through its string form before parsing, so any numeric column
				// type that prints as an integer is accepted.
				return Int32.Parse(oTaskId.ToString());
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Gets a task from task stack
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="idTask">The task identifier</param>
		/// <returns>The task</returns>
		public DataTable getTaskFromTaskStack(int iProcId, int idTask)
		{			
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// Uses the same filter as getTaskIdFromTaskStack but returns rows instead of a
				// scalar. idWIStack identifies the stack row, and it is the key that
				// removeEntryFromTaskStack deletes by.
				StringBuilder queryString = new StringBuilder(" SELECT TASK.idTask, WORKITEMSTACK.idWIStack, TASK.idTaskType ");
				queryString.Append(" FROM TASK, VWBA_WFE_WORKITEMCL WORKITEMCL, WORKITEMSTACK ");
				queryString.Append(" WHERE TASK.idTask = WORKITEMCL.idTask ");
				queryString.Append(" AND WORKITEMCL.idWorkItem = WORKITEMSTACK.idWorkItem ");
				queryString.Append(" AND WORKITEMSTACK.idCase = @idCase ");
				queryString.Append(" AND WORKITEMCL.idTask <> @idTask ");
				queryString.Append(" AND WORKITEMSTACK.counter >= (SELECT MAX(S.counter) ");
				queryString.Append(" FROM WORKITEMSTACK S, VWBA_WFE_WORKITEMCL W, TASK T ");
				queryString.Append(" WHERE S.idWorkItem = W.idWorkItem ");
				queryString.Append(" AND W.idTask = T.idTask ");
				queryString.Append(" AND T.idTask <> @idTask ");
				queryString.Append(" AND S.idCase = WORKITEMSTACK.idCase) ");

				oDataProvider.AddParameter("@idCase", EDataType.Int, 4, iProcId);
				oDataProvider.AddParameter("@idTask", EDataType.Int, 4, idTask);
				
				return oDataProvider.RunQuery(queryString.ToString(), "STACK").Tables["STACK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Removes an entry from Task Stack
		/// </summary>
		/// <param name="iEntryId">Entry identifier</param>
		public void removeEntryFromTaskStack(int iEntryId)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				oDataProvider.AddParameter("@idWIStack", EDataType.Int, 4, iEntryId);
				// Deletes a single stack row by its own key. A key that does not exist deletes
				// nothing, and no error is raised by this method.
				oDataProvider.RunQuery(" DELETE WORKITEMSTACK "
										+ " WHERE WORKITEMSTACK.idWIStack = @idWIStack ");

				return;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Gets the last rollback point for a process
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <returns>The workitem identifier for the last rollback point</returns>
		public long getLastRollbackPoint(int iProcId)
		{
			object oWorkitemId = null;
			long idWorkitem = 0;
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				StringBuilder queryString = new StringBuilder(" SELECT ROLLBACKSTACK.idWorkItem ");
				queryString.Append(" FROM ROLLBACKSTACK ");
				queryString.AppendFormat(" WHERE ROLLBACKSTACK.idCase = {0} ", iProcId);
				// Restricting idRollbackStack to values at or above the case's maximum leaves only
				// the newest rollback row. For example, ids 10, 14 and 21 for the case yield the
				// row with id 21.
				queryString.AppendFormat(" AND ROLLBACKSTACK.idRollbackStack >= (SELECT MAX(RBS.idRollbackStack) FROM ROLLBACKSTACK RBS WHERE RBS.idCase = {0}) ", iProcId);

				oWorkitemId = oDataProvider.RunQueryScalar(queryString.ToString());

				// A case without rollback rows gives no scalar, and the method then returns 0.
				if (oWorkitemId != null && oWorkitemId != DBNull.Value)
				{
					idWorkitem = Convert.ToInt64(oWorkitemId);
				}

				return idWorkitem;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Gets the info for the last rollback point for a process
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <returns></returns>
		public DataTable getLastRollbackPointInfo(int iProcId)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
								.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// Uses the same newest-row filter as getLastRollbackPoint and also returns the
				// case and user columns. The table is empty when the case has no rollback point.
				StringBuilder queryString = new StringBuilder(" SELECT ROLLBACKSTACK.idWorkItem, ROLLBACKSTACK.idCase, ROLLBACKSTACK.idUser ");
				queryString.Append(" FROM ROLLBACKSTACK ");
				queryString.AppendFormat(" WHERE ROLLBACKSTACK.idCase = {0} ", iProcId);
				queryString.AppendFormat(" AND ROLLBACKSTACK.idRollbackStack >= (SELECT MAX(RBS.idRollbackStack) FROM ROLLBACKSTACK RBS WHERE RBS.idCase = {0}) ", iProcId);

				return oDataProvider.RunQuery(queryString.ToString(), "ROLLBACKSTACK").Tables["ROLLBACKSTACK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Gets conditional routing nodes without "TO" transition
		/// </summary>
		/// <param name="idWorkflow"></param>
		/// <returns>ArrayList <int "idTask":"/></returns>
		public ArrayList GetConditionalTasksWithoutToTransition(int idWorkflow )
		{
            // The cache key pairs the fixed region name "CTNTTO" with the workflow id as text. On
            // a hit the database is not queried at all.
            ArrayList ListIdTask = CCacheManager.OperationCache.GetData("CTNTTO",
                                                                        idWorkflow.ToString()) as ArrayList;

			if (ListIdTask == null)
			{
                IDataProvider oDataProvider = null;
				try
				{
					oDataProvider = CDataServiceFactory
						.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

					oDataProvider.AddParameter("@idWorkflow", EDataType.Int, 32, idWorkflow);
                    // The task type is fixed to 43 for this lookup.
                    oDataProvider.AddParameter("@idtasktype", EDataType.Int, 32, 43);

					StringBuilder queryString = new StringBuilder("select distinct VWBA_task.idtask ");
					queryString.Append("from VWBA_task left outer join VWBA_transition on VWBA_task.idtask = VWBA_transition.idtaskto ");
					queryString.AppendFormat("where VWBA_task.idtasktype = @idtasktype ");
					// After the left outer join, a task that no transition points to keeps a NULL
					// idtaskto. Filtering on that null therefore keeps only tasks with no incoming
					// transition in the workflow.
					queryString.AppendFormat("and idtaskto is null and VWBA_task.idworkflow = @idWorkflow");

					DataTable oTable = oDataProvider.RunQuery(queryString.ToString(), "TASKS").Tables["TASKS"];
                    // The list is created even when the query returns no rows. An empty list is
                    // therefore cached as well, and later calls return it without a query.
                    ListIdTask = new ArrayList();

                    if (oTable.Rows.Count > 0)
                    {
                        foreach (DataRow oRow in oTable.Rows)
                        {
                            ListIdTask.Add(Convert.ToInt32(oRow["idtask"]));
                        }
                    }

                    // The list is cached only after the query and conversion succeed. When a
                    // ProviderException occurs, nothing is cached and the next call queries again.
                    PrireNor.Cache.CCacheManager.OperationCache.Add("CTNTTO", idWorkflow.ToString(), ListIdTask);
				}
				catch (ProviderException pe)
				{
					throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
				}
				finally
				{
					if (oDataProvider != null)
					{
						oDataProvider.Dispose();
					}
				}
			}

            return ListIdTask;
		}

		/// <summary>
		/// Deletes the last registered rollback point for a process
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		public void disableRollback(int iProcId)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				StringBuilder queryString = new StringBuilder(" DELETE ROLLBACKSTACK ");
				queryString.AppendFormat(" WHERE ROLLBACKSTACK.idCase = {0} ", iProcId);
				// Only the newest rollback row of the case is deleted. Older rows stay, so the
				// next getLastRollbackPoint returns the previous point, or 0 when none is left.
				queryString.AppendFormat(" AND ROLLBACKSTACK.idRollbackStack >= (SELECT MAX(RBS.idRollbackStack) FROM ROLLBACKSTACK RBS WHERE RBS.idCase = {0}) ", iProcId);

				oDataProvider.RunQuery(queryString.ToString());

				return;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Updates the last rollback point for a process
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="idWorkitem">The workitem identifier</param>
		/// <param name="iUserId">The  user identifier</param>
		public void updateRollbackPoint(int iProcId, long idWorkitem, int iUserId)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
								.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// disableRollback runs first, on its own provider, and then a new row is inserted.
				// The net effect is that the newest point is replaced by this work item and user,
				// or one is simply added when the case had none. If disableRollback throws, its
				// DataAccessException is not a ProviderException, so it passes this catch and
				// nothing is inserted.
				this.disableRollback(iProcId);

				// The generated key is converted to Int32, so it must fit in an int.
				int iRollbackStackId = Convert.ToInt32(BAKeyGenerator.getKey("ROLLBACKSTACK"));
				StringBuilder queryString = new StringBuilder(" INSERT INTO ROLLBACKSTACK ");
				queryString.Append(" (idRollbackStack, idCase, idWorkItem, idUser) ");
				queryString.AppendFormat(" VALUES ({0}, {1}, {2}, {3}) ", iRollbackStackId, iProcId, idWorkitem, iUserId);

				oDataProvider.RunQuery(queryString.ToString());
				return;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Deletes a workitem
		/// </summary>
		/// <param name="iWorkItemId">The workitem identifier</param>
		public void cancelWorkItem(long iWorkItemId) 
		{
			IDataProvider oDataProvider = null;
			try 
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				oDataProvider.AddParameter("@iWorkItemId", EDataType.BigInt, 8, iWorkItemId); 
				// Rows that refer to the work item are removed first: state log, then transition
				// and assignation logs through their services, then current assignees. The
				// WORKITEM row itself is deleted last.
				oDataProvider.RunQuery(" DELETE WISTATELOG WHERE idWorkItem = @iWorkItemId ");

                var transitionLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<TransitionLogService>.Service;
				transitionLogService.DeleteTransitionLogWorkItem(iWorkItemId);

                var assignationLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<AssignationLogService>.Service;
				assignationLogService.DeleteAssignationLogWorkItem(iWorkItemId);

				// The parameter is added again before each inline statement. Keep that pairing
				// when adding or reordering statements.
				oDataProvider.AddParameter("@iWorkItemId", EDataType.BigInt, 8, iWorkItemId); 
				oDataProvider.RunQuery(" DELETE CURRENTASSIGNEE WHERE idWorkItem = @iWorkItemId "); 

				oDataProvider.AddParameter("@iWorkItemId", EDataType.BigInt, 8, iWorkItemId); 
				oDataProvider.RunQuery(" DELETE WORKITEM WHERE idWorkItem = @iWorkItemId ");  
				return; 
			}			
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe); 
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
		/// Gets the current state for a cae
		/// </summary>
		/// <param name="iProcId">The case identifier</param>
		/// <returns>The current state</returns>
		public int getProcessState(int iProcId)
		{
			object oResult = null;
			int iProcessState = 0;
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				//try from open table first
				StringBuilder queryString = new StringBuilder(" SELECT WFCASE.idCaseState ");
                queryString.Append(" FROM VWBA_WFE_WFCASE WFCASE ");
				queryString.AppendFormat(" WHERE WFCASE.idCase = @idCase ");
				oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

				// The open-case view is tried first.
				oResult = oDataProvider.RunQueryScalar(queryString.ToString());
				// When the open view has no state for the case, the same id is looked up in the
				// closed-case view.
				if (oResult == null || oResult == DBNull.Value)
				{
                    queryString = new StringBuilder(" SELECT WFCASECL.idCaseState ");
                    queryString.Append(" FROM VWBA_WFE_WFCASECL WFCASECL ");
					queryString.AppendFormat(" WHERE WFCASECL.idCase = @idCase ");
					oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

					oResult = oDataProvider.RunQueryScalar(queryString.ToString());
				}

				if (oResult != null && oResult != DBNull.Value)
				{
					// A case found in neither view returns 0.
					iProcessState = Convert.ToInt32(oResult);
				}

				return iProcessState;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Persist the properties to a process (used to create a case and open a new one)
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="dtCreationDate">The process creation date</param>
		/// <param name="dtSolutionDate">The process solution date</param>
		/// <param name="priority">The process priority level</param>
		/// <param name="severity">The process severity level</param>
		/// <param name="iProcDefId">The process definition identifier</param>
		/// <param name="iCreatorUserId">The user identifier that creates the process</param>
		/// <param name="iProcessManagerId">The process manager identifier</param>
		/// <param name="procState">The process state</param>
		/// <param name="subProcType">Subprocess type</param>
		/// <param name="iCasePath">Case path in the workflow</param>
		/// <param name="dAmount">The case amount</param>
		/// <param name="iDuration">The case duration</param>
        internal void persistProcess(int iProcId, DateTime dtCreationDate, DateTime dtSolutionDate,
							 EPriority priority, ESeverity severity, int? iProcDefId,
                             int iCreatorUserId, int iProcessManagerId, EProcessState procState, ESubProcessType subProcType,
							 DateTime dtExtendedSolutionDate, int iCasePath, decimal dAmount, int iDuration, Guid idPlan,
                             Guid? idAdhocProcess = null)
		{
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory
					.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				//update case with new definition
				StringBuilder queryString = new StringBuilder(" UPDATE WFCASE ");
				queryString.Append(" SET casCreationDate = @casCreationDate, ");
				queryString.Append(" casSolutionDate = @casSolutionDate, ");
				queryString.Append(" priority = @priority, ");
				queryString.Append(" severity = @severity, ");

				// This condition also appears where the parameters are bound. The SET column and
				// its parameter must be added together, or the statement will reference an unbound
				// @idWorkflow. The workflow column is written only for a positive definition id
				// when no plan and no ad hoc process are given.
				if (iProcDefId != null && iProcDefId > 0 && idPlan == Guid.Empty && idAdhocProcess == null)
				{
					queryString.Append(" idWorkflow = @idWorkflow, ");
				}

				queryString.Append(" idCreatorUser = @idCreatorUser, ");
				queryString.Append(" idCaseManager = @idCaseManager, ");
				queryString.Append(" idCaseState = @idCaseState, ");
				queryString.Append(" idSubProcType = @idSubProcType, ");
				queryString.Append(" idCasePath = @idCasePath, ");
				queryString.Append(" amount = @amount, ");
				// No trailing comma is written here, because the optional column below starts with
				// its own " , ".
				queryString.Append(" duration = @duration ");

                // The column is added only when extended duration is supported.
                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    queryString.Append(" , casExtEstimatedSolutionDate = @casExtEstimatedSolutionDate ");
                }
                queryString.Append(" WHERE idCase = @idCase ");
				
				oDataProvider.AddParameter("@casCreationDate", EDataType.DateTime, 0, dtCreationDate);
				oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 0, dtSolutionDate);
				oDataProvider.AddParameter("@priority", EDataType.TinyInt, 0, (int) priority);
				oDataProvider.AddParameter("@severity", EDataType.TinyInt, 0, (int) severity);
				if (iProcDefId != null && iProcDefId > 0 && idPlan == Guid.Empty && idAdhocProcess == null)
				{
					oDataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, iProcDefId);
				}

				oDataProvider.AddParameter("@idCreatorUser", EDataType.Int, 0, iCreatorUserId);
				oDataProvider.AddParameter("@idCaseManager", EDataType.Int, 0, iProcessManagerId);
                oDataProvider.AddParameter("@idCaseState", EDataType.Int, 0, ((int)procState));
                oDataProvider.AddParameter("@idSubProcType", EDataType.Int, 0, (int)subProcType);
				// This AddParameter overload takes an extra flag, here computed as iCasePath == 0.
				// The extended date below uses the same overload, with dtExtendedSolutionDate
				// equal to DateTime.MinValue as its flag.
				oDataProvider.AddParameter("@idCasePath", EDataType.Int, 0, (iCasePath == 0) ,iCasePath );
				oDataProvider.AddParameter("@amount", EDataType.Decimal, 50, dAmount);
				oDataProvider.AddParameter("@duration", EDataType.Int, 0, iDuration);

                if (CWorkflowManager.WfManager.ExtendedDurationSupported)
                {
                    oDataProvider.AddParameter("@casExtEstimatedSolutionDate", EDataType.DateTime, 0, dtExtendedSolutionDate == DateTime.MinValue, dtExtendedSolutionDate);
                }
				oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);

				oDataProvider.RunQuery(queryString.ToString());

				return;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Persist the properties of a process to be closed
		/// </summary>
		/// <param name="iProcId">The process identifier</param>
		/// <param name="dtSolutionDate">The process solution date</param>
		/// <param name="procState">The process state</param>
		/// <param name="duration">The process duration</param>
        internal void persistProcessToClose(int iProcId, DateTime dtSolutionDate, EProcessState procState, int duration)
		{
			try
			{
                // The return inside the using block still disposes the provider.
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    //update case with new definition
                    StringBuilder queryString = new StringBuilder(" UPDATE WFCASE ");
                    queryString.Append(" SET casSolutionDate = @casSolutionDate, ");
                    // In SQL Server every SET expression reads the row as it was before the
                    // update. casEstimatedSolutionDate therefore receives the previous
                    // casSolutionDate value, not @casSolutionDate. CaseClosed = 1 is what
                    // IsCaseOpen tests against.
                    queryString.Append(" CaseClosed = 1, casEstimatedSolutionDate = casSolutionDate, ");
                    queryString.Append(" idCaseState = @idCaseState, ");
                    queryString.Append(" duration = @duration ");
                    queryString.Append(" WHERE idCase = @idCase ");

                    oDataProvider.AddParameter("@casSolutionDate", EDataType.DateTime, 0, dtSolutionDate);
                    oDataProvider.AddParameter("@idCaseState", EDataType.Int, 0, ((int)procState));
                    oDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
                    oDataProvider.AddParameter("@duration", EDataType.Int, 0, duration);

                    oDataProvider.RunQuery(queryString.ToString());
                    
                    return;
                }
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
			}
		}

		/// <summary>
		/// Gets the process closed properties table name
		/// </summary>
		/// <param name="sApplicationEntitySource">Application entity source to be used to save the properties</param>
		/// <returns>The closed table name</returns>
		private string getClosedPropsTableName(string sApplicationEntitySource)
		{
			// Example: "PVORDER" loses its first two characters and becomes "PVCLORDER".
			return CProcessDA.PVAppEntityClosedPrefix + sApplicationEntitySource.Substring(CProcessDA.PVAppEntityPrefix.Length);
		}

		/// <summary>
		/// Gets the update string
		/// </summary>
		/// <param name="iProcessId">The process identifier</param>
		/// <param name="htUpdateValues">The update values</param>
		/// <returns>The update string</returns>
		private string getUpdateString(int iProcessId, Hashtable htUpdateValues)
		{
            StringBuilder oStringBuilder = new StringBuilder();
			// An empty Hashtable returns an empty string, which setProperties replaces with a
			// self-assignment of idCase.
			if (htUpdateValues.Count > 0)
			{
				IDictionaryEnumerator oEnumerator;
				oEnumerator = htUpdateValues.GetEnumerator();
				while (oEnumerator.MoveNext())
				{
                    // Each pair becomes "key=literal, ", with the value formatted by getValue.
                    // Keys are used as column names exactly as given.
                    oStringBuilder.Append(oEnumerator.Key.ToString()).Append("=")
                                  .Append(getValue(oEnumerator.Value)).Append(", ");
				}

				// Removes only the final comma and leaves a trailing space. For example, "a=1,
				// b='x', " becomes "a=1, b='x' ".
				oStringBuilder.Remove(oStringBuilder.Length - 2, 1);
			}

            return oStringBuilder.ToString();
		}

		/// <summary>
		/// Gets the insert names
		/// </summary>
		/// <param name="htInsertValues">The insert values</param>
		/// <returns>The insert string</returns>
		private string getInsertNames(Hashtable htInsertValues)
		{
			StringBuilder oStringBuilder = new StringBuilder();

			IDictionaryEnumerator oEnumerator;
			oEnumerator = htInsertValues.GetEnumerator();
			while (oEnumerator.MoveNext())
			{
				// Each key is followed by a comma, and idCase closes the list. For example, keys
				// amount and note give "amount,note,idCase".
				oStringBuilder.Append(oEnumerator.Key.ToString()).Append(",");
			}

			oStringBuilder.Append("idCase");

			return oStringBuilder.ToString();
		}

		/// <summary>
		/// Gets the insert values
		/// </summary>
		/// <param name="iProcessId">The process identifier</param>
		/// <param name="htInsertValues">The insert values</param>
		/// <returns>The insert string</returns>
		private string getInsertValues(int iProcessId, Hashtable htInsertValues)
		{
			StringBuilder oStringBuilder = new StringBuilder();

			IDictionaryEnumerator oEnumerator;
			oEnumerator = htInsertValues.GetEnumerator();
			while (oEnumerator.MoveNext())
			{
				// Values are written in the Hashtable's enumeration order, which matches
				// getInsertNames because both enumerate the same table. The process id comes last
				// to pair with idCase.
				oStringBuilder.Append(getValue(oEnumerator.Value)).Append(",");
			}

			oStringBuilder.Append(iProcessId);

			return oStringBuilder.ToString();
		}

		/// <summary>
		/// Gets the Value as the correct string
		/// </summary>
		/// <param name="oValue">The value object</param>
		/// <returns>The value as string</returns>
		private string getValue(object oValue)
		{
			// Whatever UtilCommons.IsEmpty reports as empty becomes the unquoted SQL keyword NULL.
			if (Prirenor.UtilCommon.UtilCommons.IsEmpty(oValue))
			{
				return "NULL";
			}

			string sReturn = oValue.ToString();

			// Numeric type codes are written with their ToString form and no quotes.
			switch (Type.GetTypeCode(oValue.GetType()))
			{
				case TypeCode.Empty:
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				    sReturn = oValue.ToString();
				    break;

                case TypeCode.Boolean:
					// Booleans become the literals 1 or 0 by parsing their own "True" or "False"
					// text.
					sReturn = Boolean.Parse(oValue.ToString()) ? "1" : "0";
					break;

				case TypeCode.Char:
				case TypeCode.DateTime:
				case TypeCode.String:
					// Text, characters and dates are wrapped in single quotes, with each embedded
					// quote doubled. For example, it's becomes 'it''s'. Dates use the current
					// culture's ToString form.
					sReturn = String.Format("'{0}'", oValue.ToString().Replace("'", "''"));
					break;

				default:
					// Any other type, such as a Guid, is quoted the same way as text.
					sReturn = String.Format("'{0}'", oValue.ToString().Replace("'", "''"));
					break;
			}

			return sReturn;
		}
		
		/// <summary>
		/// Gets the case abortion reason (if its exists)
		/// </summary>
		/// <param name="iProcId">The case identifier</param>
		/// <returns>The case abortion reason</returns>
		public string getAbortReason(int iProcId)
		{
			object oResult = null;
			string sReason = null;
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				StringBuilder queryString = new StringBuilder(" SELECT abortReason ");
				queryString.Append(" FROM WFCASEABORTREASON ");
				queryString.Append(" WHERE idCase = @iProcId ");
				oDataProvider.AddParameter("@iProcId", EDataType.Int, 4, iProcId);
				
				// Returns null when the case has no abort reason row or the stored reason is NULL.
				oResult = oDataProvider.RunQueryScalar(queryString.ToString());
				if (oResult != null && oResult != DBNull.Value)
				{
					sReason = oResult.ToString();
				}
                return sReason;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
        /// Gets the case abortion reason (if its exists)
        /// </summary>
        /// <param name="guid">The case unique identifier</param>
        /// <returns>The case abortion reason</returns>
        public string getAbortReason(Guid guid)
        {
            object oResult = null;
            string sReason = null;
            IDataProvider oDataProvider = null;
            try
            {
                oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder queryString = new StringBuilder(" SELECT abortReason ");
                queryString.Append(" FROM WFCASEABORTREASON ");
                // The GUID is resolved to a case id through the open WFCASE table only. If several
                // rows match, the scalar takes the first value returned.
                queryString.Append(" WHERE idCase in (SELECT idCase FROM wfcase WHERE caseguid = @caseguid) ");
                oDataProvider.AddParameter("@caseguid", EDataType.Guid, 0, guid);

                oResult = oDataProvider.RunQueryScalar(queryString.ToString());
                if (oResult != null && oResult != DBNull.Value)
                {
                    sReason = oResult.ToString();
                }
                return sReason;
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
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
		/// Gets the case path identifier corresponding to the input path
		/// </summary>
		/// <param name="sPath">The process path text</param>
		/// <returns>The path identifer</returns>
		public int getIdCasePath(string sPath)
		{
			int iPathId = 0;
			object oResult = null;
			IDataProvider oDataProvider = null;
			try
			{
				oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				StringBuilder queryString = new StringBuilder(" SELECT idCasePath ");
 				// Both sides are upper-cased, so the path name match ignores letter case. sPath
 				// must not be null, because ToUpper is called on it before the query.
 				queryString.Append(" FROM CASEPATH WHERE upper(PathName) = @pathName ");
				oDataProvider.AddParameter("@pathName", EDataType.NVarChar, 0, sPath.ToUpper());
				oResult = oDataProvider.RunQueryScalar(queryString.ToString());
				if (oResult != null && oResult != DBNull.Value)
				{
					iPathId = Convert.ToInt32(oResult);
				}
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
			}
			finally
			{
				if (oDataProvider != null)
				{
					oDataProvider.Dispose();
				}
			}
			// Returns 0 when no path with that name exists.
			return iPathId;
		}

        #region Asynch dispatcher


        public DataTable getProcessAsynchExecutions(int idCase)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder queryString = new StringBuilder("SELECT ASYNCHWORKITEM.* ");
                    queryString.Append(" FROM ASYNCHWORKITEM ");
                    // Returns every ASYNCHWORKITEM column for the case's rows in any state other
                    // than Proccessed, so both pending rows and rows with other states are
                    // included.
                    queryString.Append(" WHERE idCase = @idCase and awState <> @awState");

                    oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);

                    return oDataProvider.RunQuery(queryString.ToString(), "ASYNCHPENDING").Tables["ASYNCHPENDING"];
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        public DataTable getProcessAsynchExecutions(string radNumber)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder queryString = new StringBuilder("SELECT ASYNCHWORKITEM.* ");
                    // The case is found by its number through the open-case view. Cases that exist
                    // only in closed tables return no rows.
                    queryString.Append(" FROM VWBA_WFE_WFCASE WFCASE INNER JOIN ASYNCHWORKITEM ON WFCASE.idCase = ASYNCHWORKITEM.idCase  ");
                    queryString.Append(" WHERE WFCASE.radNumber = @radNumber and awState <> @awState");

                    oDataProvider.AddParameter("@radNumber", EDataType.NVarChar, 0, radNumber);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);

                    return oDataProvider.RunQuery(queryString.ToString(), "ASYNCHPENDING").Tables["ASYNCHPENDING"];
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        internal List<long> GetRelatedWorkitemFromProcessAsynchExecutions(String radNumber)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    var queryString = "SELECT ASYNCHWORKITEM.idWorkitem " + 
                                      " FROM VWBA_WFE_WFCASE WFCASE " + 
                                      " INNER JOIN ASYNCHWORKITEM ON WFCASE.idCase = ASYNCHWORKITEM.idCase " +
                                      " WHERE WFCASE.radNumber = @radNumber and awState <> @awState";

                    oDataProvider.AddParameter("@radNumber", EDataType.NVarChar, 0, radNumber);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);

                    var pendingWorkitemAsynch = oDataProvider.RunQuery(queryString, "ASYNCHPENDING").Tables["ASYNCHPENDING"];
                    var pendingWorkitemAsynchList = new List<long>();
                    foreach (DataRow item in pendingWorkitemAsynch.Rows)
                    {
                        // A NULL idWorkitem is added as 0 rather than skipped, so the list has one
                        // entry per matching row.
                        pendingWorkitemAsynchList.Add(Prirenor.UtilCommon.UtilCommons.NullToLong(item["idWorkitem"], 0L));
                    }
                    
                    return pendingWorkitemAsynchList;
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        public long createAsynchWorkitem(long idWorkitem, int idTask, long idCase, EAsynchWorkitemState eState)
        {
            long newId = 0;
            
            // Soluci贸n especial para evitar el error 2601.
            // Due to workitem created from web portal, isnt created yet, the insert can be executed timely.
            // So, it will avoid duplciate key error, waiting while someone else tries again. Trying until process the record 
            bool isProcessDone = false;

            try
            {
                // The loop ends only when an insert succeeds. Any caught failure leads to another
                // attempt with a new key.
                while (!isProcessDone)
                {
                    try
                    {
                        using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                        {
                            var queryString = " INSERT INTO ASYNCHWORKITEM( idAsynchWorkitem, idWorkitem, idTask, idCase, awState)" +
                                              "  VALUES (@idAsynchWorkitem, @idWorkitem, @idTask, @idCase, @awState)";

                            // A new key is drawn on every attempt, so a retry after a key
                            // collision uses a different idAsynchWorkitem. Keys drawn by failed
                            // attempts remain unused.
                            newId = BAKeyGenerator.getKey("ASYNCHWORKITEM");
                            oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, newId);
                            oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                            oDataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                            oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                            oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)eState);

                            oDataProvider.RunQuery(queryString);

                            isProcessDone = true;
                        }
                    }
                    catch (ProviderException pe) when ((pe.Message != null) && (!(pe.Message.IndexOf ("ASYNCHWORKITEM_PK", StringComparison.OrdinalIgnoreCase) < 0)))
                    {
                    }
                    catch (Exception ex)
                    {
                        // A ProviderException whose message mentions ASYNCHWORKITEM_PK is caught
                        // by the filtered clause above and dropped without logging. Every other
                        // exception lands here, is written to the event log, and the loop tries
                        // again.
                        RegisterEventLog(ex);
                    }
                }  
                
                // Returns the key of the attempt that succeeded.
                return newId;
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        public long createUniqueAsynchWorkitem(long idWorkitem, int idTask, long idCase, EAsynchWorkitemState eState)
        {
            long newId = 0;
            // Soluci贸n especial para evitar el error 2601.
            // Due to workitem created from web portal, isnt created yet, the insert can be executed timely.
            // So, it will avoid duplciate key error, waiting while someone else tries again. Trying until process the record 
            bool isProcessDone = false;

            try
            {
                while (!isProcessDone)
                {
                    try
                    {
                        using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                        {
                            // Modificaci贸n para solucionar caso en que se estaban creando m谩s de 2 asincr贸nicos en el mismo caso con la misma tarea.
                            // Si ya existe, no se crea, y si no existe, lo crea.
                            // Este comportamiento se puede generar de manera sincr贸nica (dos hilos al tiempo ingresando a la misma tarea) o asincr贸nica (dos dispatchers al tiempo ingresando a la misma tarea).
                            // Se decidi贸 usar MERGE con serializable y ROWLOCK para asegurar que no se presenten bloqueos.
                            // Referencia s:
                            // https://dba.stackexchange.com/questions/192136/insert-only-if-row-doesnt-exist-sql-server
                            // https://stackoverflow.com/questions/1007697/how-to-insert-only-if-not-existing-without-race-conditions-in-sql-server
                            // https://sqlperformance.com/2013/01/t-sql-queries/lookup-upserts-and-read-committed-serializable
                            var queryString = " MERGE ASYNCHWORKITEM WITH (SERIALIZABLE, ROWLOCK) AS AW" +
                                              " USING (VALUES (@idAsynchWorkitem, @idWorkitem, @idTask, @idCase, @awState)) AS V (idAsynchWorkitem, idWorkitem, idTask, idCase, awState)" +
                                              " ON V.idCase = AW.idCase AND V.idTask = AW.idTask" +
                                              " WHEN NOT MATCHED THEN " +
                                              " INSERT (idAsynchWorkitem, idWorkitem, idTask, idCase, awState)" +
                                              "  VALUES (V.idAsynchWorkitem, V.idWorkitem, V.idTask, V.idCase, V.awState);";

                            newId = BAKeyGenerator.getKey("ASYNCHWORKITEM");
                            oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, newId);
                            oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                            oDataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                            oDataProvider.AddParameter("@idCase", EDataType.BigInt, 0, idCase);
                            oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)eState);

                            oDataProvider.RunQuery(queryString);

                            isProcessDone = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike createAsynchWorkitem, this method has no key-violation filter.
                        // Every exception is logged and the MERGE is retried with a fresh key.
                        RegisterEventLog(ex);
                    }
                }

                return newId;
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        private void RegisterEventLog(Exception ex)
        {
            // The exception text produced by UtilServer.ExtractException is written as an error
            // under the scheduler service name.
            string msgError = UtilServer.ExtractException(ex);

            var eventLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service;
            eventLogService.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), msgError);
        }

        /// <summary>
        /// Creates an asynchronous execution for an Offline case creation
        /// </summary>
        /// <param name="idWFClass">The process class identifier</param>
        /// <param name="awCaseCreationContext">The serialized case creation context</param>
        /// <param name="idWorkflow">The workflow identifier</param>
        /// <returns></returns>
        public long createAsynchWorkitemOffLine(int idWFClass, byte[] awCaseCreationContext, int idWorkflow)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    StringBuilder queryString = new StringBuilder("");
                    queryString.Append(" INSERT INTO ASYNCHWORKITEM( idAsynchWorkitem, idWorkitem, idTask, idCase, awState, idWFClass, awCaseCreationContext,idWorkflow) ");
                    queryString.Append(" VALUES (@idAsynchWorkitem, @idWorkitem, @idTask, @idCase, @awState, @idWFClass, @awCaseCreationContext, @idWorkflow)");

                    long newId = BAKeyGenerator.getKey("ASYNCHWORKITEM");
                    oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, newId);
                    // An offline creation has no work item, task or case yet, so all three are
                    // stored as DBNull. The row starts in the Created state.
                    oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, System.DBNull.Value);
                    oDataProvider.AddParameter("@idTask", EDataType.Int, 0, System.DBNull.Value);
                    oDataProvider.AddParameter("@idCase", EDataType.Int, 0, System.DBNull.Value);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Created);
                    oDataProvider.AddParameter("@idWFClass", EDataType.Int, 0, idWFClass);
                    // The parameter size is the byte length of the context. A null array throws
                    // before any SQL runs.
                    oDataProvider.AddParameter("@awCaseCreationContext", EDataType.Image, awCaseCreationContext.Length, awCaseCreationContext);
                    oDataProvider.AddParameter("@idWorkflow", EDataType.Int, 0, idWorkflow);
                    oDataProvider.RunQuery(queryString.ToString());
                    return newId;
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        public void deleteAsynchExecution(long idWorkitem)
        {
            // Runs the statement through WFEDataExtensions.ExecuteQueryAndProcessException with
            // ERROR_DATABASE. Rows are not removed but marked, so the readers in this class that
            // filter out Proccessed stop returning them.
            WFEDataExtensions.ExecuteQueryAndProcessException(
                (_oDataProvider) =>
                {
                    string queryString = "UPDATE ASYNCHWORKITEM " +
                                " SET awEnabled = @awEnabled, " +
                                " awState = @awState, " +
                                " awProcessing = @awProcessing " +
                                " WHERE idWorkitem = @idWorkitem";


                    // Marks the row disabled, not processing and Proccessed in one statement, for
                    // every row of the work item.
                    _oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);
                    _oDataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                    _oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                    _oDataProvider.RunQuery(queryString);
                },
                DataAccessException.ENumberError.ERROR_DATABASE
                );
        }

        public DataRow getAsynchExecutionByWorkitem(long idWorkitem)
        {
            return WFEDataExtensions.ExecuteQueryAndProcessException<DataRow>(
                    (_oDataProvider) =>
                    {
                        string queryString = "SELECT * " +
                                             " FROM	ASYNCHWORKITEM" +
                                             " WHERE idWorkitem = @idWorkitem AND " +
                                             " awState != @awState";


                        _oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                        _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);

                        DataTable dtAsynchWorkitems = _oDataProvider.RunQuery(queryString.ToString(), "ASYNCHWORKITEM").Tables["ASYNCHWORKITEM"];

                        // Only the first matching row is returned, and null means no row in a
                        // state other than Proccessed.
                        if (dtAsynchWorkitems.Rows.Count > 0)
                        {
                            return dtAsynchWorkitems.Rows[0];
                        }

                        return null;
                    },
                    DataAccessException.ENumberError.ERROR_DATABASE
                );
        }

        internal void deleteAsynchExecutionsByCase(string radNumber)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    string _query = "UPDATE ASYNCHWORKITEM " +
                                " SET awEnabled = @awEnabled, " +
                                " awState = @awState, " +
                                " awProcessing = @awProcessing " +
                                " WHERE idCase IN (SELECT idCase FROM WFCASE WHERE radNumber = @radNumber UNION SELECT idCase FROM WFCASECL WHERE radNumber = @radNumber)";

                    oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);
                    oDataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                    oDataProvider.AddParameter("@radNumber", EDataType.NVarChar, 0, radNumber);
                    oDataProvider.RunQuery(_query);
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        internal void deleteAsynchExecutionsByCase(int idCase)
        {
            try
            {
                using (IDataProvider oDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
                {
                    string _query = "UPDATE ASYNCHWORKITEM " +
                                " SET awEnabled = @awEnabled, " +
                                " awState = @awState, " +
                                " awProcessing = @awProcessing " +
                                " WHERE idCase = @idCase";

                    oDataProvider.AddParameter("@awEnabled", EDataType.Boolean, 0, false);
                    oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);
                    oDataProvider.AddParameter("@awProcessing", EDataType.Boolean, 0, false);
                    oDataProvider.AddParameter("@idCase", EDataType.BigInt, 0, idCase);
                    oDataProvider.RunQuery(_query);
                }
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(DataAccessException.ENumberError.ERROR_DATABASE, pe.Message, pe);
            }
        }

        #region (Children cases Loop)
        public long createAsynchSubProcess(long idWorkitem, int idTask, int idCase, byte[] subProcessContext, EAsynchWorkitemState eState)
        {
            return WFEDataExtensions.ExecuteQueryAndProcessException<long>(
                (_oDataProvider) =>
                {
                    string _query = " INSERT INTO ASYNCHWORKITEM( idAsynchWorkitem, idWorkitem, idTask, idCase, awState, bAsynchSubProcess, awSubProcessContext)" +
                                      "  VALUES (@idAsynchWorkitem, @idWorkitem, @idTask, @idCase, @awState, @bAsynchSubProcess, @awSubProcessContext)";

                    long newId = BAKeyGenerator.getKey("ASYNCHWORKITEM");
                    _oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, newId);
                    _oDataProvider.AddParameter("@idWorkitem", EDataType.BigInt, 0, idWorkitem);
                    _oDataProvider.AddParameter("@idTask", EDataType.Int, 0, idTask);
                    _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)eState);
                    // bAsynchSubProcess is set to true, and the serialized context travels in
                    // awSubProcessContext. The parameter size is the byte length of
                    // subProcessContext, which must not be null.
                    _oDataProvider.AddParameter("@bAsynchSubProcess", EDataType.Boolean, 0, true);
                    _oDataProvider.AddParameter("@awSubProcessContext", EDataType.Image, subProcessContext.Length, subProcessContext);

                    _oDataProvider.RunQuery(_query);

                    // The generated key is returned through ExecuteQueryAndProcessException as the
                    // method's result.
                    return newId;
                },
                DataAccessException.ENumberError.ERROR_DATABASE
                );
        }

        public DataRow getAsynchExecution(long idAsynchWorkitem)
        {
            return WFEDataExtensions.ExecuteQueryAndProcessException<DataRow>(
                   (_oDataProvider) =>
                   {
                       string queryString = "SELECT * " +
                                            " FROM	ASYNCHWORKITEM" +
                                            " WHERE idAsynchWorkitem = @idAsynchWorkitem AND " +
                                            " awState != @awState";


                       _oDataProvider.AddParameter("@idAsynchWorkitem", EDataType.BigInt, 0, idAsynchWorkitem);
                       _oDataProvider.AddParameter("@awState", EDataType.Int, 0, (int)EAsynchWorkitemState.Proccessed);

                       // Looks the row up by its own key. The filter on Proccessed hides rows that
                       // deleteAsynchExecution or deleteAsynchExecutionsByCase have marked.
                       DataTable dtAsynchWorkitems = _oDataProvider.RunQuery(queryString.ToString(), "ASYNCHWORKITEM").Tables["ASYNCHWORKITEM"];

                       if (dtAsynchWorkitems.Rows.Count > 0)
                       {
                           return dtAsynchWorkitems.Rows[0];
                       }

                       return null;
                   },
                   DataAccessException.ENumberError.ERROR_DATABASE
               );
        }

        internal bool IsCaseOpen(long idCase)
        {
            return WFEDataExtensions.ExecuteQueryAndProcessException<bool>(
                (_oDataProvider) =>
                {
                    // Only the open WFCASE table is checked, and only for CaseClosed = 0. A case
                    // that is missing or marked closed counts as not open.
                    string _query = "SELECT COUNT(1) FROM WFCASE WHERE idCase = @idCase AND CaseClosed = 0 ";

                    _oDataProvider.AddParameter("@idCase", EDataType.Int, 0, idCase);
                    object cnt = _oDataProvider.RunQueryScalar(_query);
                    int cntInt;
                    // The count is parsed from its string form, and any NULL or unparsable value
                    // yields false.
                    return (cnt != null && cnt != System.DBNull.Value && int.TryParse(cnt.ToString(), out cntInt) && cntInt > 0);
                },
                DataAccessException.ENumberError.ERROR_DATABASE
               );
        }
        #endregion

        #endregion

        /// <summary>
        /// Holds no resources, because each method creates and disposes its own provider.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
