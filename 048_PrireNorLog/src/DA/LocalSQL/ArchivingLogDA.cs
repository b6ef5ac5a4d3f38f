using Prirenor.DA;
using Prirenor.DA.Defs;
using PrireNor.Log.Loggers;
using System;
using System.Collections.Generic;
using System.Data;

namespace PrireNor.Log.DA.LocalSQL
{
    /// <summary>
    /// Writes and reads the outcome of each archiving package run, one row per call.
    /// </summary>
    public class ArchivingLogDA : ArchivingLogService, ILoggerService
    {
        /// <summary>
        /// Adds one log row. A null idCase and a null or empty message are stored as database NULL.
        /// </summary>
        public void AddToArchivingLog(Guid idPackage, bool isSuccess, Guid? idCase, string logMessage)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {

                provider.AddParameter("@idPackage", EDataType.Guid, 16, idPackage);
                provider.AddParameter("@success", EDataType.Boolean, 0, isSuccess);
                // The flag argument marks the value as NULL when idCase has no value.
                provider.AddParameter("@idCase", EDataType.Guid, 16, !idCase.HasValue, idCase);
                // Size falls back to 1 for an empty message, which is then passed as NULL rather
                // than as an empty string.
                provider.AddParameter("@message", EDataType.NText, (!String.IsNullOrEmpty(logMessage) ? logMessage.Length : 1), String.IsNullOrEmpty(logMessage), logMessage);
                provider.ExecuteQuery("INSERT INTO ArchivingLog (idPackage, isSuccess, idCase, logMessage) VALUES (@idPackage, @success, @idCase, @message)");
            }
        }

        /// <summary>
        /// Retrieves a list of Archiving Log table rows, ordered by log date, newest first
        /// </summary>
        /// <returns>List of ArchivingLogInfo objects, filled with the queried data from the database</returns>
        public List<Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo> GetArchivingLogQueryResult()
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // Newest entries come first; the rows are mapped in that same order.
                string query = " SELECT idPackage, idCase, isSuccess, logData, logMessage FROM ARCHIVINGLOG ORDER BY logData DESC";
                DataTable dt = dataProvider.RunQuery(query.ToString(), "ARCHIVINGLOG").Tables["ARCHIVINGLOG"];
                return GetArchivingLogInfoList(dt.Rows);
            }
        }

        /// <summary>
        /// Gets ArchivingLogInfo objects from a query result set
        /// </summary>
        /// <param name="rows">Query result set</param>
        /// <returns>List of ArchivingLogInfo objects, filled with data from the query result set</returns>
        private List<Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo> GetArchivingLogInfoList(DataRowCollection rows)
        {
            List<Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo> archivingLogList = new List<Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo>();

            foreach (DataRow row in rows)
            {
                archivingLogList.Add(GeArchivingLogInfoElem(row));
            }

            return archivingLogList;
        }

        /// <summary>
        /// Gets ArchivingLogInfo elem from a data row
        /// </summary>
        /// <param name="row">Query result set row</param>
        /// <returns>ArchivingLogInfo object, filled with data from the query result set row</returns>
        private Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo GeArchivingLogInfoElem(DataRow row)
        {
            Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo arch = new Prirenor.Interfaces.ArchivingLog.ArchivingLogInfo();

            // idCase is read through its string form, and a NULL column becomes a null Guid.
            arch.IdCase = row["idCase"] is DBNull ? (Guid?)null : new Guid(Convert.ToString(row["idCase"]));
            // idPackage is expected to be non-null; a NULL would convert to an empty string and
            // the Guid constructor would throw.
            arch.IdPackege = new Guid(Convert.ToString(row["idPackage"]));
            arch.IsSuccess = row["isSuccess"] is DBNull ? false : Convert.ToBoolean(row["isSuccess"]);
            // A missing log date is filled with the local time of reading, not with a stored
            // value.
            arch.LogData = row["logData"] is DBNull ? DateTime.Now : Convert.ToDateTime(row["logData"]);
            arch.LogMessage = row["logMessage"] is DBNull ? String.Empty : Convert.ToString(row["logMessage"]);

            return arch;
        }
    }
}
