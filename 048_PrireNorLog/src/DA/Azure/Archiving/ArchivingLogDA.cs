/*
 * Writes archiving outcomes to the Azure table ArchivingAsc and reads them back as
 * ArchivingLogInfo objects. On write, each record becomes an ArchivingLogEntry keyed by package
 * and reversed timestamp, wrapped in an InsertionOperation and run asynchronously. On read, every
 * page of the table is fetched and each entity is copied back into the info type. The table-client
 * constructor creates the table and runs a migration from the LocalSQL store when the table is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Log.DA.Azure.Audit;
using Prirenor.Interfaces.ArchivingLog;
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Archiving
{
    public class ArchivingLogDA : ArchivingLogService, ILoggerService, TableStorageLoggerService<ArchivingLogInfo>
    {
        private readonly CloudTable archivingAsc;

        public ArchivingLogDA(CloudTableClient tableClient)
        {
            archivingAsc = tableClient.GetTableReference("ArchivingAsc");
            // Migration happens only in the constructor call that creates the table; once Exists
            // returns true, later instances skip both steps.
            if (!archivingAsc.Exists()){
                archivingAsc.Create();
                new Migrators.ArchivingLogMigrator().MigrateRecords(this, new LocalSQL.ArchivingLogDA());
            }
        }

        /// <summary>
        /// Uses the given table as it is, with no existence check, creation or migration.
        /// </summary>
        public ArchivingLogDA(CloudTable archivingLogMock)
        {
            this.archivingAsc = archivingLogMock;
        }

        public void AddToArchivingLog(Guid idPackage, bool isSuccess, Guid? idCase, string logMessage)
        {
            // Each operation from ToInsertionOperations is mapped to an ExecuteAsync call on its
            // own table, and ToList enumerates the mapped sequence. LogData is the local
            // DateTime.Now at the moment of the call.
            var result = ToInsertionOperations(new ArchivingLogInfo(){
                IdCase = idCase,
                IdPackege = idPackage,
                IsSuccess = isSuccess,
                LogData = DateTime.Now,
                LogMessage = logMessage
            }).Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(ArchivingLogInfo record)
        {
            return new[] { new InsertionOperation(archivingAsc, ArchivingLogPartitionedBy(record)) };
        }

        public List<ArchivingLogInfo> GetArchivingLogQueryResult()
        {
          var result = new List<ArchivingLogEntry>();
          TableContinuationToken token = null;
          // Reads page by page until the service returns no continuation token; an empty table
          // yields one empty page and so an empty list.
          do
          {
            var queryResult = archivingAsc.ExecuteQuerySegmented(new TableQuery<ArchivingLogEntry>(), token);
            token = queryResult.ContinuationToken;
            result.AddRange(queryResult.Results);
          } while(token != null);
          return FromRuleArchivingLogEntryToArchivingLogInfo(result);
        }

        private List<ArchivingLogInfo> FromRuleArchivingLogEntryToArchivingLogInfo(List<ArchivingLogEntry> assignationLogEntries)
        {
            var assignationLogInfos = new List<ArchivingLogInfo>();
            foreach (var item in assignationLogEntries)
            {
                assignationLogInfos.Add(
                  new ArchivingLogInfo()
                  {
                      IdCase = item.IdCase,
                      IdPackege = item.IdPackege,
                      IsSuccess = item.IsSuccess,
                      LogData = item.LogData,
                      LogMessage = item.LogMessage,
                  }
                );
            }
            return assignationLogInfos;
        }

        private ArchivingLogEntry ArchivingLogPartitionedBy(ArchivingLogInfo record)
        {
            // Newer records get smaller row keys, so within a package's partition they sort first:
            // Ticks of 100 give row key 9223372036854775707 and Ticks of 200 give
            // 9223372036854775607. The Guid's default string form is 36 characters, so PadLeft(10)
            // leaves it unchanged.
            return FillEntryValues(
                string.Format("{0}", record.IdPackege).PadLeft(10, '0'),
                (long.MaxValue - record.LogData.Ticks).ToString(),
                record
            );
        }

        private ArchivingLogEntry FillEntryValues(string partitionKey, string rowKey, ArchivingLogInfo record){
            return new ArchivingLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdCase = record.IdCase,
                IdPackege = record.IdPackege,
                IsSuccess = record.IsSuccess,
                LogData = record.LogData,
                LogMessage = record.LogMessage
            };
        }
    }
}
