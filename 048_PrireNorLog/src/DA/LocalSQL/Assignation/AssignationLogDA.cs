/*
 * Reads and writes the ASSIGNATIONLOG table, which records which user was tied to which workflow,
 * case, task and work item under which log type. Each public method that touches the database
 * opens its own data provider from the default configuration inside a using block. It adds named
 * parameters, runs its SQL or stored procedure, and lets the provider be disposed on exit, so no
 * state is kept between calls. Query results come back as DataTables whose rows pass through
 * private pairs of helpers, a list builder and an element builder, into AssignationLogInfo or
 * AssignationUserLogInfo objects. DBNull columns become 0, an empty string or the current time.
 * Two counting methods widen a case id to its family of parent and child cases before filtering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using Prirenor.Interfaces.AssignationLog;
using LogLoggers = PrireNor.Log.Loggers;
using DataAccess = PrireNor.Log.ExceptionManagement.DA;

namespace PrireNor.Log.DA.LocalSQL.Assignation
{
	/// <summary>
	/// Data-access implementation of the assignation log service; it declares no fields, so
	/// instances carry no state and each call is independent.
	/// </summary>
	public class AssignationLogDA : LogLoggers.Assignation.AssignationLogService, ILoggerService
	{
		/// <summary>
		/// Adds a new assignation log record
		/// </summary>
		/// <param name="idWorkflow"></param>
		/// <param name="idCase"></param>
		/// <param name="idTask"></param>
		/// <param name="idWorkItem"></param>
		/// <param name="idUser"></param>
		/// <param name="dtEntryDate"></param>
		/// <param name="assignationLogType"></param>
		public void AddToAssignationLog( int idWorkflow, int idCase, int idTask, Int64 idWorkItem,
          int idUser, DateTime dtEntryDate, EAssignationLogType assignationLogType )
		{
            // Parameters added below are handed to the stored procedure run on this same provider,
            // so they must all be added before RunProc.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
           
                dataProvider.AddParameter("idWorkflow", EDataType.Int, 4, idWorkflow);
				dataProvider.AddParameter("idCase", EDataType.Int, 4, idCase);
				dataProvider.AddParameter("idTask", EDataType.Int, 4, idTask);
				// Work item ids are Int64 and go in as a Decimal parameter here and in every other
				// work item filter of this class.
				dataProvider.AddParameter("idWorkItem", EDataType.Decimal, 8, idWorkItem);
				dataProvider.AddParameter("idUser", EDataType.Int, 4, idUser);
				// The log type goes in as an Int parameter, the same idAssignationLogType column
				// that the read and delete methods filter on.
				dataProvider.AddParameter("idAssignationLogType", EDataType.Int, 4, assignationLogType);

				// The provider is disposed when the using block ends, whether RunProc returns or
				// throws.
				dataProvider.RunProc("spBA_WFE_add_to_assignationlog");
			}
		}

        /// <summary>
        /// Multi-user form of AddToAssignationLog: instead of one user id, it passes a text clause
        /// naming users to a separate stored procedure, with the same case, task, work item and log
        /// type keys.
        /// </summary>
        public void AddToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, Int64 iWorkItemId, 
          string sUsersClause, DateTime dtEntryDate, EAssignationLogType assignationLogType)
		{
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
           
                dataProvider.AddParameter("idWorkflow", EDataType.Int, 4, iProcDefId);
				dataProvider.AddParameter("idCase", EDataType.Int, 4, iProcId);
				dataProvider.AddParameter("idTask", EDataType.Int, 4, iTaskId);
				dataProvider.AddParameter("idWorkItem", EDataType.Decimal, 8, iWorkItemId);
                // The users clause is sent as a Text parameter of declared size 1000; this method
                // does not inspect or validate its contents.
                dataProvider.AddParameter("idUsersClause", EDataType.Text, 1000, sUsersClause);
				dataProvider.AddParameter("idAssignationLogType", EDataType.Int, 4, assignationLogType);

                dataProvider.RunProc("spBA_WFE_add_to_assiglog_mu");
			}
		}


		/// <summary>
		/// Check if there's records of SendingBackToRadicadorByAssignee type
		/// </summary>
		/// <param name="iProcessId"></param>
		public bool GetSkippedAssignationsFlag ( int iProcessId )
		{
         // Counts the case's rows of the SendingBackToRadicadorByAssignee type; any count above
         // zero yields true, so a case with no such rows, or no rows at all, returns false.
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
            string queryStr = " SELECT count(*) FROM ASSIGNATIONLOG WHERE idCase = @iProcessId and idAssignationLogType = @iLogType ";
		      dataProvider.AddParameter ( "@iProcessId", EDataType.Int, 4, iProcessId );
		      dataProvider.AddParameter ( "@iLogType", EDataType.Int, 4, Convert.ToInt32 ( EAssignationLogType.SendingBackToRadicadorByAssignee ) );

            int numRecords = Convert.ToInt32 ( dataProvider.RunQueryScalar ( queryStr.ToString ( ) ) );
            return ( numRecords > 0 );         
         }
		}
		/// <summary>
		/// Obtains a list of users who have participated in a determined process
		/// </summary>
		/// <param name="iProcessId"></param>
		/// <returns></returns>
      public List<AssignationLogInfo> GetPastAssignees(int iProcessId)
		{
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
            // DISTINCT makes each user appear once, however many log rows they have on the case;
            // rows of any log type and any task count.
            string queryStr = " SELECT DISTINCT idUser FROM ASSIGNATIONLOG  WHERE idCase = @iProcessId ";
			    dataProvider.AddParameter ( "@iProcessId", EDataType.Int, 4, iProcessId );

            // Only idUser is selected, so the mapped AssignationLogInfo objects carry just IdUser.
            DataTable dt = dataProvider.RunQuery ( queryStr.ToString ( ), "ASSIGNEE" ).Tables["ASSIGNEE"];
			    return GetPastAssigneesList ( dt.Rows );
         }
		}
		/// <summary>
		/// Obtains the Ids of the users who have been assigned to a work item
		/// This method is useful in backsending scenarios in which the back sendings goes to the assignee
		/// that iniciated the activity
		/// </summary>
		/// <param name="iProcId"></param>
		/// <param name="iTaskId"></param>
		/// <returns></returns>
      public List<AssignationLogInfo> GetAssigneeIdsFromLog(int iProcId, int iTaskId)
		{
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
            // No DISTINCT here, unlike GetPastAssignees: a user with several rows for this case
            // and task appears once per row, across every log type and work item of that task.
            string logQueryStr = " SELECT idUser FROM ASSIGNATIONLOG WHERE idTask = @iTaskId AND idCase = @iProcId ";
            dataProvider.AddParameter ( "@iProcId", EDataType.Int, 4, iProcId );
         dataProvider.AddParameter ( "@iTaskId", EDataType.Int, 4, iTaskId );

            DataTable dt = dataProvider.RunQuery ( logQueryStr.ToString ( ), "ASSIGNATIONLOG" ).Tables["ASSIGNATIONLOG"];
			    return GetPastAssigneesList ( dt.Rows );
         }
		}
		/// <summary>
		/// Generates a list of past assignees
		/// </summary>
		/// <param name="rows"></param>
		/// <returns></returns>
      private List<AssignationLogInfo> GetPastAssigneesList(DataRowCollection rows)
		{
         // Builds the list in row order; an empty row collection yields an empty list, never null.
         List<AssignationLogInfo> PastAssigneesList = new List<AssignationLogInfo> ( );
			foreach ( DataRow dr in rows )
			{
				PastAssigneesList.Add ( GetPastAssigneesElem ( dr ) );
			}
         return PastAssigneesList;
		}
		/// <summary>
		/// Generates the past assignees object from the row
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
      private AssignationLogInfo GetPastAssigneesElem(DataRow row)
		{
			// A DBNull idUser becomes 0, so callers may see user id 0 in the list.
			return new AssignationLogInfo
					   {
						   IdUser = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"]))
					   };
		}

      /// <summary>
      /// Gets the assignation log for the case
      /// </summary>
      /// <param name="iCaseId"></param>
      /// <param name="iWorkItemId"></param>
      /// <param name="iTaskId">This parameter is used to retrieve the assignation log for a
      /// particular task in the family</param>
      /// <returns></returns>
      public List<AssignationUserLogInfo> GetAssignationLog(int iCaseId, Int64 iWorkItemId, int iTaskId)
		{
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
            // The statement is built piece by piece because the case, work item and task filters
            // are optional; each filter's clause and its parameter are added together, so the text
            // and the parameter set stay in step.
            StringBuilder AssignationLogStr = new StringBuilder ( );
			    AssignationLogStr.Append ( "SELECT ASSIGNATIONLOG.*, WFUSER.fullName ");
			    AssignationLogStr.Append ( " FROM ASSIGNATIONLOG, WFUSER ");
			    // Implicit inner join with WFUSER: log rows whose user has no WFUSER record are
			    // left out, and fullName comes from the user table.
			    AssignationLogStr.Append ( " WHERE ASSIGNATIONLOG.idUser = WFUSER.idUser ");

			    // Zero means no filter, and with all three arguments zero the whole log for every
			    // case is returned. Example: (42, 0, 7) adds AND idCase = @idCase AND idTask =
			    // @iTaskId.
			    if ( iCaseId != 0 )
			    {
				    AssignationLogStr.Append ( " AND idCase = @idCase " );
				    dataProvider.AddParameter ( "@idCase", EDataType.Int, 4, iCaseId );
            }

			    if ( iWorkItemId != 0 )
			    {
				    AssignationLogStr.Append ( " AND idWorkItem = @iWorkItemId " );
				    dataProvider.AddParameter ( "@iWorkItemId", EDataType.Decimal, 8, iWorkItemId );
			    }
			    // To retrieve a specific task of the family
			    if( iTaskId != 0)
			    {
				    AssignationLogStr.Append ( "  AND idTask = @iTaskId ");
				    dataProvider.AddParameter ( "@iTaskId", EDataType.Int, 4, iTaskId );
			    }

			    // Sorting by case, work item and log type keeps each work item's rows together in
			    // the returned list.
			    AssignationLogStr.Append (
				    " ORDER BY ASSIGNATIONLOG.idCase, ASSIGNATIONLOG.idWorkItem, ASSIGNATIONLOG.idAssignationLogType" );
			    // The table is read by index 0 here, while most other methods look it up by the
			    // name passed to RunQuery.
			    DataTable dt =
				    dataProvider.RunQuery ( AssignationLogStr.ToString ( ), "ASSIGNATIONLOG" ).Tables[0];

            return GetAssignationLogList ( dt.Rows );
         }
		}

		/// <summary>
		/// Generates an formatted list of the activity log
		/// </summary>
		/// <param name="rows"></param>
		/// <returns></returns>
      private List<AssignationUserLogInfo> GetAssignationLogList(DataRowCollection rows)
		{
         // Same row-order mapping as GetPastAssigneesList, but each row goes through
         // GetAssignationLogElem, which needs the fullName column from the WFUSER join.
         List<AssignationUserLogInfo> AssignationLog = new List<AssignationUserLogInfo> ( );

			foreach (DataRow dr in rows)
			{
				AssignationLog.Add(GetAssignationLogElem(dr));
			}

         return AssignationLog;
		}

		/// <summary>
		/// Converts from a row an activity log elem object with the data of the row
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
      private AssignationUserLogInfo GetAssignationLogElem(DataRow row)
		{
			// Every column is read by name, so the query must return all of them. A DBNull
			// alEntryDate becomes DateTime.Now, which makes a missing date look like the moment of
			// reading; other nulls become 0 or String.Empty.
			return new AssignationUserLogInfo
					   {
						   IdWorkflow = (row["idWorkflow"] is DBNull ? 0 : Convert.ToInt32(row["idWorkflow"])),
						   IdCase = (row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"])),
						   IdTask = (row["idTask"] is DBNull ? 0 : Convert.ToInt32(row["idTask"])),
						   IdWorkItem = (row["idWorkItem"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItem"])),
						   IdUser = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])),
						   AlEntryDate = (row["alEntryDate"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["alEntryDate"])),
						   IdAssignationLogType = (row["idAssignationLogType"] is DBNull ? 0 : Convert.ToInt32(row["idAssignationLogType"])),
						   FullName = (row["fullName"] is DBNull ? String.Empty : Convert.ToString(row["fullName"]))
					   };
		}

      /// <summary>
      /// Obtiene el log de asignaciòn del activador
      /// </summary>
      /// <param name="activator"></param>
      /// <param name="assignee"></param>
      /// <returns></returns>
      public List<AssignationUserLogInfo> GetActivatorAssigLog(EAssignationLogType activator, EAssignationLogType assignee)
		{
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
            // Self-join of the log: ACTIVATORASSIGLOG rows are of the activator type, and
            // ASSIGNATIONLOG rows are of the assignee type on the same case, work item and task
            // but for a different user. DISTINCT returns each activator once per case, task and
            // work item, however many assignees matched. Example: activator 5 with assignees 8 and
            // 9 on one work item gives one row, for user 5.
            StringBuilder queryStr = new StringBuilder("SELECT DISTINCT ACTIVATORASSIGLOG.idUser, ACTIVATORASSIGLOG.idCase, ACTIVATORASSIGLOG.idTask, ACTIVATORASSIGLOG.idWorkitem ");
			    queryStr.Append(" FROM ASSIGNATIONLOG ACTIVATORASSIGLOG INNER JOIN ASSIGNATIONLOG ON ACTIVATORASSIGLOG.idCase = ASSIGNATIONLOG.idCase ");
			    queryStr.Append(" AND ACTIVATORASSIGLOG.idWorkitem = ASSIGNATIONLOG.idWorkitem AND ACTIVATORASSIGLOG.idTask = ASSIGNATIONLOG.idTask AND ACTIVATORASSIGLOG.idUser <> ASSIGNATIONLOG.idUser ");
			    queryStr.Append(" WHERE ACTIVATORASSIGLOG.idAssignationLogType = @idActivatorLogType AND ASSIGNATIONLOG.idAssignationLogType = @idAssignationLogType ");

			    // Both log types are chosen by the caller, so the same query can pair any two
			    // types.
			    dataProvider.AddParameter("@idActivatorLogType", EDataType.Int, 4, activator);
			    dataProvider.AddParameter("@idAssignationLogType", EDataType.Int, 4, assignee);

			    DataTable dt = dataProvider.RunQuery(queryStr.ToString(), "ASSIGNATIONLOG").Tables["ASSIGNATIONLOG"];
			    List<AssignationUserLogInfo> users = GetActivatorAssigLogList(dt.Rows);

			    return users;
		    }
        }

      /// <summary>
      /// Obtiene la lista del log de asignaciòn del activador
      /// </summary>
      /// <param name="rows"></param>
      /// <returns></returns>
      private List<AssignationUserLogInfo> GetActivatorAssigLogList(DataRowCollection rows)
		{
         // Maps rows in order through GetActivatorAssigLogElem; only the four selected columns are
         // filled.
         List<AssignationUserLogInfo> AssignationLog = new List<AssignationUserLogInfo> ( );

			foreach (DataRow dr in rows)
			{
				AssignationLog.Add(GetActivatorAssigLogElem(dr));
			}

         return AssignationLog;
		}

		/// <summary>
		/// Converts from a row a list of the log assignation of the activator
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
      private AssignationUserLogInfo GetActivatorAssigLogElem(DataRow row)
		{
			// idWorkItem is looked up by that name although the query selects idWorkitem;
			// DataTable column lookup falls back to a case-insensitive match, so both refer to the
			// same column.
			return new AssignationUserLogInfo
					   {
						   IdUser = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])),
						   IdCase = (row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"])),
						   IdTask = (row["idTask"] is DBNull ? 0 : Convert.ToInt32(row["idTask"])),
						   IdWorkItem = (row["idWorkItem"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItem"]))
					   };
		}

		/// <summary>
		/// This method uses an SQL statement to obtain the quantity of processes in which a user has been part of
		/// </summary>
		/// <param name="arUsersNonCached"></param>
		/// <param name="iProcId"></param>
		/// <returns></returns>
      public List<AssignationUserLogInfo> GetUsersProcessAssignationCount(ArrayList arUsersNonCached, int iProcId)
		{
         //declare variables
         StringBuilder strUsers = null;
			// sqlIDs collects the comma-separated case ids for the IN filter below. It is built
			// before the try block, so a failure of the family query is not wrapped in
			// DataAccessException.
			StringBuilder sqlIDs = new StringBuilder();
			StringBuilder strCommands = null;
			IDataProvider oDP = null;

         //open connection
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
            #region Obtener los file procedures
                // Finds the case itself and its direct children, the rows whose parent is this
                // case.
                string procedureFamilyQuery = " SELECT idCase, idParentCase FROM WFCASE WHERE idParentCase = @idCase  OR idCase = @idCase ";
			   dataProvider.AddParameter ( "@idCase", EDataType.Int, ParameterSize.Integer, iProcId );

               DataTable dTable = dataProvider.RunQuery(procedureFamilyQuery.ToString(), "PROCFAMILY").Tables[0];
			   // For the case's own row its parent id is added too, but siblings are not. Example:
			   // iProcId 10 with parent 3 and children 11 and 12 gives "10,3,11,12". If no row is
			   // found, the else branch uses just "10".
			   if(dTable.Rows.Count > 0)
			   {
				   foreach(DataRow row in dTable.Rows)
				   {
					   // The row for the case itself is recognised by comparing its id text with
					   // iProcId's text.
					   if(row["idCase"].ToString() == iProcId.ToString())
					   {
						   // For the case's own row the format gives "id," when idParentCase is
						   // null and "id,parent," otherwise, so every entry ends with a comma
						   // like the child entries.
						   sqlIDs.AppendFormat("{0},{1}",row["idCase"].ToString(), row["idParentCase"] == null || row["idParentCase"] == DBNull.Value?string.Empty:
							   row["idParentCase"].ToString() + ",");
					   }
					   else
					   {
						   sqlIDs.AppendFormat("{0},",row["idCase"].ToString());
					   }							  
				   }
				   // Drops the final comma; this runs only when at least one row appended text, so
				   // the builder is never empty here.
				   sqlIDs.Remove(sqlIDs.Length - 1, 1);
			   }
			   else
			   {
				   sqlIDs.Append(iProcId.ToString());
			   }

            #endregion

            // Only a ProviderException raised by the statements in this block is translated; other
            // exceptions propagate unchanged.
            try
				{
               //open connection
					oDP = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

               //apply businness logic
					strUsers = new StringBuilder();
					strCommands = new StringBuilder();

					//Convert IdWFUser to a string
					if(CConfiguration.DefaultConfiguration.ProviderType == EProviderType.Oracle)
					{
						// Each IN list is capped at 1000 entries; when the cap is reached, the
						// text closes the current list and opens a new one, seeded with -1 and
						// joined by OR.
						int maxElements = 1000;
						int cntSplit = 0;
						IEnumerator enumCol = arUsersNonCached.GetEnumerator();
						while(enumCol.MoveNext())
						{
							// Each element must convert to Int32; a non-numeric element throws
							// before any SQL runs.
							strUsers.Append(Convert.ToInt32(enumCol.Current));
							//If you have up to 1000 users, then you need to split the list with comma:
							cntSplit++;
							if( cntSplit < maxElements )
							{
								strUsers.Append(",");
							}
							else
							{
								// Resetting to 1 counts the -1 placeholder as the first entry of
								// the new list. Example: with 1000 ids the text ends "...,1000) OR
								// WFUSER.idUser IN (-1,". After the last character is removed and
								// the outer IN ({0}) adds its bracket, it reads IN (1,...,1000) OR
								// WFUSER.idUser IN (-1).
								cntSplit = 1;
								strUsers.Append(") OR WFUSER.idUser IN (-1,");
							}
						}
						// Strips the trailing comma. With an empty user list there is nothing to
						// strip, and Remove at index -1 throws ArgumentOutOfRangeException.
						strUsers.Remove(strUsers.Length - 1, 1);
					}
					else
					{
						//Convert IdWFUser to a string
						strUsers.Append("select idVal from #tbBA_WFE_IntID");
						// Drops a leftover temporary table of the same name first, so the create
						// that follows does not fail when one still exists in the session.
						strCommands.Append("if object_id('tempdb..#tbBA_WFE_IntID') is not null begin drop table #tbBA_WFE_IntID end \n");
						strCommands.Append("create table #tbBA_WFE_IntID (idVal int) \n");
						// Ids are inserted in batches of up to 200 SELECT rows combined with UNION
						// ALL, each batch its own INSERT ending with a semicolon. Example: 450 ids
						// give inserts of 200, 200 and 50 rows; an empty list gives no insert, and
						// the final subquery matches no users.
						int idCnt = 1;
						int idBlk = 200;
						for(int i=0, cnt=arUsersNonCached.Count; i<cnt; i++)
						{
							if(idCnt == 1)
							{
								strCommands.Append("insert into #tbBA_WFE_IntID ");
							}
							strCommands.Append("select ");
							strCommands.Append(Convert.ToInt32(arUsersNonCached[i]));
							// A batch ends either when it holds 200 ids or at the last id; idCnt
							// returning to 1 starts the next INSERT.
							if(idCnt < idBlk && i < cnt-1)
							{
								strCommands.Append(" union all ");
								idCnt++;
							}
							else
							{
								strCommands.Append("; \n");
								idCnt = 1;
							}
						}
					}

					// The count query is appended after the temp-table commands, so on non-Oracle
					// providers the whole text runs as one batch.
					strCommands.Append(" SELECT WFUSER.idUser,COUNT(idAssigLog) ICount ");
					// LEFT OUTER JOIN keeps every requested user, and COUNT(idAssigLog) counts
					// only matched log rows, so a user with no rows in the case family gets ICount
					// 0 instead of being dropped.
					strCommands.Append(" FROM\tWFUSER LEFT OUTER JOIN ");
					strCommands.AppendFormat("\t(SELECT idUser, idAssigLog FROM ASSIGNATIONLOG INNER JOIN  TASK ");
					strCommands.Append("\t\tON ASSIGNATIONLOG.idTask = TASK.idTask ");
					// Only rows on the family cases, on tasks whose type is not Event, and of log
					// types 1 or 5 are counted. The case ids and the Event type are written into
					// the text rather than passed as parameters.
					strCommands.AppendFormat("\t WHERE idCase IN ({0}) AND idTaskType <> {1} AND idAssignationLogType IN (1,5)) AL ",sqlIDs.ToString(),((int)PrireNor.Defs.ETaskType.Event));
					strCommands.Append("  ON WFUSER.idUser = AL.idUser ");
					strCommands.AppendFormat(" WHERE WFUSER.idUser IN ({0}) ",strUsers.ToString());
					strCommands.Append(" GROUP BY WFUSER.idUser");

					// The temporary table is dropped at the end of the same batch that created it.
					if(CConfiguration.DefaultConfiguration.ProviderType != EProviderType.Oracle)
					{
						strCommands.Append("\ndrop table #tbBA_WFE_IntID \n");
					}

               // The batch runs on the provider from the using statement; the provider assigned to
               // oDP in the try block is disposed in finally.
               DataSet dsUsers = dataProvider.RunQuery(strCommands.ToString(), "UsersProcessAssignation");

               // Load the columns and rows of the table into the list
               return GetUsersProcessAssignationCountList(dsUsers.Tables[0].Rows);
					}
				catch(ProviderException provEx)
				{
               // Create un new exception structure
               throw new DataAccess.DataAccessException ( PrireNor.Defs.BaseApplicationException.ENumberError.DataAccessErrorInQuery, provEx.Message, provEx );
				}
				finally
				{
               // oDP stays null if the factory call threw, hence the null check before Dispose.
               if(oDP != null)
               {
					   oDP.Dispose();
               }
				}
			}
		}

		/// <summary>
		/// Converts the table into a list of numbers of processes per users
		/// </summary>
		/// <param name="rows"></param>
		/// <returns></returns>
      private List<AssignationUserLogInfo> GetUsersProcessAssignationCountList(DataRowCollection rows)
		{
         List<AssignationUserLogInfo> UsersCount = new List<AssignationUserLogInfo> ( );

			foreach (DataRow dr in rows)
			{
				// Create a new element
				AssignationUserLogInfo assignactionUserLogInfoElem = GetUsersProcessAssignationCountElem(dr);

					UsersCount.Add(assignactionUserLogInfoElem);
			}

         return UsersCount;
		}

		/// <summary>
		/// Converts in the service layer object the data related to the type of task
		/// </summary>
		/// <param name="row"></param>
		/// <returns></returns>
      private AssignationUserLogInfo GetUsersProcessAssignationCountElem(DataRow row)
		{
			// Only IdUser and ICount are filled; ICount reads the column alias given in the count
			// query.
			return new AssignationUserLogInfo
					   {
						   IdUser = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])),
						   ICount = (row["ICount"] is DBNull ? 0 : Convert.ToInt32(row["ICount"]))
					   };
		}

		/// <summary>
		/// Counts a user's log rows on all tasks of a process definition, excluding Event tasks.
		/// Unlike the family counts, it applies no log type filter and no case filter.
		/// </summary>
		public int GetAssignationCount(int iUserId, int iProcDefId)
		{
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {              
            string queryStr = " SELECT COUNT(idAssigLog) FROM ASSIGNATIONLOG, TASK "
               + " WHERE ASSIGNATIONLOG.idTask = TASK.idTask "
               + " AND TASK.idTaskType <> @idTaskType AND ASSIGNATIONLOG.idUser = @iUserId AND TASK.idWorkflow = @iProcDefId ";

			dataProvider.AddParameter ( "@idTaskType", EDataType.Int, 4, (int)PrireNor.Defs.ETaskType.Event );
			dataProvider.AddParameter ( "@iUserId", EDataType.Int, 4, iUserId );
			dataProvider.AddParameter ( "@iProcDefId", EDataType.Int, 4, iProcDefId );

			object scalarValue = dataProvider.RunQueryScalar(queryStr);
			// A null or DBNull scalar gives 0; otherwise the value's text is parsed with
			// int.Parse.
			return ( scalarValue == null || scalarValue == DBNull.Value ? 0 : int.Parse(scalarValue.ToString()) );
		}
         }

		/// <summary>
		/// This method uses an SQL statement to obtain the quantity of processes in which a user has been part of
		/// </summary>
		/// <param name="iUserId"></param>
		/// <param name="iProcId"></param>
		/// <returns></returns>
		public int GetProcessAssignationCount( int iUserId, int iProcId)
		{
         // Single-user form of the family count: expands iProcId to the case, its parent if any
         // and its direct children, then counts the user's rows on non-Event tasks of those cases,
         // of any log type.
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {              
            #region Obtener los file procedures
            StringBuilder sqlIDs = new StringBuilder( );
            string procedureFamilyQuery = " SELECT idCase, idParentCase FROM WFCASE WHERE idParentCase = @idCase  OR idCase = @idCase ";
			   dataProvider.AddParameter ( "@idCase", EDataType.Int, ParameterSize.Integer, iProcId );

            DataTable dTable = dataProvider.RunQuery(procedureFamilyQuery.ToString(), "PROCFAMILY").Tables[0];
			   if(dTable.Rows.Count > 0)
			   {
				   foreach(DataRow row in dTable.Rows)
				   {
					   if(row["idCase"].ToString() == iProcId.ToString())
					   {
						   sqlIDs.AppendFormat("{0},{1}",row["idCase"].ToString(), row["idParentCase"] == null || row["idParentCase"] == DBNull.Value?string.Empty:
							   row["idParentCase"].ToString() + ",");
					   }
					   else
					   {
						   sqlIDs.AppendFormat("{0},",row["idCase"].ToString());
					   }							  
				   }
				   sqlIDs.Remove(sqlIDs.Length - 1, 1);
			   }
			   else
			   {
				   sqlIDs.Append(iProcId.ToString());
			   }
            #endregion

            StringBuilder queryStr = new StringBuilder();				
			   queryStr.Append(" SELECT COUNT(idAssigLog) FROM ASSIGNATIONLOG, TASK ");
			   queryStr.Append(" WHERE ASSIGNATIONLOG.idTask = TASK.idTask ");
			   // The family id list is embedded as text, while the task type and the user go in as
			   // parameters.
			   queryStr.AppendFormat(" AND TASK.idTaskType <> @idTaskType AND idUser = @iUserId AND idCase IN ({0}) ",sqlIDs.ToString());
			       
			   dataProvider.AddParameter("@idTaskType", EDataType.Int, 4, (int)PrireNor.Defs.ETaskType.Event);
			   dataProvider.AddParameter("@iUserId", EDataType.Int, 4, iUserId);

			   object scalarValue = dataProvider.RunQueryScalar(queryStr.ToString());
			   return (scalarValue == null || scalarValue == DBNull.Value?0:int.Parse(scalarValue.ToString()));
		   }
	   }

		/// <summary>
		/// Delete the assignation log by work item
		/// </summary>
		/// <param name="iWorkItemId"></param>
		public void DeleteAssignationLogWorkItem(Int64 iWorkItemId)
		{
         // Removes every log row of the work item, whatever its case, task, user or type; nothing
         // tells the caller whether any row matched.
         using( IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory ( ).createDataProvider ( CConfiguration.DefaultConfiguration ) )
         {
			   dataProvider.AddParameter ( "@iWorkItemId", EDataType.Decimal, 8, iWorkItemId );

            dataProvider.RunQuery(" DELETE ASSIGNATIONLOG WHERE idWorkItem = @iWorkItemId ");
		}
		}

		/// <summary>
		/// Deletes the records of the assignation log by idCase
		/// </summary>
		/// <param name="idCase">Case id</param>
		public void DeleteAssignationLogIdCase( int idCase )
		{
            // Deletes every row of the case across all work items and log types; other cases of
            // its family are not touched.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
				dataProvider.AddParameter ( "@idCase", EDataType.Int, 4, idCase);

                dataProvider.RunQuery("DELETE FROM ASSIGNATIONLOG WHERE idCase = @idCase");
			}
		}

       
		/// <summary>
		/// Deletes the records of the assignation log activator type idCase
		/// </summary>
		/// <param name="idUser"></param>
		/// <param name="idCase"></param>
		/// <param name="idTask"></param>
		/// <param name="idWorkitem"></param>

      [System.Obsolete("Scheduler 2.0 cleans up everything related to a case using a low-priority queued asynchronous command")]
		public void DeleteAssignationLogActivator( int idUser, int idCase, int idTask, Int64 idWorkitem)
		{
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
				// Keeps the given user's rows and deletes only Activator-type rows of other users
				// on the same case, task and work item.
				string deleteQuery = " DELETE FROM ASSIGNATIONLOG WHERE idUser <> @idUser AND idCase = @idCase AND idTask = @idTask AND idWorkitem = @idWorkitem AND idAssignationLogType = @idAssignationLogType ";

				dataProvider.AddParameter ( "@idUser", EDataType.Int, ParameterSize.Integer, idUser);
				dataProvider.AddParameter ( "@idCase", EDataType.Int, ParameterSize.Integer, idCase);
				dataProvider.AddParameter ( "@idTask", EDataType.Int, ParameterSize.Integer, idTask);
				dataProvider.AddParameter ( "@idWorkitem", EDataType.Decimal, ParameterSize.Integer, idWorkitem);
				dataProvider.AddParameter ( "@idAssignationLogType", EDataType.Int, 4, EAssignationLogType.Activator);

                dataProvider.RunQuery(deleteQuery);
			}
		}

      public void DeleteAssignationLogDeleteProcessIdCase(int idCase)
		{
		}

		/// <summary>
		/// Remove the assignees leaving the activator in the database
		/// </summary>
		/// <param name="iUserId"></param>
		/// <param name="iProcId"></param>
		/// <param name="iTaskId"></param>
		/// <param name="iWorkItemId"></param>
		public void RemoveAssigneesFromLog(int iUserId, int iProcId, int iTaskId, Int64 iWorkItemId)
		{
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{
				
                // Unlike DeleteAssignationLogActivator, there is no log type filter: every other
                // user's row on the work item is deleted, and only iUserId's rows remain.
                string deleteQuery = "DELETE ASSIGNATIONLOG WHERE idUser <> @idUser AND idCase = @idCase AND idTask = @idTask AND idWorkItem = @idWorkItem ";

				dataProvider.AddParameter("@idUser", EDataType.Int, ParameterSize.Integer, iUserId);
				dataProvider.AddParameter("@idCase", EDataType.Int, ParameterSize.Integer, iProcId);
				dataProvider.AddParameter("@idTask", EDataType.Int, ParameterSize.Integer, iTaskId);
				dataProvider.AddParameter("@idWorkItem", EDataType.Decimal, 8, iWorkItemId);

                dataProvider.RunQuery(deleteQuery);
			}
		}

		/// <summary>
		/// Gets the assignation log info data
		/// </summary>
		/// <returns></returns>
		public List<AssignationLogInfo> GetAssignationLogInfoQueryResult()
		{
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {

                // Reads the whole log with no filter and no user join, newest entry first, so the
                // result grows with the table.
                string assigLogQuery = "SELECT idAssigLog, idWorkflow, idCase, idTask, idWorkItem, idUser, alEntryDate, idAssignationLogType " + 
					 " FROM ASSIGNATIONLOG ORDER BY alEntryDate DESC";
                DataTable dTable = dataProvider.RunQuery(assigLogQuery, "ASSIGNATIONLOG").Tables["ASSIGNATIONLOG"];
				return GetAssignationLog(dTable.Rows);
			}	
		}

		/// <summary>
		/// Overload of GetAssignationLog that takes rows; it maps them in order through
		/// GetAssignationInfo.
		/// </summary>
		private List<AssignationLogInfo> GetAssignationLog(DataRowCollection rows)
		{
			List<AssignationLogInfo> AssigLogList = new List<AssignationLogInfo>();

			foreach(DataRow dr in rows)
			{
				AssigLogList.Add(GetAssignationInfo(dr));
			}

			return AssigLogList;
		}

		private AssignationLogInfo GetAssignationInfo(DataRow row)
		{
			// Same null handling as GetAssignationLogElem, including DateTime.Now for a null
			// alEntryDate, but without FullName, since this query does not join WFUSER.
			return new AssignationLogInfo
					   {
						   IdWorkflow =
							   (row["idWorkflow"] is DBNull ? 0 : Convert.ToInt32(row["idWorkflow"]))
						   ,
						   IdCase = (row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"])),
						   IdTask = (row["idTask"] is DBNull ? 0 : Convert.ToInt32(row["idTask"])),
						   IdWorkItem =
							   (row["idWorkItem"] is DBNull ? 0 : Convert.ToInt64(row["idWorkItem"]))
						   ,
						   IdUser = (row["idUser"] is DBNull ? 0 : Convert.ToInt32(row["idUser"])),
						   AlEntryDate =
							   (row["alEntryDate"] is DBNull
									? DateTime.Now
									: Convert.ToDateTime(row["alEntryDate"])),
						   IdAssignationLogType =
							   (row["idAssignationLogType"] is DBNull ? 0 : Convert.ToInt32(row["idAssignationLogType"]))
					   };
		}
	}
}
