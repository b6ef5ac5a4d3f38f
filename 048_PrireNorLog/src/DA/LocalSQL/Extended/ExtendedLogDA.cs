/*
 * Stores and reads per-case extended log entries in the BAEXTENDEDLOG table. Each public method
 * opens its own data provider from the default configuration, binds parameters, runs one SQL
 * statement and disposes the provider when its using block ends. Both read methods pass the
 * returned rows to a shared private mapper that builds one ExtendedLogInfo per row, newest entry
 * first.
 */
using PrireNor.Log.Loggers.Extended;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.ExtendedLog;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Log.DA.LocalSQL.Extended
{
    public class ExtendedLogDA : ExtendedLogService, ILoggerService
    {
        public void AddToExtendedLog(int idCase, string contentLog)
        {
            using (IDataProvider db = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var queryBuilder =
                    " INSERT INTO BAEXTENDEDLOG (idCase, elEntryDate, elEntry) VALUES(@idCase, @elEntryDate, @elEntry) ";

                db.AddParameter("@idCase", EDataType.Int, 0, idCase);
                // The entry date comes from the local clock at insert time, not from the caller.
                db.AddParameter("@elEntryDate", EDataType.DateTime, 0, DateTime.Now);
                // The parameter size is the text length, so a null contentLog throws here before
                // any query runs.
                db.AddParameter("@elEntry", EDataType.NVarChar, contentLog.Length, contentLog.ToString());

                db.RunQuery(queryBuilder);
            }


        }

        public void DeleteExtendedLogIdCase(int idCase)
        {
            using (IDataProvider db = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                db.AddParameter("@idCase", EDataType.Int, 4, idCase);
                // Removes every entry for the case; a case with no entries simply deletes nothing.
                db.RunQuery("DELETE FROM BAEXTENDEDLOG WHERE idCase = @idCase");
            }
        }

        public List<ExtendedLogInfo> GetExtendedLog(int idCase)
        {
            DataSet ds;
            DataTable dt;
            
            using (IDataProvider db = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var queryBuilder =
                    " SELECT idExtendedLog, idCase, elEntryDate, elEntry FROM BAEXTENDEDLOG WHERE idCase = @idCase ORDER BY elEntryDate DESC";
                db.AddParameter("@idCase", EDataType.Int, 0, idCase);
                // The second argument names the result table, and the next line looks the rows up
                // under that same name.
                ds = db.RunQuery(queryBuilder, "BAEXTENDEDLOG");
                dt = ds.Tables["BAEXTENDEDLOG"];
                
                return GetExtendedLog(dt.Rows);
            }
        }

        /// <summary>
        /// Unlike the per-case read, this has no WHERE clause and loads every entry in the table.
        /// </summary>
        public List<ExtendedLogInfo> GetExtendedLogInfoQueryResult()
        {
            DataSet ds;
            DataTable dt;

            using (IDataProvider db = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                var queryBuilder =
                    " SELECT idExtendedLog, idCase, elEntryDate, elEntry FROM BAEXTENDEDLOG ORDER BY elEntryDate DESC";
                ds = db.RunQuery(queryBuilder, "BAEXTENDEDLOG");
                dt = ds.Tables["BAEXTENDEDLOG"];
                return GetExtendedLog(dt.Rows);
            }
        }
        private List<ExtendedLogInfo> GetExtendedLog(DataRowCollection rows)
        {
            List<ExtendedLogInfo> logs = new List<ExtendedLogInfo>();
            // An empty result gives an empty list rather than null.
            foreach (DataRow item in rows)
            {
                logs.Add(GetExtendedLogInfo(item));
            }
            return logs;
        }
        private ExtendedLogInfo GetExtendedLogInfo(DataRow row)
        {
            // DBNull ids become 0 and a missing date becomes the current time, so such a row sorts
            // like a new entry; Convert.ToString turns a DBNull entry into an empty string.
            return new ExtendedLogInfo
            {
                IdExtendedLog = row["idExtendedLog"] is DBNull
                    ? 0
                    : Convert.ToInt32(row["idExtendedLog"]),
                IdCase = row["idCase"] is DBNull ? 0 : Convert.ToInt32(row["idCase"]),
                ElEntryDate = row["elEntryDate"] is DBNull
                    ? DateTime.Now
                    : Convert.ToDateTime(row["elEntryDate"]),
                ElEntry = Convert.ToString(row["elEntry"])
            };
        }
    }
}
