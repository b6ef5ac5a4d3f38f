/*
 * Reads and writes the replication scheduling rows in BAREPDATA and the ENTITY rows tied to a
 * replication, and converts a replication job into the integer-coded schedule values of the
 * execution object. Each data method opens its own provider from Defs.UtilServer inside a using
 * block, binds its parameters, runs one statement (or an update followed by an insert) and
 * rethrows ProviderException as CEntityManagerException with a method-specific error number.
 * Deletion and execution logs go through JobLogService, whose log entries are reshaped into a
 * DataTable. The static mapping runs MapBusinessToExecutionObject, then GetOldScheduleParameters,
 * then GetOldRecurringParameters, which fill one OldScheduleParameters object in turn.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Prirenor.Interfaces.JobLog;
using PrireNor.Log.Loggers.Jobs;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Replication;
using Prirenor.UtilCommon;
using Job = Prirenor.Metadata.Scheduler.Replication.Job;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.EntityManager.DA
{
	/// <summary>
	/// Replication adapter data class
	/// </summary>
	public class CReplicationAdapterDA : IDisposable
	{
		/// <summary>
		/// Set by Dispose; it is the only field, and every method uses its own provider, so no
		/// connection outlives a call.
		/// </summary>
		private bool _mBDisposed;

		#region IDisposable Members

		/// <summary>
		/// Flips the flag the first time only; there is nothing else to release, because each
		/// provider is disposed inside the method that opened it.
		/// </summary>
		public void Dispose()
		{
			if (!this._mBDisposed)
			{
				this._mBDisposed = true;
			}
		}

		#endregion

		/// <summary>
		/// Returns the list of ids of the replications with a NextRunTime equal or less than
		/// the argument time. The methods orders the result by NextRunTime
		/// </summary>
		/// <param name="dFromDate">Date to consider minimum</param>
		/// <returns></returns>
		public DataSet GetRepsForRunning(DateTime dFromDate)
		{
			// Sorted by next run time and then by id, so the earliest due replications come first
			// and equal times keep a fixed order. Example: stored times 09:00, 10:00 and 11:00
			// with dFromDate 10:00 return two rows, 09:00 then 10:00.
			const string sqlText = @"SELECT BAREPDATA.repNextRunTime, guidReplication FROM BAREPDATA " +
			    @"  WHERE BAREPDATA.repNextRunTime <= @repNextRunTime ORDER BY BAREPDATA.repNextRunTime, guidReplication ";

		    try
		    {
		        using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
		        {
		            dbProv.AddParameter("@repNextRunTime", Prirenor.DA.Defs.EDataType.DateTime, 0, dFromDate);

		            return dbProv.RunQuery(sqlText, "BAREPCONFIGURATION");
		        }
		    }
		    catch (Prirenor.DA.Exceptions.ProviderException exp)
		    {
		        // Only the provider's message is carried into the new exception, under the
		        // ERR_GET_REPS_FOR_RUNNING number.
		        throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_GET_REPS_FOR_RUNNING, exp.Message);
		    }
		}

		/// <summary>
		/// Returns the ids and next run times of all the replications.
		/// </summary>
		/// <returns></returns>
		public DataSet GetAllReps()
		{
			// There is no filter and no ORDER BY, so rows come back in whatever order the database
			// gives.
			const string sqlText = "SELECT repNextRunTime, guidReplication FROM  BAREPDATA ";

			try
			{
				using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
				{
					return dbProv.RunQuery(sqlText, "BAREPCONFIGURATION");
				}
			}
			catch (Prirenor.DA.Exceptions.ProviderException exp)
			{
				throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_GETALL_REPS, exp.Message);
			}
		}

		/// <summary>
		/// Adds a new replication using the specified id.
		/// </summary>
		/// <param name="guidReplication"></param>
		public void AddReplication(Guid guidReplication)
		{
			// There is no catch here, so a ProviderException reaches the caller as it is; only a
			// zero row count becomes a CEntityManagerException.
			using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
			{
				// Only guidReplication is supplied, so repNextRunTime gets whatever the table
				// assigns when no value is given.
				const string sqlText = "INSERT INTO BAREPDATA ( guidReplication ) VALUES ( ? )";
				
				// The Guid is bound with the Image data type, as every guidReplication parameter
				// in this class is.
				dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, guidReplication);

				// A count of zero or less counts as a failed insert and raises ERR_ADD_REPLICATION
				// with a resource message.
				if (dbProv.ExecuteQuery(sqlText) <= 0)
				{
					throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_ADD_REPLICATION, 
						Prirenor.UtilCommon.CResources.GetResourceString("CRepDA_NoDataInserted", "CReplicationDA - Replication Row Inserted, but data did not."));	
				}
			}
		}

		/// <summary>
		/// Returns the entities of a replication with the specified Id
		/// </summary>
		public DataTable GetRepEntities(Guid idReplication)
		{
			// An id that matches no ENTITY row gives an empty table, not an exception.
			const string sqlText = "SELECT idEnt, entName, entDisplayName, entExtSrc  FROM ENTITY  WHERE guidReplication = ? ";

		    try
		    {
		        using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
		        {
		            dbProv.AddParameter("@guidReplication", Prirenor.DA.Defs.EDataType.Image, 0, idReplication);

		            // Only the first table of the returned DataSet, named REPENTS, is passed back.
		            return dbProv.RunQuery(sqlText, "REPENTS").Tables[0];
		        }
		    }
		    catch (Prirenor.DA.Exceptions.ProviderException exp)
		    {
		        throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_GET_REP_ENTITIES, exp.Message);
		    }
		}

		/// <summary>
		/// Updates the record of a replication in the DB or creates a new one if it does not exist.
		/// </summary>
		public bool UpdateReplication(Guid idReplication, DateTime dtNextRunTime)
		{
			string sqlText;

		    try
		    {
		        using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
		        {
		            // Update first; the insert below runs only when no row matched. Example: for
		            // an id with no BAREPDATA row the update affects 0 rows, so the insert creates
		            // the row with the given time.
		            sqlText = "UPDATE BAREPDATA SET repNextRunTime = ? WHERE guidReplication = ?";

		            // The fourth argument is true exactly when the time equals DateTime.MinValue;
		            // the same pair is passed again for the insert.
		            dbProv.AddParameter("@repNextRunTime", Prirenor.DA.Defs.EDataType.DateTime, 0,
		                dtNextRunTime == DateTime.MinValue, dtNextRunTime);

		            dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, idReplication);

		            // Only a count of exactly zero leads to the insert; any positive count is
		            // taken as success.
		            if (dbProv.ExecuteQuery(sqlText) == 0) //no rows update	
		            {
		                sqlText = "INSERT INTO BAREPDATA ( guidReplication, repNextRunTime ) VALUES ( ?, ? )";

		                // The insert lists the id before the time, so its parameters are added in
		                // that order to match its placeholders.
		                dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, idReplication);
		                dbProv.AddParameter("@repNextRunTime", Prirenor.DA.Defs.EDataType.DateTime, 0,
		                    dtNextRunTime == DateTime.MinValue, dtNextRunTime);

		                if (dbProv.ExecuteQuery(sqlText) <= 0)
		                {
		                    throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_ADD_REPLICATION,
		                        Prirenor.UtilCommon.CResources.GetResourceString("CRepDA_NoDataInserted", "CReplicationDA - Replication Row Inserted, but data did not."));
		                }
		            }

		            // Returns true on every path that does not throw; failures reach the caller
		            // only as exceptions.
		            return true;
		        }
		    }
		    catch (Prirenor.DA.Exceptions.ProviderException exp)
		    {
		        throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_UPDATE_REPLICATION, exp.Message);
		    }
		}

		/// <summary>
		/// Removes a replication with the specified Id through the job log service
		/// </summary>
		public bool DeleteReplication(Guid idReplication)
		{
            // No statement runs here; the result is whatever JobLogService returns for this id.
            return ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.DeleteReplication(idReplication);
		}

		/// <summary>
		/// Updates the next run time of a replication in the DB
		/// </summary>
		public void UpdateNextRunTime(Guid idReplication, DateTime dNextRunTime)
		{
		    try
		    {
		        using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
		        {
		            // Same update-then-insert pattern as UpdateReplication, but nothing is
		            // returned and provider errors are wrapped as ERR_UPDATE_NEXTRUNTIME.
		            string sqlText = "UPDATE BAREPDATA SET  repNextRunTime = ?  WHERE guidReplication = ? ";

		            dbProv.AddParameter("@repNextRunTime", Prirenor.DA.Defs.EDataType.SmallDateTime, 4,
		                dNextRunTime == DateTime.MinValue, dNextRunTime);

		            dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, idReplication);
		            if (dbProv.ExecuteQuery(sqlText) == 0)
		            {
		                sqlText = "INSERT INTO BAREPDATA ( guidReplication, repNextRunTime ) VALUES ( ?, ? )";

		                dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, idReplication);
		                dbProv.AddParameter("@repNextRunTime", Prirenor.DA.Defs.EDataType.DateTime, 0,
		                    dNextRunTime == DateTime.MinValue, dNextRunTime);

		                if (dbProv.ExecuteQuery(sqlText) == 0)
		                {
		                    throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_ADD_REPLICATION,
		                        Prirenor.UtilCommon.CResources.GetResourceString("CRepDA_NoDataInserted", "CReplicationDA - Replication Row Inserted, but data did not."));
		                }
		            }
		        }
		    }
		    catch (Prirenor.DA.Exceptions.ProviderException exp)
		    {
		        throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_UPDATE_NEXTRUNTIME, exp.Message);
		    }
		}

		/// <summary>
		/// Returns the next run time of the replication with the specified Id
		/// </summary>
		public DataTable GetNextRunTime(Guid id)
		{
			// An id with no BAREPDATA row gives zero rows, so callers must check Rows.Count before
			// reading the time.
			const string sqlText = @"SELECT BAREPDATA.repNextRunTime FROM BAREPDATA WHERE guidReplication = ? ";
		    try
		    {
		        using (Prirenor.DA.IDataProvider dbProv = Defs.UtilServer.CreateDataProvider())
		        {
		            dbProv.AddParameter("@idReplication", Prirenor.DA.Defs.EDataType.Image, 0, id);

		            return dbProv.RunQuery(sqlText, "REPLICATION").Tables[0];
		        }
		    }
		    catch (Prirenor.DA.Exceptions.ProviderException exp)
		    {
		        throw new Defs.CEntityManagerException(Defs.BaseApplicationException.ENumberError.ERR_UPDATE_REPLICATION_NEXTRUNTIME, exp.Message);
		    }
		}

		/// <summary>
		/// Returns a data table with the log information of a replication execution
		/// </summary>
		/// <param name="idReplication"></param>
		/// <returns></returns>
		public DataTable getExecutionLog(Guid idReplication)
		{
            // The log entries from JobLogService are turned into the BAREPLOG layout by
            // BARepLogInfoToDataTable.
            return BARepLogInfoToDataTable(ServiceLocator.GlobalLazyComponentForLegacyCode<JobLogService>.Service.getExecutionLog(idReplication));
		}

        /// <summary>
        /// Converts a BARepLogInfo to a datatable
        /// </summary>
        /// <param name="adminLogInfo"></param>
        /// <returns></returns>
        private DataTable BARepLogInfoToDataTable(List<BARepLogInfo> adminLogInfo)
        {
            // The order of the columns added here fixes the order of the values in each row added
            // below.
            var dt = new DataTable("BAREPLOG");
            dt.Columns.Add("idRepLog", typeof(int));
            dt.Columns.Add("repExecutionDate", typeof(DateTime));
            dt.Columns.Add("repExecutionMessage", typeof(string));
            dt.Columns.Add("repExecutionResult", typeof(bool));
            dt.Columns.Add("guidReplication", typeof(Guid));

            // Values are placed by position in column order; an empty list gives the five columns
            // and no rows, and a null list throws NullReferenceException at ForEach.
            adminLogInfo.ForEach((info) =>
                dt.Rows.Add(new object[]
                            {
                                info.IdRepLog, info.RepExecutionDate, info.RepExecutionMessage, info.RepExecutionResult,
                                info.GuidReplication
                            }));

            return dt;
        }

        #region NewReplications

        /// <summary>
        /// Maps from the new object to execution
        /// </summary>
        /// <param name="replicationJob"></param>
        /// <returns></returns>
        public static PrireNor.Defs.CReplication MapBusinessToExecutionObject(ReplicationJob replicationJob)
        {
            // Only the first schedule is used; First throws InvalidOperationException when
            // Schedules is empty.
            var oldParameters = GetOldScheduleParameters(replicationJob.Job.Schedules.First());

            // The adapter is returned as a CReplication; its integer schedule fields come from the
            // parameters built above, and the start date is packed by GetIntegerDateFormat.
            var replicationAdapter = new CReplicationAdapter
                                        (
                                            replicationJob.Job,
                                            replicationJob.NextRunTime,
                                            oldParameters.Type,
                                            oldParameters.Interval,
                                            oldParameters.SubDayType,
                                            oldParameters.SubDayInterval,
                                            -1, //-1 is the default value
                                            oldParameters.RecurrenceFactor,
                                            oldParameters.StartTime,
                                            oldParameters.EndTime,
                                            GetIntegerDateFormat(oldParameters.StartDate)
                                        );
            return replicationAdapter;
        }

        private static int GetIntegerDateFormat(DateTime date)
        {
            // Packs a date as yyyyMMdd in one integer: year Y, month 3, day 7 gives Y*10000 + 307,
            // which reads as Y0307.
            return date.Year * 10000 + date.Month * 100 + date.Day;
        }

        private static OldScheduleParameters GetOldScheduleParameters(JobSchedule jobSchedule)
        {
            var oldScheduleParameters = new OldScheduleParameters();

            // A frequency type other than Daily, Weekly or Monthly leaves Type, Interval and
            // RecurrenceFactor at 0.
            switch (jobSchedule.Frequency.Type)
            {
                case ScheduleType.Daily:
                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Daily);
                    // Daily keeps its recurrence in Interval and leaves RecurrenceFactor at 0.
                    oldScheduleParameters.Interval = jobSchedule.Frequency.Recurrence;
                    break;
                case ScheduleType.Weekly:
                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Weekly);
                    // Interval is the sum of the integer values of the selected days; for example,
                    // day values 2 and 8 give 10, and no selected days give 0.
                    oldScheduleParameters.Interval = jobSchedule.DaysOfWeek.Sum(x => Convert.ToInt32(x));
                    oldScheduleParameters.RecurrenceFactor = jobSchedule.Frequency.Recurrence;
                    break;
                case ScheduleType.Monthly:
                    oldScheduleParameters.Type = Convert.ToInt32(Prirenor.Interfaces.Jobs.ScheduleType.Monthly);
                    // Monthly, like Weekly, stores its recurrence in RecurrenceFactor, while
                    // Interval holds the day of the month.
                    oldScheduleParameters.Interval = jobSchedule.DayOfMonth;
                    oldScheduleParameters.RecurrenceFactor = jobSchedule.Frequency.Recurrence;
                    break;
            }

            // The frequency fields are set first, then the time-of-day fields are added to the
            // same object.
            return GetOldRecurringParameters(jobSchedule, oldScheduleParameters);
        }

        private static OldScheduleParameters GetOldRecurringParameters(JobSchedule jobSchedule, OldScheduleParameters oldScheduleParameters)
        {
            // A non-recurring schedule gets only a start: EndDate keeps its default value and
            // EndTime stays 0.
            if (!jobSchedule.Recurring)
            {
                oldScheduleParameters.SubDayType = 1;
                // StartHour is added to today's date, so an offset of a day or more moves
                // StartDate to a later day, and GetIntegerDateFormat then packs that later day.
                oldScheduleParameters.StartDate = DateTime.Today.Add(jobSchedule.StartHour);
                // Time packed as HHmmss: 14:05:09 gives 14*10000 + 5*100 + 9 = 140509.
                oldScheduleParameters.StartTime = oldScheduleParameters.StartDate.Hour * 10000 + oldScheduleParameters.StartDate.Minute * 100 + oldScheduleParameters.StartDate.Second;
                oldScheduleParameters.SubDayInterval = -1;
            }
            else
            {
                // A recurring schedule without DailyExecution gets the same sub-day values as the
                // non-recurring case, 1 and -1.
                if (jobSchedule.DailyExecution == null)
                {
                    oldScheduleParameters.SubDayType = 1;
                    oldScheduleParameters.SubDayInterval = -1;
                }
                else
                {
                    // Hours maps to 8 and every other DailyExecution type maps to 4.
                    oldScheduleParameters.SubDayType = (jobSchedule.DailyExecution.Type == SubDayType.Hours ? 8 : 4);
                    oldScheduleParameters.SubDayInterval = jobSchedule.DailyExecution.Recurrence;
                }

                oldScheduleParameters.StartDate = DateTime.Today.Add(jobSchedule.StartHour);
                // EndHour is also added to today, so an EndHour earlier than StartHour gives an
                // EndTime smaller than StartTime.
                oldScheduleParameters.EndDate = DateTime.Today.Add(jobSchedule.EndHour);
                oldScheduleParameters.StartTime = oldScheduleParameters.StartDate.Hour * 10000 + oldScheduleParameters.StartDate.Minute * 100 + oldScheduleParameters.StartDate.Second;
                oldScheduleParameters.EndTime = oldScheduleParameters.EndDate.Hour * 10000 + oldScheduleParameters.EndDate.Minute * 100 + oldScheduleParameters.EndDate.Second;
            }

            return oldScheduleParameters;
        }

        #endregion
    }
}
