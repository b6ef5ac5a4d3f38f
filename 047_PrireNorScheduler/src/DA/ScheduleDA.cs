/*
 * Reads and writes scheduler rows in BASCHEDULE and BASCHEDULEDATA, where a schedule row is paired
 * with a data row holding its next run time, matched on object id and object type. Both readers
 * turn each joined row into a Schedule through BuildScheduleObject. That step may insert a missing
 * data row, and for start timers it runs one more query to learn whether the workflow is active.
 * Writers either insert both rows or upsert the next run time keyed by the schedule guid, and
 * UpdateSchedule also copies the enabled flag onto the Job metadata. Most methods open their own
 * data provider and wrap provider failures in a CSchedulerException with a method-specific error
 * number.
 */
namespace PrireNor.Scheduler.DA
{
	using System;
	using System.Data;
	using System.Collections.Generic;
	using System.Collections;
	using System.Text;

	using PrireNor.Defs;
	
	using Prirenor.Interfaces.Jobs;
	using Prirenor.UtilCommon;
	using Prirenor.DA;
	using Prirenor.DA.Defs;
	using Prirenor.DA.Exceptions;
	using Prirenor.Metadata;
	using Prirenor.Metadata.Interfaces;
	using Prirenor.Injection;
	using ServiceLocator = Prirenor.Injection.ServiceLocator;

	public class ScheduleDA : IScheduleDA
	{
        #region Queries
        /// <summary>
        /// Returns every wfclass column for the class of the active workflow that owns the task
        /// with the given guid. The single ? is bound to the task guid in GetProcessInfo.
        /// </summary>
        private const string wfClassInfoQuery = @"SELECT wfclass.*
							      FROM   task 
									   INNER JOIN workflow 
										   ON task.idworkflow = workflow.idworkflow 
									   INNER JOIN wfclass 
										   ON workflow.idwfclass = wfclass.idwfclass 
							      WHERE  task.guidtask = ? 
									    AND workflow.wfactive = 1 ";
        #endregion

		#region IScheduleDA Members


		/// <summary>
		/// Returns enabled schedules that already have a data row, because the inner join drops
		/// schedules without one. Results are ordered by next run time and then by object id.
		/// Provider errors surface as e504.
		/// </summary>
		public List<Schedule> GetAllSchedules() 
		{
			List<Schedule> schedules = new List<Schedule>();

			try 
			{
				string SQL = @"SELECT BASchedule.idSchedule, 
					BASchedule.idSchedObjectId,
					BASchedule.idSchedObjType,
					BASchedule.schEnabled,
					BASchedule.schType,
					BASchedule.schInterval,
					BASchedule.schSubDayType,
					BASchedule.schSubDayInterval,
					BASchedule.schRelativeInterval,
					BASchedule.schRecurrenceFactor,
					BASchedule.schStartDate,
					BASchedule.schStartTime,
					BASchedule.schEndTime,
					BASCHEDULEDATA.idSchedData, 
					BASCHEDULEDATA.schedNextRunTime
					FROM BASchedule 
					INNER JOIN BASCHEDULEDATA ON (BASchedule.idSchedObjectId = BASCHEDULEDATA.idSchedObjectId AND BASchedule.idSchedObjType = BASCHEDULEDATA.idSchedObjType)
					WHERE BASchedule.schEnabled = 1 
					ORDER BY BASCHEDULEDATA.schedNextRunTime, BASchedule.idSchedObjectId ";
				using (IDataProvider dp = UtilServer.CreateDataProvider()) {
					using (DataSet rs = dp.RunQuery(SQL, "BASchedule")) {
						// Each row goes through BuildScheduleObject, which can run extra queries
						// per row, so the cost grows with the number of enabled schedules.
						foreach (DataRow Dr in rs.Tables["BASchedule"].Rows)
						{
							Schedule sched = this.BuildScheduleObject(Dr);
							schedules.Add(sched);
						}
						return schedules;
					}
				}
			} 
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e504, pe.Message, pe);
			}
		}

        /// <summary>
        /// Gets all enabled schedules whose next run time has passed and whose workflow is active
        /// </summary>
        /// <param name="dFromDate"></param>
        /// <returns></returns>
        public List<Schedule> GetSchedulesForRunning(DateTime dFromDate) 
		{
            List<Schedule> schedules = new List<Schedule>();

            try 
            {
                // The left outer join keeps enabled schedules that have no data row yet. For those
                // rows idSchedData and schedNextRunTime come back null, and BuildScheduleObject
                // inserts the missing data row while mapping.
                string SQL = @"SELECT BASchedule.idSchedule, 
					BASchedule.idSchedObjectId,
					BASchedule.idSchedObjType,
					BASchedule.schEnabled,
					BASCHEDULE.schType,
					BASchedule.schInterval,
					BASchedule.schSubDayType,
					BASchedule.schSubDayInterval,
					BASchedule.schRelativeInterval,
					BASchedule.schRecurrenceFactor,
					BASchedule.schStartDate,
					BASchedule.schStartTime,
					BASchedule.schEndTime,
					BASCHEDULEDATA.idSchedData, 
					BASCHEDULEDATA.schedNextRunTime
					FROM BASchedule 
					LEFT OUTER JOIN BASCHEDULEDATA ON (BASchedule.idSchedObjectId = BASCHEDULEDATA.idSchedObjectId AND BASchedule.idSchedObjType = BASCHEDULEDATA.idSchedObjType)
					WHERE BASchedule.schEnabled = 1 
					ORDER BY BASCHEDULEDATA.schedNextRunTime, BASchedule.idSchedObjectId ";

                using (IDataProvider dp = UtilServer.CreateDataProvider())
                {
                    dp.AddParameter("@schedNextRunTime", EDataType.DateTime, 0, dFromDate);

					using (DataSet rs = dp.RunQuery(SQL, "BASchedule")) {

						foreach (DataRow Dr in rs.Tables["BASchedule"].Rows)
						{
							Schedule sched = this.BuildScheduleObject(Dr);
							// Filtering happens here rather than in SQL: a schedule is kept when
							// its next run time is at or before the local current time and its
							// workflow is active. A null next run time becomes DateTime.MinValue,
							// so such a schedule is due. For example, a row with schedNextRunTime
							// null and an active workflow is returned.
							if ((sched.ScheduleData.NextRunTime <= DateTime.Now) && sched.ScheduleExtendedInfo.ActiveWorkflow)
							{
								schedules.Add(sched);
							}
						}
						return schedules;
					}
				}
			} 
			catch (ProviderException pe) 
			{
				// Wraps provider failures as e505, the same number GetSchedule uses.
				throw new CSchedulerException(BaseApplicationException.ENumberError.e505, pe.Message, pe);
			}
		}
		#endregion
		#region Manage method clause
		/// <summary>
		/// Inserts the data row first and then the schedule row, both keyed by object id and type,
		/// so the pair joins in the readers. If either insert reports no affected rows it throws
		/// e506, and a failure on the second insert leaves the first row stored. ProviderException
		/// is not caught in this method, so it reaches the caller unwrapped.
		/// </summary>
		public void AddSchedule(Schedule sched) 
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
			{
				//Insert of data
				StringBuilder sbSQL = new StringBuilder();
				sbSQL.Append(@"INSERT INTO BASCHEDULEDATA (idSchedObjectId, idSchedObjType) VALUES (?, ?)");
				
				dp.AddParameter("@idSchedObjectId", EDataType.Int, 0, sched.ObjectId);
				dp.AddParameter("@idSchedObjType", EDataType.Int, 0, sched.ScheduleObjectType);
				if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.e506, "ScheduleDA - Schedule Row Inserted, but data did not.");
				}

				//Insert of schedule
				sbSQL.Length = 0;
				sbSQL.Append(
					@"INSERT INTO BASCHEDULE 
				    (idSchedObjectId, idSchedObjType, schEnabled, schType, schInterval, schSubDayType, schSubDayInterval, schRelativeInterval, schRecurrenceFactor, schStartDate, schStartTime, schEndTime) 
				    VALUES 
				    (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)");
				// The ? placeholders are positional, so parameters are added in the order of the
				// column list. StartDate, StartTime and EndTime are passed as Int, the same way
				// BuildScheduleObject reads them back.
				dp.AddParameter("@idSchedObjectId", EDataType.Int, 0, sched.ObjectId);
				dp.AddParameter("@idSchedObjType", EDataType.Int, 0, sched.ScheduleObjectType);
				dp.AddParameter("@schEnabled", EDataType.Boolean, 0, sched.Enabled);
				dp.AddParameter("@schType", EDataType.Int, 0, sched.ScheduleType);
				dp.AddParameter("@schInterval", EDataType.Int, 0, sched.Interval);
				dp.AddParameter("@schSubDayType", EDataType.Int, 0, sched.SubDayType);
				dp.AddParameter("@schSubDayInterval", EDataType.Int, 0, sched.SubDayInterval);
				dp.AddParameter("@schRelativeInterval", EDataType.Int, 0, sched.RelativeInterval);
				dp.AddParameter("@schRecurrenceFactor", EDataType.Int, 0, sched.RecurrenceFactor);
				dp.AddParameter("@schStartDate", EDataType.Int, 0, sched.StartDate);
				dp.AddParameter("@schStartTime", EDataType.Int, 0, sched.StartTime);
				dp.AddParameter("@schEndTime", EDataType.Int, 0, sched.EndTime);
				if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.e506, "ScheduleDA - Schedule Row Inserted, but Schedule did not.");
				}
			}
		}
		/// <summary>
		/// Upserts the next run time for the schedule guid, then sets Enabled on the Job with that
		/// guid and saves it. It returns true whenever it completes, because every failure path
		/// throws.
		/// </summary>
		public bool UpdateSchedule(Schedule sched) 
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider()) {
				try {
					//Update of data
					StringBuilder sbSQL = new StringBuilder();
					sbSQL.Append(@"UPDATE BASCHEDULEDATA SET schedNextRunTime = ? WHERE guidSchedule = ?");

					// The boolean argument tells the provider whether the time equals
					// DateTime.MinValue, which is the value BuildScheduleObject uses for a null
					// next run time.
					dp.AddParameter("@schedNextRunTime", EDataType.DateTime, 0, (sched.ScheduleData.NextRunTime ==  DateTime.MinValue),sched.ScheduleData.NextRunTime);
					dp.AddParameter("@guidSchedule", EDataType.Guid, 0, sched.GuidStartTimer);	
						
					// No row updated means no data row carries this guid yet, so one is inserted.
					// If that insert also affects no rows, e506 is thrown.
					if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
					{
						sbSQL.Length = 0;
						sbSQL.Append(@"INSERT INTO BASCHEDULEDATA (guidSchedule, schedNextRunTime) VALUES (?, ?)");

						dp.AddParameter("@guidSchedule", EDataType.Guid, 0, sched.GuidStartTimer);
						dp.AddParameter("@schedNextRunTime", EDataType.DateTime, 0, (sched.ScheduleData.NextRunTime ==  DateTime.MinValue), sched.ScheduleData.NextRunTime);

						if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
						{
							throw new CSchedulerException(BaseApplicationException.ENumberError.e506, "ScheduleDA - Schedule Row Inserted, but data did not.");
						}
					}

					// The Job is fetched with a full load using GuidStartTimer, the same guid that
					// keys the data row above.
					Prirenor.Metadata.Scheduler.Job job = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Scheduler.Job>(sched.GuidStartTimer, LoadType.FullLoad);

                    job.Enabled = sched.Enabled;
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.Save(job);
					return true;
				}
				catch (ProviderException pe) 
				{
					
					throw new CSchedulerException(BaseApplicationException.ENumberError.e507, pe.Message, pe);
				}
			}
		}

		/// <summary>
		/// Delegates deletion to the job log service, keyed by the schedule's start-timer guid, and
		/// touches no scheduler table here.
		/// </summary>
		public void DeleteSchedule(Schedule sched) 
		{
			var jobLogService = ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Log.Loggers.Jobs.JobLogService>.Service;
            jobLogService.DeleteSchedule(sched.GuidStartTimer);
		}

		/// <summary>
		/// Soft delete: sets schEnabled to 0 for the object id and type. Both readers filter on
		/// schEnabled = 1, so they stop returning the schedule while its rows stay in the tables.
		/// </summary>
		public void MarkScheduleAsDeleted(Schedule sched) 
		{	
			using (IDataProvider dp = UtilServer.CreateDataProvider())
			{
				try
				{
					string SQL = "UPDATE BASCHEDULE SET schEnabled = 0 WHERE idSchedObjectId = ? AND idSchedObjType = ? ";
					dp.AddParameter("@idSchedObjectId", EDataType.Int, 0, sched.ObjectId);
					dp.AddParameter("@idSchedObjType", EDataType.Int, 0, sched.ScheduleObjectType);

					dp.RunQuery(SQL);
				} 
				catch (ProviderException pe) 
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.e509, pe.Message, pe);
				}
			}	
		}

		/// <summary>
		/// Follows the same update-then-insert pattern as UpdateSchedule but does not touch the Job
		/// metadata. Provider errors become e465.
		/// </summary>
		public void UpdateNextRunTime(Schedule sched, DateTime dNextRunTime) 
		{
			using (IDataProvider dp = UtilServer.CreateDataProvider())
			{
				try 
				{
					StringBuilder sbSQL = new StringBuilder();
					sbSQL.Append(
						@"UPDATE BASCHEDULEDATA 
					SET schedNextRunTime = ? 
					WHERE guidSchedule = ?");
					// Passing DateTime.MinValue raises the boolean flag, the same convention used
					// in UpdateSchedule.
					dp.AddParameter("@schedNextRunTime", EDataType.DateTime, 4, (dNextRunTime ==  DateTime.MinValue), dNextRunTime);
					dp.AddParameter("@guidSchedule", EDataType.Guid, 0, sched.GuidStartTimer);
					
					if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
					{
						sbSQL.Length = 0;
						sbSQL.Append(
							@"INSERT INTO BASCHEDULEDATA (guidSchedule, schedNextRunTime) VALUES (?, ?)");
						dp.AddParameter("@guidSchedule", EDataType.Guid, 0, sched.GuidStartTimer);
						dp.AddParameter("@schedNextRunTime", EDataType.DateTime, 0, (dNextRunTime == DateTime.MinValue), dNextRunTime);
						if (dp.ExecuteQuery(sbSQL.ToString()) <= 0) 
						{
							throw new CSchedulerException(BaseApplicationException.ENumberError.e506, "ScheduleDA - Schedule Row Inserted, but data did not.");
						}
					}
				} 
				catch (ProviderException pe) 
				{
					throw new CSchedulerException(BaseApplicationException.ENumberError.e465, pe.Message, pe);
				}
			}
		}

		
		#endregion

		/// <summary>
		/// Returns the BASCHEDULE rows for the schedule's object id and type, including
		/// guidSchedule, as the table named SCHEDULE. No data row is joined, so the next run time
		/// is not included.
		/// </summary>
		public DataTable GetSchedule(Schedule sched)
		{
			try
			{
				StringBuilder sbSQL = new StringBuilder();
				sbSQL.Append(
					@"SELECT BASCHEDULE.idSchedObjectId,
					BASCHEDULE.idSchedObjType,
					BASCHEDULE.schEnabled,
					BASCHEDULE.schType,
					BASCHEDULE.schInterval,
					BASCHEDULE.schSubDayType,
					BASCHEDULE.schSubDayInterval,
					BASCHEDULE.schRelativeInterval,
					BASCHEDULE.schRecurrenceFactor,
					BASCHEDULE.schStartDate,
					BASCHEDULE.schStartTime,
					BASCHEDULE.schEndTime,
					BASCHEDULE.guidSchedule 
					FROM BASCHEDULE 
					WHERE BASCHEDULE.idSchedObjectId = ? 
					AND BASCHEDULE.idSchedObjType = ?");

				using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@idSchedObjectId", EDataType.Int, 0, sched.ObjectId);
					dp.AddParameter("@idSchedObjType", EDataType.Int, 0, sched.ScheduleObjectType);
					return dp.RunQuery(sbSQL.ToString(), "SCHEDULE").Tables["SCHEDULE"];
				}
			} 
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e505, pe.Message, pe);
			}
		}

		/// <summary>
		/// Looks up the workflow class id of the active workflow that owns the task with GuidTask.
		/// A missing row or a null value leaves the result at 0; for example, a task whose workflow
		/// has wfActive = 0 gives 0.
		/// </summary>
		public int GetProcessId(Schedule sched)
		{
			int iProcess = 0;
			try {
				StringBuilder sbSQL = new StringBuilder();
				sbSQL.Append(
					@"SELECT WORKFLOW.idWFClass 
					FROM TASK 
					INNER JOIN WORKFLOW ON TASK.idWorkflow = WORKFLOW.idWorkflow 
                    WHERE TASK.guidTask = ? AND WORKFLOW.wfActive = 1");

				using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@guidTask", EDataType.Guid, 0, sched.GuidTask);

					object objProcessId = dp.RunQueryScalar(sbSQL.ToString());
					if ((objProcessId != null) && (objProcessId != DBNull.Value))
						iProcess = Convert.ToInt32(objProcessId);

					return iProcess;
				}
			}
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e510, pe.Message, pe);
			}
		}

		/// <summary>
		/// Builds a two-entry dictionary from the first row of wfClassInfoQuery. ProcessName comes
		/// from wfClsDisplayName with an empty-string default, and idWFClass defaults to 0.
		/// </summary>
		public IDictionary<string, object> GetProcessInfo(Schedule sched)
		{
			IDictionary<string, object> values = new Dictionary<string, object>();
			try {
				StringBuilder sbSQL = new StringBuilder();
				sbSQL.Append(wfClassInfoQuery);

				using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					dp.AddParameter("@guidTask", EDataType.Guid, 0, sched.GuidTask);
					
					// Rows[0] assumes at least one active row. With none, the indexing throws an
					// exception that is not a ProviderException, so it is not wrapped.
					DataTable dt = dp.RunQuery(sbSQL.ToString(), "WFCLASS").Tables[0];
					values.Add( "ProcessName", UtilCommons.NullToString(dt.Rows[0]["wfClsDisplayName"], "") );
					values.Add( "idWFClass", UtilCommons.NullToInt(dt.Rows[0]["idWFClass"],0) );
					return values;
				}
			}
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e510, pe.Message, pe);
			}
		}

		// private methods
		private Schedule BuildScheduleObject(DataRow dr)
		{
			// Maps one joined row to a Schedule. The BASCHEDULE columns go through Convert.ToInt32
			// or Convert.ToBoolean, which throw InvalidCastException on DBNull, so those columns
			// must hold values.
			Schedule sched = new Schedule();
			
			sched.Id = Convert.ToInt32(dr["idSchedule"]);
			sched.ObjectId = Convert.ToInt32(dr["idSchedObjectId"]);
			sched.ScheduleObjectType = (ScheduleObjectType)Convert.ToInt32(dr["idSchedObjType"]);
			sched.Enabled = Convert.ToBoolean(dr["schEnabled"]);			
		
			sched.ScheduleType = (ScheduleType)Convert.ToInt32(dr["schType"]);
			sched.Interval = Convert.ToInt32(dr["schInterval"]);
			sched.SubDayType = (SubdayType)Convert.ToInt32(dr["schSubDayType"]);
			sched.SubDayInterval = Convert.ToInt32(dr["schSubDayInterval"]);
			sched.RelativeInterval = Convert.ToInt32(dr["schRelativeInterval"]);
			sched.RecurrenceFactor = Convert.ToInt32(dr["schRecurrenceFactor"]);
			sched.StartDate = Convert.ToInt32(dr["schStartDate"]);
			sched.StartTime = Convert.ToInt32(dr["schStartTime"]);
			sched.EndTime = Convert.ToInt32(dr["schEndTime"]);

			//Scheduler internal info
			if( dr["idSchedData"] == DBNull.Value)
			{
				// The value stored as the Id is the id of the data row just inserted.
				sched.ScheduleData.Id = this.addScheduleData(sched);
			}
			else
			{
				// A non-null idSchedData means the join found the data row. Under the inner join
				// in GetAllSchedules this is the only case.
				sched.ScheduleData.Id = Convert.ToInt32(dr["idSchedData"]);
			}
			
			// Must run after ObjectId and ScheduleObjectType are set, because it reads both. For
			// start timers it issues one query per row.
			this.addScheduleExtendedInfo(sched);
			sched.ScheduleData.ObjectId = Convert.ToInt32(dr["idSchedObjectId"]);
			sched.ScheduleData.ScheduleObjectType = (ScheduleObjectType)Convert.ToInt32(dr["idSchedObjType"]);
			// A null next run time becomes DateTime.MinValue, which GetSchedulesForRunning then
			// treats as already due.
			sched.ScheduleData.NextRunTime = (dr["schedNextRunTime"] == DBNull.Value? DateTime.MinValue: Convert.ToDateTime(dr["schedNextRunTime"]));
            
			return sched;
		}

		/// <summary>
		/// Inserts a bare data row for the schedule's object id and type and returns its
		/// idSchedData identity. A non-positive identity throws e506, and provider errors become
		/// e507.
		/// </summary>
		private int addScheduleData(Schedule sched)
		{
			try
			{
				//Insert of data
				using (IDataProvider dp = UtilServer.CreateDataProvider())
				{
					string sSQL = @"INSERT INTO BASCHEDULEDATA (idSchedObjectId, idSchedObjType) VALUES (?, ?)";
					dp.AddParameter("@idSchedObjectId", EDataType.Int, 0, sched.ObjectId);
					dp.AddParameter("@idSchedObjType", EDataType.Int, 0, sched.ScheduleObjectType);

					int iSchedIdData = dp.RunInsertIdentity(sSQL, new Prirenor.DA.AppTablesSchema.AppTableIdentity("BASCHEDULEDATA", "idSchedData"));
					if (iSchedIdData <= 0) 
					{
						throw new CSchedulerException(BaseApplicationException.ENumberError.e506, "ScheduleDA - Schedule Row Inserted, but data did not.");
					}

					return iSchedIdData;
				}
			} 
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e507, pe.Message, pe);
			}	
		}

		private void addScheduleExtendedInfo(Schedule sched) 
		{
			try
			{
				//Important Configuration Information for a Job
				ScheduleExtendedInfo extInfo = new ScheduleExtendedInfo();
				// Only start timers get a query. Their ObjectId is used as the task id, and
				// wfActive of that task's workflow sets ActiveWorkflow. Other object types keep a
				// new ScheduleExtendedInfo with its default values.
				if (sched.ScheduleObjectType == ScheduleObjectType.StartTimer) 
				{
					using (IDataProvider dp = UtilServer.CreateDataProvider())
					{
						//We get tasks whose process is active
						string SQL = "SELECT WORKFLOW.wfActive FROM WORKFLOW INNER JOIN TASK ON  (TASK.idWorkflow = WORKFLOW.idWORKFLOW) WHERE idTask = ?";
						dp.AddParameter("@idTask", EDataType.Int, 0, sched.ObjectId);
						// If the scalar comes back null, Convert.ToBoolean yields false and the
						// workflow counts as inactive. A DBNull scalar would throw instead.
						extInfo.ActiveWorkflow = Convert.ToBoolean(dp.RunQueryScalar(SQL) );
                        
					}
				}
				sched.ScheduleExtendedInfo = extInfo;
			} 
			catch (ProviderException pe) 
			{
				throw new CSchedulerException(BaseApplicationException.ENumberError.e507, pe.Message, pe);
			}
		}

	}
}
