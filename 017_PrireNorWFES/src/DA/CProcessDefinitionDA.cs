/*
 * Reads workflow process-definition metadata from the database: categories, start tasks, tasks by
 * id or name, link pairs, multi-instance settings, workflow configuration, plan activities and
 * entity-process bindings. Each method creates its own data provider from the default
 * configuration, binds named parameters, runs one or more queries and releases the provider in a
 * finally block or a using statement. The methods therefore share no state and may be called in
 * any order. Provider exceptions are rethrown as DataAccessException with a database error number.
 * The start-task lookups run a second, broader query when the first one finds no rows.
 */
using System;
using System.Data;
using Prirenor.DA;
using System.Configuration.Provider;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;
using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Web.Interfaces.Plans.Model;

namespace PrireNor.WFES.DA
{
	/// <summary>
	/// Has no fields, so an instance can be created wherever it is needed. Most methods hand back
	/// the raw DataTable; GetPlanActivity, getTaskIdFromForTransition, getTask(int, string) and
	/// GetAllEntityProcessData map their results to an object, an int or a list instead.
	/// </summary>
	public class CProcessDefinitionDA
	{

		#region  Category

		/// <summary>
		/// GetCategoryInfo by process definition id 
		/// </summary>
		/// <param name="iProcDefId"></param>
		/// <returns></returns>
		public DataTable GetCategoryInfo(int iProcDefId)
		{
			// Starts as null so the finally block disposes the provider only if the factory call
			// got far enough to return one.
			IDataProvider dp = null;
			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// The category is reached through WFCLASS from the WORKFLOW row, so iProcDefId is
				// matched against idWorkflow and not against a category id.
				var  sbCommand = new System.Text.StringBuilder("SELECT CATEGORY.*  ");
				sbCommand.Append(" FROM WFCLASS, CATEGORY, ORG, APPLICATION, WORKFLOW ");
				sbCommand.Append(" WHERE WFCLASS.idCategory = CATEGORY.idCategory ");
				sbCommand.Append(" AND WORKFLOW.idWfClass = WFCLASS.idWfClass ");
				sbCommand.Append(" AND WORKFLOW.idWorkflow = @idWorkflow ");

				// Size 0 is passed for fixed-size int parameters. The name must match the
				// placeholder in the SQL text exactly.
				dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);

				// The table is looked up by the same name that was passed to RunQuery, so the two
				// strings must stay identical.
				return dp.RunQuery(sbCommand.ToString(), "CATEGORY").Tables["CATEGORY"];
			}
			catch (ProviderException pe)
			{
				// Only ProviderException is translated, and it keeps the original message and
				// exception as the inner cause. Any other exception type passes through unchanged.
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				// Running in finally releases the provider on both the success path and the
				// failure path, including when the return statement has already been evaluated.
				if(dp != null)
				    dp.Dispose();
			}

		}

		/// <summary>
		/// GetCategoryInfo by category guid
		/// </summary>
		/// <param name="guidCategory"></param>
		/// <returns></returns>
		public DataTable GetCategoryInfo(Guid guidCategory)
		{
			IDataProvider dp = null;
			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// The guid overload matches CATEGORY directly, without the join through workflow
				// class.
				dp.AddParameter("@guidCategory", Prirenor.DA.Defs.EDataType.Guid, 0, guidCategory);
				return dp.RunQuery("SELECT * FROM CATEGORY WHERE guidCategory = @guidCategory", "CATEGORY").Tables["CATEGORY"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if(dp != null)
				    dp.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Gets the whole information from the initial task.
		/// </summary>
		/// <param name="iProcDefId">Process definition identifier.</param>
		/// <returns>DataTable with the information from the initial task for the specified process definition.</returns>
		public DataTable getInitialTask(int iProcDefId)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// First step: look for tasks in the workflow whose type equals the Start task
				// type.
				string sSQL = String.Format(@" SELECT idTask 
					FROM VWBA_TASK 
					WHERE idWorkflow = @idWorkflow 
					AND idTaskType = @idTaskType");
				dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
				dp.AddParameter("@idTaskType", Prirenor.DA.Defs.EDataType.Int, 0, ((int)ETaskType.Start));

				DataTable dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];

				//if the process does not have an initial task, then check if the process has a task that does not have entity or rule as predecessor

				if (dtResult.Rows.Count <= 0)
				{
					// Fallback: tasks of the workflow that never appear as idTaskTo in any of its
					// transitions, meaning tasks with no incoming edge, excluding task types 22,
					// 28 and 41. For example, with A→B and an unlinked task C, both A and C are
					// returned, so callers can get several rows.
					sSQL = String.Format(@" SELECT VWBA_TASK.idTask 
						FROM VWBA_TASK 
						WHERE VWBA_TASK.idWorkflow = @idWorkflow 
						AND VWBA_TASK.idTask NOT IN 
						(SELECT idTaskTo FROM VWBA_TRANSITION WHERE VWBA_TRANSITION.idWorkflow = @idWorkflow) 
						AND VWBA_TASK.idTaskType <> 22 
						AND VWBA_TASK.idTaskType <> 28 
						AND VWBA_TASK.idTaskType <> 41");

					// Binds @idWorkflow for the fallback query, which uses it in both the outer
					// filter and the subquery.
					dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
					dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];
				}

				// Holds either the Start-type rows or the fallback rows, and may be empty when
				// neither query finds anything.
				return dtResult;

			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets the whole information from the initial task.
		/// </summary>
		/// <param name="iProcDefId">Process definition identifier.</param>
		/// <returns>DataTable with the information from the initial task for the specified process definition.</returns>
		public DataTable getInitialTask(int iProcDefId, EChannel channel)
		{
			IDataProvider dp = null;

			try
			{
				// Both variables stay null when the channel is not WebSite, Scheduler or SOA, so
				// in that case the method returns null and runs no query.
				string sSQL = null;
				DataTable dtResult = null;

				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				//Channel WorkPortal Cases get initial task 
				if (channel == EChannel.WebSite)
				{
					// For WebSite, this is the same two-step lookup as the single-argument
					// overload: first the Start type, then tasks with no incoming transition.
					sSQL = String.Format(@" SELECT idTask 
						FROM VWBA_TASK 
						WHERE idWorkflow = @idWorkflow 
						AND idTaskType = @idTaskType");
					dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
					dp.AddParameter("@idTaskType", Prirenor.DA.Defs.EDataType.Int, 0, ((int)ETaskType.Start));

					dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];

					if (dtResult.Rows.Count <= 0)
					{
						sSQL = String.Format(@" SELECT VWBA_TASK.idTask 
							FROM VWBA_TASK 
							WHERE VWBA_TASK.idWorkflow = @idWorkflow 
							AND VWBA_TASK.idTask NOT IN 
							(SELECT idTaskTo FROM VWBA_TRANSITION WHERE VWBA_TRANSITION.idWorkflow = @idWorkflow)
							AND VWBA_TASK.idTaskType <> 22 
							AND VWBA_TASK.idTaskType <> 28 
							AND VWBA_TASK.idTaskType <> 41");
						dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
						dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];
					}

				}
				else if (channel == EChannel.Scheduler) //Channel Library Rules
				{
					// For Scheduler, the Start-type query runs, runs once more if the first result
					// is empty, and only then falls back to tasks with no incoming transition.
					sSQL = String.Format(@" SELECT idTask 
						FROM VWBA_TASK 
						WHERE idWorkflow = @idWorkflow 
						AND idTaskType = @idTaskType");
					dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
					dp.AddParameter("@idTaskType", Prirenor.DA.Defs.EDataType.Int, 0, ((int)ETaskType.Start));

					dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];

					if (dtResult.Rows.Count <= 0)
					{
						sSQL = String.Format(@" SELECT idTask 
							FROM VWBA_TASK 
							WHERE idWorkflow = @idWorkflow 
							AND idTaskType = @idTaskType");
						dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
						dp.AddParameter("@idTaskType", Prirenor.DA.Defs.EDataType.Int, 0, ((int)ETaskType.Start));

						dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];

						if (dtResult.Rows.Count <= 0)
						{
							// Last step for Scheduler: tasks of the workflow that no transition
							// targets, excluding types 22, 28 and 41.
							sSQL = String.Format(@" SELECT VWBA_TASK.idTask 
								FROM VWBA_TASK 
								WHERE VWBA_TASK.idWorkflow = @idWorkflow 
								AND VWBA_TASK.idTask NOT IN 
								(SELECT idTaskTo FROM VWBA_TRANSITION WHERE VWBA_TRANSITION.idWorkflow = @idWorkflow)
								AND VWBA_TASK.idTaskType <> 22 
								AND VWBA_TASK.idTaskType <> 28 
								AND VWBA_TASK.idTaskType <> 41");
							dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
							dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];


						}
					}
				}
				else if (channel == EChannel.SOA)
				{
					//periodical timer start event

					object objObject = CCacheManager.OperationCache.GetData("STARTTIMER", "STARTTIMER");
					// For SOA, a STARTTIMER entry in the operation cache, when present, is taken
					// as the start task id and no database query runs.
					int idStartEvent = 0;
					if (objObject != null)
					{
						// Convert.ToInt32 throws FormatException or InvalidCastException if the
						// cached value cannot be converted. The catch block below does not
						// translate these exceptions.
						idStartEvent = Convert.ToInt32(objObject);
						// Builds a one-row table named TASK with an Int32 idTask column so callers
						// can read it like a query result. For example, a cached value of 57 gives
						// one row with idTask = 57.
						dtResult = new DataTable("TASK");
						DataColumn dc = new DataColumn();
						dc.DataType = Type.GetType("System.Int32");
						dc.ColumnName = "idTask";
						dtResult.Columns.Add(dc);
						DataRow dr = dtResult.NewRow();
						dr["idTask"] = idStartEvent;
						dtResult.Rows.Add(dr);
					}
					else
					{
						// Without a cached timer, SOA skips the Start-type query and goes straight
						// to tasks with no incoming transition.
						sSQL = String.Format(@" SELECT VWBA_TASK.idTask 
								FROM VWBA_TASK 
								WHERE VWBA_TASK.idWorkflow = @idWorkflow 
								AND VWBA_TASK.idTask NOT IN 
								(SELECT idTaskTo FROM VWBA_TRANSITION WHERE VWBA_TRANSITION.idWorkflow = @idWorkflow)
								AND VWBA_TASK.idTaskType <> 22 
								AND VWBA_TASK.idTaskType <> 28 
								AND VWBA_TASK.idTaskType <> 41");
						dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
						dtResult = dp.RunQuery(sSQL, "TASK").Tables["TASK"];
					}
				}

				// Returns null for any unhandled channel; otherwise returns the table produced by
				// the branch that ran.
				return dtResult;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets all the information for a specified task id.
		/// </summary>
		/// <param name="iTaskId">Task identifier.</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getTask(int iTaskId)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				//.AddParameters uses the object type defined in the DBObjects class
				string sSQL = @"SELECT TASK.* FROM TASK WHERE TASK.idTask = @idTask";
				dp.AddParameter("@idTask", Prirenor.DA.Defs.EDataType.Int, 0, iTaskId);

				return dp.RunQuery(sSQL, "TASK").Tables["TASK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets the activity associated in PrireNor Plans
		/// </summary>
		/// <param name="idActivity"></param>
		/// <returns></returns>
		public Activity GetPlanActivity(Guid idActivity)
		{
			IDataProvider dp = null;
			// Stays null when no BAACTIVITY row matches the guid, so callers must check the result
			// for null.
			Activity planActivity = null;
			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				//.AddParameters uses the object type defined in the DBObjects class
				var sbQuery = new System.Text.StringBuilder(" SELECT * FROM BAACTIVITY WHERE guidActivity = @guidActivity");
				dp.AddParameter("@guidActivity", Prirenor.DA.Defs.EDataType.Guid, 0, idActivity);

				DataTable dtResult = dp.RunQuery(sbQuery.ToString(), "BAACTIVITY").Tables["BAACTIVITY"];
				// Only the first matching row is mapped. Id is copied from the argument, not from
				// the row.
				if (dtResult.Rows.Count > 0)
				{
					planActivity = new Activity();
					DataRow dr = dtResult.Rows[0];
					planActivity.Id = idActivity;
					// The string, bool and int columns fall back to an empty string, false or 0
					// when null. How guid and date columns handle null is left to the NullToGuid
					// and NullToDateTime helpers.
					planActivity.Name = Prirenor.UtilCommon.UtilCommons.NullToString(dr["name"], "");
					planActivity.Description = Prirenor.UtilCommon.UtilCommons.NullToString(dr["description"], "");
					planActivity.AllowEdition = Prirenor.UtilCommon.UtilCommons.NullToBool(dr["allowEdition"], false);
					planActivity.IdPlan = Prirenor.UtilCommon.UtilCommons.NullToGuid(dr["guidPlan"]);
					planActivity.UserAssigned = Prirenor.UtilCommon.UtilCommons.NullToInt(dr["idUser"], 0);
					planActivity.Duration = Prirenor.UtilCommon.UtilCommons.NullToInt(dr["duration"], 0);
					planActivity.Progress = Prirenor.UtilCommon.UtilCommons.NullToInt(dr["progress"], 0);
					planActivity.StartDate = Prirenor.UtilCommon.UtilCommons.NullToDateTime(dr["startDate"]);
					planActivity.SendNotification = Prirenor.UtilCommon.UtilCommons.NullToBool(dr["sendNotification"], false);
					planActivity.FinishDate = Prirenor.UtilCommon.UtilCommons.NullToDateTime(dr["finishDate"]);
					planActivity.EstimatedFinishDate = Prirenor.UtilCommon.UtilCommons.NullToDateTime(dr["estimatedFinishDate"]);
				}
				return planActivity;
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets the idTask associated to a transition
		/// </summary>
		/// <param name="iTransitionId">iTransitionId identifier</param>
		/// <returns>idTask associated to transition</returns>
		public int getTaskIdFromForTransition(int iTransitionId)
		{
			IDataProvider dp = null;
			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Joins on idTaskFrom, so the task found is the transition's source task, not its
				// target.
				string query = " SELECT TASK.* FROM TASK INNER JOIN TRANSITION ON TASK.idTask = TRANSITION.idTaskFrom WHERE TRANSITION.idTransition = @idTransition ";
				dp.AddParameter("@idTransition", Prirenor.DA.Defs.EDataType.Int, 0, iTransitionId);
				// Convert.ToInt32 turns a null scalar into 0 but throws InvalidCastException on
				// DBNull. That exception is not caught by the ProviderException handler.
				return Convert.ToInt32(dp.RunQueryScalar(query));

			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets all the information for a specified task name.
		/// </summary>
		/// <param name="sTaskName">Task name.</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getTask(string sTaskName, int iProcDefId)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Matches the exact task name within one workflow. Several rows come back only if
				// the workflow has repeated task names.
				System.Text.StringBuilder sbCommand = new System.Text.StringBuilder(" SELECT VWBA_TASK.* ");
				sbCommand.Append(" FROM VWBA_TASK ");
				sbCommand.Append(" WHERE VWBA_TASK.tskName = @tskName AND VWBA_TASK.idWorkflow = @idWorkflow");

				// The name is bound as a VarChar with size 255.
				dp.AddParameter("@tskName", Prirenor.DA.Defs.EDataType.VarChar, 255, sTaskName);
				dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);

				return dp.RunQuery(sbCommand.ToString(), "TASK").Tables["TASK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets all the information for a specified task name.
		/// </summary>
		/// <param name="sTaskName">Task name.</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getTask(string sTaskName, int iProcDefId, ETaskType taskType)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				System.Text.StringBuilder sbCommand = new System.Text.StringBuilder(" SELECT VWBA_TASK.* ");
				sbCommand.Append(" FROM VWBA_TASK ");
				// Same as the two-argument overload, with the task type added as a third filter.
				sbCommand.Append(" WHERE VWBA_TASK.tskName = @tskName AND VWBA_TASK.idWorkflow = @idWorkflow AND VWBA_TASK.idTaskType = @idTaskType");

				dp.AddParameter("@tskName", Prirenor.DA.Defs.EDataType.VarChar, 255, sTaskName);
				dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);
				// The enum is bound by its integer value, so it must match the idTaskType values
				// stored in the view.
				dp.AddParameter("@idTaskType", Prirenor.DA.Defs.EDataType.Int, 0, (int)taskType);

				return dp.RunQuery(sbCommand.ToString(), "TASK").Tables["TASK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets all the information for a specified multiinstance.
		/// </summary>
		/// <param name="idMultiInstanceProperty">idMultiInstanceProperty.</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getMultiInstanceProperty(int idMultiInstanceProperty)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				//.AddParameters uses the object type defined in the DBObjects class
				string sSQL = "SELECT BAMULTIINSTANCEPROPERTY.* FROM BAMULTIINSTANCEPROPERTY WHERE BAMULTIINSTANCEPROPERTY.idMultiInstanceProperty = @idMultiIntanceProperty";
				dp.AddParameter("@idMultiIntanceProperty", Prirenor.DA.Defs.EDataType.Int, 0, idMultiInstanceProperty);

				return dp.RunQuery(sSQL, "BAMULTIINSTANCEPROPERTY").Tables["BAMULTIINSTANCEPROPERTY"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}


		public DataTable getMultiInstanceGroup(int idMultiInstanceProperty)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// Reads the group rows for one multi-instance property from the
				// VWBA_BAMULTIINSTANCEGROUP view. The result table is named BAMULTIINSTANCEGROUP,
				// without the view prefix.
				System.Text.StringBuilder sbCommand = new System.Text.StringBuilder(" SELECT VWBA_BAMULTIINSTANCEGROUP.* ");
				sbCommand.Append(" FROM VWBA_BAMULTIINSTANCEGROUP ");
				sbCommand.AppendFormat(" WHERE VWBA_BAMULTIINSTANCEGROUP.idMultiInstanceProperty = @idMultiInstanceProperty ");

				dp.AddParameter("@idMultiInstanceProperty", Prirenor.DA.Defs.EDataType.Int, 0, idMultiInstanceProperty);

				return dp.RunQuery(sbCommand.ToString(), "BAMULTIINSTANCEGROUP").Tables["BAMULTIINSTANCEGROUP"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets a task id given a case id and task name
		/// </summary>
		/// <param name="idCase">case id</param>
		/// <param name="sTaskName">Task name</param>
		/// <returns>Task Id</returns>
		public int getTask(int idCase, string sTaskName)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				System.Text.StringBuilder sbCommand = new System.Text.StringBuilder();
				// Finds the task of a work item in the given case by joining the work item to its
				// task row and matching on the task name.
				sbCommand.Append(" SELECT w.idTask  FROM VWBA_WFE_WORKITEM w INNER JOIN TASK t ON w.idTask = t.idTask ");
				sbCommand.Append(" WHERE t.tskName = @tskName AND w.idCase = @idCase ");
				// The name parameter is sized 27 here, unlike the 255 used by the other name
				// lookups.
				dp.AddParameter("@tskName", Prirenor.DA.Defs.EDataType.VarChar, 27, sTaskName);
				dp.AddParameter("@idCase", Prirenor.DA.Defs.EDataType.Int, 0, idCase);

				// A null scalar becomes 0 through Convert.ToInt32, while DBNull throws
				// InvalidCastException.
				return Convert.ToInt32(dp.RunQueryScalar(sbCommand.ToString()));
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		/// <summary>
		/// Gets all the information for a specified link name.
		/// </summary>
		/// <param name="sLinkName">Link name.</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getPairLink(string sLinkName, string sLinkDisplayName, int iProcDefId)
		{
			IDataProvider dp = null;

			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

				// A row matches on either the name or the display name, so a display-name match
				// alone is enough. Only rows with isThrow = 0 are returned.
				string SQL = String.Format(@" SELECT VWBA_TASK.* 
					FROM VWBA_TASK 
					WHERE 
					(VWBA_TASK.tskName = @tskName OR VWBA_TASK.tskDisplayName = @tskDisplayName )
					AND VWBA_TASK.idWorkflow = @idWorkflow  
					AND VWBA_TASK.isThrow = 0 ");

				// The name is bound with size 26 and the display name with size 40.
				dp.AddParameter("@tskName", Prirenor.DA.Defs.EDataType.VarChar, 26, sLinkName);
				dp.AddParameter("@tskDisplayName", Prirenor.DA.Defs.EDataType.VarChar, 40, sLinkDisplayName);
				dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefId);

				return dp.RunQuery(SQL, "TASK").Tables["TASK"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

        /// <summary>
        /// Gets the link throw
        /// </summary>
        /// <param name="workitem">Workitem to find sub process</param>
        /// <returns></returns>
        public DataTable getPairLink(CWorkItem workitem)
        {
            IDataProvider dp = null;

            try
            {
                dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                //If we have a sub process, get the parent one
                string SQL = string.Format(@"SELECT VWBA_TASK.*
                    FROM VWBA_TASK
                    WHERE (VWBA_TASK.tskName = @tskName OR VWBA_TASK.tskDisplayName = @tskDisplayName )
                    AND IdWorkflow = (SELECT IdWorkflow FROM VWBA_TASK WHERE IdTask = @idWorkflow )
                    AND isThrow = 0 AND IdTaskType = 30");

                // workitem and workitem.Task must be non-null. Otherwise a NullReferenceException
                // is raised here, outside the ProviderException translation, although the provider
                // is still disposed.
                dp.AddParameter("@tskName", Prirenor.DA.Defs.EDataType.VarChar, 26, workitem.Task.Name);
                dp.AddParameter("@tskDisplayName", Prirenor.DA.Defs.EDataType.VarChar, 40, workitem.Task.DisplayName);
                // The task id is bound under the @idWorkflow name because the subquery compares it
                // with IdTask.
                dp.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, workitem.Task.Id);

                return dp.RunQuery(SQL, "TASK").Tables["TASK"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
            }
            finally
            {
                if (dp != null)
                    dp.Dispose();
            }

        }

		/// <summary>
		/// Gets configuration datatable for include parallel, handle exceptions and handle external errors
		/// </summary>
		/// <param name="iProcDefClassId">process definition id</param>
		/// <returns>Datatable containing the task row information</returns>
		public DataTable getConfiguration(int iProcDefClassId)
		{
			IDataProvider dp = null;
			try
			{
				dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
				// Filters by workflow class id (idWfClass), not by workflow id.
				string sSQL = "SELECT WFCONFIG.* FROM WFCONFIG WHERE WFCONFIG.idWfClass = @idWfClass";
				dp.AddParameter("@idWfClass", Prirenor.DA.Defs.EDataType.Int, 0, iProcDefClassId);

				return dp.RunQuery(sSQL.ToString(), "WFCONFIG").Tables["WFCONFIG"];
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
			finally
			{
				if (dp != null)
				    dp.Dispose();
			}
		}

		#region Entity process data

		/// <summary>
		/// Gets all entity related process from metadata.
		/// </summary>
		/// <returns>All entity process definitions related information.</returns>
		internal System.Collections.Generic.IReadOnlyList<EntityProcessInfo> GetAllEntityProcessData()
		{
			try
			{
				var data = new System.Collections.Generic.List<EntityProcessInfo>();

				// The using statement disposes the provider, so this method needs no finally
				// block.
				using (var dp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
				{
					// Takes no parameters and returns every binding. The inner joins to the class,
					// category and application views keep only bindings whose class links through
					// to an existing category and application.
					string sql = String.Format(@" SELECT idAttrib, idEnt, EP.idWfClass, idEntityPV 
					                                FROM VWBA_BAWFCLASS_ENTITY EP 
                                                        INNER JOIN VWBA_WFCLASS W ON EP.idWfClass = W.idWfClass 
	                                                    INNER JOIN VWBA_CATEGORY C ON W.idCategory = C.idCategory 
	                                                    INNER JOIN VWBA_APPLICATION A ON C.idApplication = A.idApplication");

					// Takes the first table by index rather than by name.
					DataTable rows = dp.RunQuery(sql, "EntityProcesses").Tables[0];
					foreach (DataRow row in rows.Rows)
					{
						int idEnt = Convert.ToInt32(row["idEnt"]);

						var idAttribRaw = row["idAttrib"];
						// Null or DBNull becomes a null attribute id; for example, 12 maps to 12
						// and DBNull maps to null.
						int? idAttrib = idAttribRaw == null || idAttribRaw == DBNull.Value ? (int?)null : Convert.ToInt32(idAttribRaw);

						// These columns are converted directly, so a DBNull in any of them throws
						// InvalidCastException.
						int idWfClass = Convert.ToInt32(row["idWfClass"]);
						int idEntityPV = Convert.ToInt32(row["idEntityPV"]);

						var info = new EntityProcessInfo { IdEntity = idEnt, IdAttribute = idAttrib, IdWfClass = idWfClass, IdEntityPV = idEntityPV };
						data.Add(info);
					}

					// Wrapped as read-only so callers cannot change the list. An empty list is
					// returned when the query finds no rows.
					return data.AsReadOnly();
				}
			}
			catch (ProviderException pe)
			{
				throw new DataAccessException(BaseApplicationException.ENumberError.eDATABASE_ERROR, pe.Message, pe);
			}
		}

		#endregion
	}

}
