using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.WFES.WFE;

namespace PrireNor.WFES.DA
{
	/// <summary>
	/// Synchronized task agent DB methods 
	/// </summary>
	internal class SynchAgentServiceDA
	{
		/// <summary>
		/// Register periodic task for execution
		/// </summary>
		/// <param name="task">Task infommation</param>
		/// <returns>Synch task id</returns>
		public long RegisterOnDB(SingletonTaskInfo task, int delayInSeconds = 5)
		{
			// The delay argument is not passed on; registering always stores a NULL next run time.
			return InsertUpdateTaskOnDB(task, false, 0);
		}

		public long EnableOnDB(SingletonTaskInfo task)
		{
			// Enabling schedules the next run five seconds after the database server's current
			// time.
			return InsertUpdateTaskOnDB(task, true, 5);
		}

		/// <summary>
		/// Insert or update task runtime
		/// </summary>
		/// <param name="task">Task infommation</param>
		/// <param name="setRunTime">Sets the next runtime after the delay, or to NULL otherwise</param>
		/// <param name="delayInSeconds">Delay before the next run</param>
		/// <returns>Synchronized task identifier</returns>
		private long InsertUpdateTaskOnDB(SingletonTaskInfo task, bool setRunTime, int delayInSeconds)
		{
			using (IDataProvider dp = GetTransactionlessDataProvider())
			{
				string sql;
				// The two MERGE texts differ only in the next run time value: a delayed server
				// time in one, NULL in the other.
				if (setRunTime)
				{
                    // SERIALIZABLE ensures that no two transactions can concurrently insert the same
                    //key, because you run one Transaction at a time, only one transaction can succeed in inserting
                    // If MERGE is used to insert in response to user input, you must take additional precautions with your transaction isolation level to avoid conflicts.
                    // https://docs.microsoft.com/en-us/sql/t-sql/statements/merge-transact-sql?view=sql-server-ver15#remarks
                    sql = "MERGE SynchronizedTask WITH (SERIALIZABLE, ROWLOCK) AS T " +
                          "USING (VALUES (@idTask, @idCase, @idWorkitem, @retryTime, dateadd(ss, @delaySecs, getdate()))) AS U (IdTask, IdCase, IdWorkitem, stRetryTime, stNextRunTime) " +
                          "ON U.IdTask = T.IdTask AND U.IdCase = T.IdCase " +
                          "WHEN MATCHED THEN " +
                          "UPDATE SET T.stNextRunTime = U.stNextRunTime " +
                          "WHEN NOT MATCHED THEN " +
                          "INSERT (IdTask, IdCase, IdWorkitem, stRetryTime, stNextRunTime) " +
                          "VALUES (U.IdTask, U.IdCase, U.IdWorkitem, U.stRetryTime, U.stNextRunTime) " +
					"OUTPUT inserted.IdWorkitem;";
				}
				else
				{
                    // SERIALIZABLE ensures that no two transactions can concurrently insert the same
                    //key, because you run one Transaction at a time, only one transaction can succeed in inserting
                    // If MERGE is used to insert in response to user input, you must take additional precautions with your transaction isolation level to avoid conflicts.
                    // https://docs.microsoft.com/en-us/sql/t-sql/statements/merge-transact-sql?view=sql-server-ver15#remarks
                    sql = "MERGE SynchronizedTask WITH (SERIALIZABLE, ROWLOCK) AS T " +
                          "USING (VALUES (@idTask, @idCase, @idWorkitem, @retryTime, NULL)) AS U (IdTask, IdCase, IdWorkitem, stRetryTime, stNextRunTime) " +
                          "ON U.IdTask = T.IdTask AND U.IdCase = T.IdCase " +
                          "WHEN MATCHED THEN " +
                          "UPDATE SET T.stNextRunTime = U.stNextRunTime " +
                          "WHEN NOT MATCHED THEN " +
                          "INSERT (IdTask, IdCase, IdWorkitem, stRetryTime, stNextRunTime) " +
                          "VALUES (U.IdTask, U.IdCase, U.IdWorkitem, U.stRetryTime, U.stNextRunTime) " +
					"OUTPUT inserted.IdWorkitem;";
				}

				// @delaySecs is added on both paths even though the NULL variant never references
				// it.
				dp.AddParameter("@delaySecs", EDataType.Int, 4, delayInSeconds);
				dp.AddParameter("@idTask", EDataType.Int, 4, task.IdTask);
				dp.AddParameter("@idCase", EDataType.BigInt, 8, task.IdCase);
				dp.AddParameter("@idWorkitem", EDataType.BigInt, 8, task.IdWorkitem);
				dp.AddParameter("@retryTime", EDataType.Int, 4, task.RetryTime);

				var value = dp.RunQueryScalar(sql);
				long returnValue;

				// A missing, NULL or non-numeric OUTPUT value throws rather than returning a
				// default.
				if (value != null && value != DBNull.Value && Int64.TryParse(value.ToString(), out returnValue))
					return returnValue;

				throw new Exception("invalid workitem");
			}
		}

		/// <summary>
		/// Delete task from DB
		/// </summary>
		/// <param name="task">Task information</param>
		public void DeregisterFromDB(SingletonTaskInfo task)
		{
			using (IDataProvider dp = GetTransactionlessDataProvider())
			{
				dp.AddParameter("@idTask", EDataType.Int, 4, task.IdTask);
				dp.AddParameter("@idCase", EDataType.BigInt, 8, task.IdCase);
				// @idWorkitem is bound but not used in the WHERE clause; the delete matches on
				// task and case only.
				dp.AddParameter("@idWorkitem", EDataType.BigInt, 8, task.IdWorkitem);
				dp.ExecuteQuery("DELETE FROM SynchronizedTask WHERE IdTask = @idTask AND IdCase = @idCase ");
			}
		}

		/// <summary>
		/// Get the next items to synchronize
		/// </summary>
		/// <param name="numItems">Number of workitems</param>
		/// <returns>Tasks retrieved</returns>
		public List<SingletonTaskInfo> GetTaskListToProcess(int numItems)
		{
			using (IDataProvider dp = GetTransactionlessDataProvider())
			{
				dp.AddParameter("nNumWIsToRetrive", EDataType.Int, 0, numItems);
				// Fixed running timeout of 3600 seconds, i.e. one hour, passed to the procedure.
				dp.AddParameter("iRunningTimeoutSecs", EDataType.Int, 0, 3600);
				var tasks = dp.RunProc("spBA_WFE_GetNextSynchTaskFRun", "TaskList", "out_data");

				if (tasks != null)
				{
					// Rows are read by column name; a NULL in any of these columns makes the
					// Convert call throw.
					return tasks.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => { return new SingletonTaskInfo() { IdCase = Convert.ToInt64(r["idCase"]), IdTask = Convert.ToInt32(r["idTask"]), IdWorkitem = Convert.ToInt64(r["idWorkitem"]), RetryTime = Convert.ToInt32(r["stRetryTime"]) }; }).ToList();
				}
				// A null result from the procedure yields an empty list rather than null.
				return new List<SingletonTaskInfo>();
			}
		}

		/// <summary>
		/// Resets the tasks for the next execution
		/// </summary>
		public void FixSynchronizedTasks()
		{
			using (IDataProvider dp = GetTransactionlessDataProvider())
			{
				dp.RunProc("spBA_WFE_FixSynchronizedTasks");
			}
		}

		/// <summary>
		/// Creates a DataProvider with autocommit 
		/// </summary>
		/// <returns></returns>
		private static IDataProvider GetTransactionlessDataProvider()
		{
			// Uses a special autocommit configuration so each statement commits on its own,
			// outside any surrounding transaction.
			var conf = CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries();
			return CDatabaseFactory.getDatabaseFactory().createDataProvider(conf);
		}
	}
}
