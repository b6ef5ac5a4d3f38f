/*
 * Stores audit events as rows in the BAAuditLog Azure table, building one insert per event.
 */
using Prirenor.Trace.Audit.Logs.Model;
using Prirenor.Trace.Audit.Logs.Services.TableStorage.Util;
using LanguageExt;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace Prirenor.Trace.Audit.Logs.Services.TableStorage
{
    internal class TableStorageLoggerService : IAuditLoggerService
    {
        private const string TABLE_STORAGE_AUDIT_NAME = "BAAuditLog";
        private readonly CloudTable _table;
        private readonly string _clientApp;

        /// <summary>
        /// The validator must be a TableStorage instance. Its connection string is parsed, which
        /// throws if malformed, and the table is created synchronously if missing. An invalid
        /// validator leaves _table null, so Log does nothing.
        /// </summary>
        public TableStorageLoggerService(IAuditLogValidator auditLog)
        {
            if (!auditLog.IsValid)
            {
                return;
            }

            var storageAccount = CloudStorageAccount.Parse(((TableStorage)auditLog).AccountStorage);
            var tableClient = storageAccount.CreateCloudTableClient();
            this._table = tableClient.GetTableReference(TABLE_STORAGE_AUDIT_NAME);
            this._table.CreateIfNotExists();
            this._clientApp = auditLog.ClientApp;
        }

        public void Log<T>(ILogEvent<T> logEvent)
        {
            if(this._table != null)
            {
                var insertions = this.ToInsertionOperations(logEvent);
                // Each insertion's table runs its operation through ExecuteAsync. The returned
                // task is not awaited, so Log returns before the insert finishes.
                insertions.Map(e => e.Map((table, op) => table.ExecuteAsync(op)));
            }
        }

        private Lst<InsertionOperation> ToInsertionOperations<T>(ILogEvent<T> logEvent)
        {
            var entity = TableStorageEventEntity.FromEvent(logEvent, this._clientApp);
            var insertionOperation = new InsertionOperation(this._table, entity);
            return List(insertionOperation);
        }
    }
}
