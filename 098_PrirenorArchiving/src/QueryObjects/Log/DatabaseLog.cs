/*
 * Writes each log entry as one row of the ArchivingLog table through a data provider created from
 * the stored configuration. Case-level calls carry a case id, package-level calls store none, and
 * errors carry their message. Start and Stop only toggle the flag that IsLogging reports; rows are
 * written either way.
 */
using Prirenor.DA;
using Prirenor.DA.Defs;
using System;

namespace Prirenor.Archiving.QueryObjects.Log
{
    public class DatabaseLog : IArchivingLog
    {

        private bool _inProcess = false;
        private CConfiguration _configuration;

        public DatabaseLog(CConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void LogSuccess(Guid packageId, Guid caseId)
        {
            AddLogData(true, packageId, caseId, string.Empty);
        }

        public void LogError(Guid packageId, Guid caseId, String errorMessage)
        {
            AddLogData(false, packageId, caseId, errorMessage);
        }

        public void LogPackageSuccess(Guid packageId)
        {
            AddLogData(true, packageId, null, string.Empty);
        }

        public void LogPackageError(Guid packageId, string errorMessage)
        {
            AddLogData(false, packageId, null, errorMessage);
        }

        public void Start()
        {
            _inProcess = true;
        }

        public void Stop()
        {
            _inProcess = false;
        }

        public bool IsLogging { get { return _inProcess; } }

        private void AddLogData(bool success, Guid packageId, Guid? caseId, String message)
        {
            const String QUERY = @"INSERT INTO ArchivingLog (idPackage, isSuccess, idCase, logMessage) VALUES (@idPackage, @success, @idCase, @message)";

            // Each entry opens its own provider, which is disposed once the insert has run.
            using (var dataProvider = GetDataProvider())
            {
                dataProvider.AddParameter("@idPackage", EDataType.Guid, 16, packageId);
                dataProvider.AddParameter("@success", EDataType.Boolean, 0, success);
                // The boolean before the value is true when there is no case id, as for
                // package-level entries.
                dataProvider.AddParameter("@idCase", EDataType.Guid, 16, !caseId.HasValue, caseId);
                // A null or empty message is sized as 1 with the flag true, since its length would
                // be 0; otherwise the size is the message length, so a 12-character message gives
                // 12.
                dataProvider.AddParameter("@message", EDataType.VarChar, String.IsNullOrEmpty(message) ? 1 : message.Length, String.IsNullOrEmpty(message), message);

                dataProvider.ExecuteQuery(QUERY);

            }
        }

        private IDataProvider GetDataProvider()
        {
            var databaseFactory = Prirenor.DA.CDatabaseFactory.getDatabaseFactory();

           return databaseFactory.createDataProvider(_configuration);

        }



    }
}
