/*
 * Reads and resets working time schema rows, each method creating its own data provider from
 * UtilServer and returning a named table from the query's DataSet. The reads return one schema's
 * day rows, a user's exception rows near a date, or every row with id up to 21. The three reset
 * methods rewrite rows 1 to 7, 8 to 14 and 15 to 21, so GetAllWorkingTimeData covers all the rows
 * they maintain. Apart from the disposed flag, nothing is kept between calls.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.UtilCommon;
using Prirenor.DA;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using Prirenor.DA.Defs;

namespace PrireNor.Organization.DA
{
	/// <summary>
	/// Data access for working time schemas and their working time data.
	/// </summary>
	public class CWorkingTimeSchemaDA : IDisposable
    {        
        /// <summary>
        /// Written only by Dispose and read nowhere else; the class holds no other state.
        /// </summary>
        private bool disposed = false;
        
        /// <summary>
        /// Nothing to set up, because every method opens its own data provider.
        /// </summary>
        public CWorkingTimeSchemaDA()
        {
        }

        /// <summary>
        /// Returns a datatable with the working time stablished on the working time schema
        /// </summary>
        /// <param name="iWorkingTimeSchemaId">Working time schema selected</param>
        /// <returns>Working time datatable</returns>
        public DataTable getWorkingTimeDataCollection(int iWorkingTimeSchemaId)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                StringBuilder sql = new StringBuilder("SELECT * ");
                sql.Append(" FROM WORKINGTIMEDATA ");
                // Rows with a positive weekday come first, then zero, then negative, each group by
                // ascending weekday; for example weekdays 3, -1, 0, 1 come back as 1, 3, 0, -1.
                sql.Append(" WHERE idWorkingTimeSchema = @iWorkingTimeSchemaId ORDER BY sign(weekday) desc, weekday");
                dataProvider.AddParameter("@iWorkingTimeSchemaId", EDataType.Int, 4, iWorkingTimeSchemaId);
                return ((DataSet)dataProvider.RunQuery(sql.ToString(), "WORKINGTIMEDATA")).Tables["WORKINGTIMEDATA"];
            }
            catch (ProviderException)
            {
                // A bare throw passes the provider exception on with its original stack trace; the
                // other catch blocks in this class do the same.
                throw;
            }            
        }

        /// <summary>
        /// Returns an exception working time schema datatable of a specific user.
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <param name="dtFromDate">Date</param>
        /// <returns>Exceptions datatable</returns>
        public DataTable getExceptionDataCollection(int iUserId, DateTime dtFromDate)
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                StringBuilder sql = new StringBuilder("SELECT * ");
                sql.Append(" FROM WORKINGTIMEUSERDATA ");
                sql.Append(" WHERE idUser = @idUser ");
                // The lower bound is two days before the requested date, at the same time of day;
                // for a request at noon on the 10th, rows from noon on the 8th onward are
                // returned.
                sql.Append(" AND fromDate >= @fromDate ");
                // Only weekDay orders the rows, so rows with the same weekDay come in whatever
                // order the database gives.
                sql.Append(" ORDER BY weekDay");
                dataProvider.AddParameter("@idUser", EDataType.Int, 0, iUserId);
                dataProvider.AddParameter("@fromDate", EDataType.DateTime , 0, dtFromDate.AddDays(-2));
                return ((DataSet)dataProvider.RunQuery(sql.ToString(), "EXCEPTIONDATA")).Tables["EXCEPTIONDATA"];
            }
            catch (ProviderException)
            {
                throw;
            }            
        }

        /// <summary>
        /// Returns all default working time data schema
        /// </summary>
        /// <returns>WorkingTimeData DataTable</returns>
        public DataTable GetAllWorkingTimeData()
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string sql = string.Format(@"SELECT WORKINGTIMEDATA.* 
					FROM WORKINGTIMEDATA WHERE idWorkingTimeData <= @idWorkingTimeData");
                // The bound of 21 matches the highest id rewritten by the reset methods below.
                dataProvider.AddParameter("@idWorkingTimeData", EDataType.Int, 4, 21);
                return ((DataSet)dataProvider.RunQuery(sql, "WORKINGTIMEDATA")).Tables["WORKINGTIMEDATA"];
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Reset standard working time data to the original value
        /// </summary>
        public void ResetStandardWTD()
        {
            try
            {
                // All statements of a reset share this provider, so any parameters added earlier
                // stay attached to later statements unless cleared.
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 0,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = NULL,
					toTime1 = NULL,
					fromTime2 = NULL,
					toTime2 = NULL,
					fromTime3 = NULL,
					toTime3 = NULL,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 1
					OR idWorkingTimeData = 7");
                // This statement runs before any parameter is added, so no clear is needed before
                // the second one. Rows 1 and 7 become non-working, with all dates and time ranges
                // null.
                dataProvider.RunQuery(sql);
                sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 1,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = @date1,
					toTime1 = @date2,
					fromTime2 = @date3,
					toTime2 = @date4,
					fromTime3 = NULL,
					toTime3 = NULL,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 2 
					OR idWorkingTimeData = 3 
					OR idWorkingTimeData = 4 
					OR idWorkingTimeData = 5 
					OR idWorkingTimeData = 6");
                // The times sit on the fixed date 1900-01-01. Rows 2 to 6 get 08:00 to 12:00 and
                // 14:00 to 18:00, which is 4 + 4 = 8 working hours each.
                dataProvider.AddParameter("@date1", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 8, 0, 0));
                dataProvider.AddParameter("@date2", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 12, 0, 0));
                dataProvider.AddParameter("@date3", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 14, 0, 0));
                dataProvider.AddParameter("@date4", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 18, 0, 0));
                dataProvider.RunQuery(sql);
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Reset 24hours working time data to the original value
        /// </summary>
        public void Reset24HoursWTD()
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                // Rows 8 to 14 are all set to working, with a single range and every other range
                // null.
                string sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 1,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = @date1,
					toTime1 = @date2,
					fromTime2 = NULL,
					toTime2 = NULL,
					fromTime3 = NULL,
					toTime3 = NULL,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 8 
					OR idWorkingTimeData = 9 
					OR idWorkingTimeData = 10 
					OR idWorkingTimeData = 11 
					OR idWorkingTimeData = 12 
					OR idWorkingTimeData = 13 
					OR idWorkingTimeData = 14");
                dataProvider.AddParameter("@date1", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 0, 0, 0));
                // The range ends at midnight on 1900-01-02, not 1900-01-01, so 00:00 to 24:00
                // spans the whole 24 hours instead of an empty range.
                dataProvider.AddParameter("@date2", EDataType.DateTime, 8, new DateTime(1900, 1, 2, 0, 0, 0));
                dataProvider.RunQuery(sql);
            }
            catch (ProviderException)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Reset night shift working time data to the original value
        /// </summary>
        public void ResetNightShiftWTD()
        {
            try
            {
                IDataProvider dataProvider = UtilServer.CreateDataProvider();
                string sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 0,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = NULL,
					toTime1 = NULL,
					fromTime2 = NULL,
					toTime2 = NULL,
					fromTime3 = NULL,
					toTime3 = NULL,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 15");
                // Row 15 becomes non-working with every range null.
                dataProvider.RunQuery(sql);
                sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 1,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = @date1,
					toTime1 = @date2,
					fromTime2 = NULL,
					toTime2 = NULL,
					fromTime3 = NULL,
					toTime3 = NULL,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 16");
                // Row 16 gets a single range from 23:00 to midnight of the next day, which is 1
                // hour.
                dataProvider.AddParameter("@date1", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 23, 0, 0));
                dataProvider.AddParameter("@date2", EDataType.DateTime, 8, new DateTime(1900, 1, 2, 0, 0, 0));
                dataProvider.RunQuery(sql);
                // The parameters are cleared, so the next statement's parameters are not appended
                // to those of the previous statement.
                dataProvider.ClearParameters();
                sql = string.Format(@"UPDATE WORKINGTIMEDATA 
					SET 
					isWorking = 1,
					fromDate = NULL,
					toDate = NULL,
					fromTime1 = @date1,
					toTime1 = @date2,
					fromTime2 = @date3,
					toTime2 = @date4,
					fromTime3 = @date5,
					toTime3 = @date6,
					fromTime4 = NULL,
					toTime4 = NULL,
					fromTime5 = NULL,
					toTime5 = NULL 
					WHERE idWorkingTimeData = 17 
					OR idWorkingTimeData = 18 
					OR idWorkingTimeData = 19 
					OR idWorkingTimeData = 20 
					OR idWorkingTimeData = 21");
                // Rows 17 to 21 get 00:00 to 03:00, 04:00 to 08:00 and 23:00 to the next midnight,
                // which is 3 + 4 + 1 = 8 hours, with the same next-day end as row 16.
                dataProvider.AddParameter("@date1", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 0, 0, 0));
                dataProvider.AddParameter("@date2", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 3, 0, 0));
                dataProvider.AddParameter("@date3", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 4, 0, 0));
                dataProvider.AddParameter("@date4", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 8, 0, 0));
                dataProvider.AddParameter("@date5", EDataType.DateTime, 8, new DateTime(1900, 1, 1, 23, 0, 0));
                dataProvider.AddParameter("@date6", EDataType.DateTime, 8, new DateTime(1900, 1, 2, 0, 0, 0));
                dataProvider.RunQuery(sql);
            }
            catch (ProviderException)
            {
                throw;
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Release resourcers
        /// </summary>
        public void Dispose()
        {
            // Only the flag changes; no data provider is held by the instance, so there is nothing
            // to release here.
            if (!this.disposed)
            {
                disposed = true;
            }
        }
        #endregion	
    }
}
