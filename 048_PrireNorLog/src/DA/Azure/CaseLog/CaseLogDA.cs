/*
 * Records case process-state changes and entries pairing a case with a RadNumber in two Azure
 * tables, CaseStateLog and BAWFCaseLog, and reads them back. Each write builds an info object and
 * converts it to a table entity. The entity's partition is the case id padded to ten digits and
 * its row key is the entry ticks; it is then inserted through an InsertionOperation run
 * asynchronously. Single-case lookups query one partition of CaseStateLog, while the GetAll
 * methods page through a whole table. GetAdminLog selects CaseStateLog rows with state 4 and
 * expands each through MetadataHelper into rows from the SQL database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Interfaces.CaseLog;
using PrireNor.Defs;
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.CaseLog
{
    public class CaseLogDA : CaseLogService, ILoggerService, TableStorageLoggerService<CaseLogInfo>, TableStorageLoggerService<BAWFCaseLogInfo>
    {
        private readonly CloudTable caseLogEntity;
        private readonly CloudTable caseBAWFCaseLog;

        public CaseLogDA(CloudTableClient tableClient)
        {
            caseLogEntity = tableClient.GetTableReference("CaseStateLog");
            caseBAWFCaseLog = tableClient.GetTableReference("BAWFCaseLog");
            // Setup depends only on whether CaseStateLog exists. When it is missing, both tables
            // are created and both migrators run, each given this instance as target and a new
            // LocalSQL.CaseLogDA as source.
            if(!caseLogEntity.Exists()){
                caseLogEntity.CreateIfNotExists();
                caseBAWFCaseLog.CreateIfNotExists();
                new Migrators.CaseLogMigrator().MigrateRecords(this, new LocalSQL.CaseLogDA());
                new Migrators.BAWFCaseLogMigrator().MigrateRecords(this, new LocalSQL.CaseLogDA());
            }
        }

        public void addToProcessStateLog(int m_idCase, EProcessState m_processState, int m_idUser, DateTime m_entryDate, int m_duration)
        {
            // The process state is stored by its integer value in IdState. Two records for the
            // same case with the same entry date produce the same partition and row key.
            var result = ToInsertionOperations(new CaseLogInfo()
            {
                IdCase = m_idCase,
                IdState = (int)m_processState,
                IdUser = m_idUser,
                CslEntryDate = m_entryDate,
                Duration = m_duration
            }).Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(CaseLogInfo caseLogInfo) {
            return new[] { new InsertionOperation(caseLogEntity, PartitionedByCase(caseLogInfo)) };
        }

        public void addToCaseLog(int idCase, string radNumber)
        {
            // Unlike process-state records, the entry date here is taken from the local clock
            // rather than passed in.
            var result = ToInsertionOperations(new BAWFCaseLogInfo()
            {
                IdCase = idCase,
                RadNumber = radNumber,
                WfCaseLogEntryDate = DateTime.Now
            }).Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(BAWFCaseLogInfo bawfCaseLogInfo)
        {
            return new[] { new InsertionOperation(caseBAWFCaseLog, PartitionedByCase(bawfCaseLogInfo)) };
        }

        private static CaseLogEntry PartitionedByCase(CaseLogInfo caseLogInfo)
        {
            // Case 42 becomes partition 0000000042. Padding to ten digits, the width of
            // int.MaxValue, keeps string order equal to numeric order for non-negative ids. The
            // row key is the plain tick count, so rows whose tick strings share a length sort
            // oldest first.
            return FillEntryValues(
                string.Format("{0}", caseLogInfo.IdCase).PadLeft(10, '0'),
                ((long)caseLogInfo.CslEntryDate.Ticks).ToString(),
                caseLogInfo
            );
        }

        private static CaseLogEntry FillEntryValues(string partitionKey, string rowKey, CaseLogInfo caseLogInfo){
            return new CaseLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdUser = caseLogInfo.IdUser,
                IdCase = caseLogInfo.IdCase,
                IdState = caseLogInfo.IdState,
                ClsEntryDate = caseLogInfo.CslEntryDate,
                Duration = caseLogInfo.Duration
            };
        }

        private static BAWFCaseLogEntry PartitionedByCase(BAWFCaseLogInfo caseLogInfo)
        {
            // Uses the same key scheme as the CaseLogInfo overload, with WfCaseLogEntryDate as the
            // time.
            return FillEntryValues(
                string.Format("{0}", caseLogInfo.IdCase).PadLeft(10, '0'),
                ((long)caseLogInfo.WfCaseLogEntryDate.Ticks).ToString(),
                caseLogInfo
            );
        }

        private static BAWFCaseLogEntry FillEntryValues(string partitionKey, string rowKey, BAWFCaseLogInfo caseLogInfo)
        {
            return new BAWFCaseLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdCase = caseLogInfo.IdCase,
                RadNumber = caseLogInfo.RadNumber,
                WfCaseLogEntryDate = caseLogInfo.WfCaseLogEntryDate
            };
        }

        public DateTime getLastProcessStateLogEntry(int iProcId)
        {
            // Takes the first entity the query returns for the case's padded partition key; when
            // the case has no rows, the result is DateTime.MinValue.
            var query = new TableQuery<CaseLogEntry>().Where(
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, string.Format("{0}", iProcId).PadLeft(10, '0'))
            ).Take(1);

            var result = caseLogEntity.ExecuteQuery(query);

            if((CaseLogEntry)result.FirstOrDefault() != null)
                return ((CaseLogEntry)result.FirstOrDefault()).ClsEntryDate;
            return DateTime.MinValue;
        }

        public EProcessState getLastProcessEntryState(int iProcId)
        {
            var query = new TableQuery<CaseLogEntry>().Where(
              TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, string.Format("{0}", iProcId).PadLeft(10, '0'))
            ).Take(1);

            var result = caseLogEntity.ExecuteQuery(query);

            // Enum.ToObject converts the stored integer without checking that it is a defined
            // EProcessState; a case with no rows yields Running.
            if((CaseLogEntry)result.FirstOrDefault() != null)
                return (EProcessState)Enum.ToObject(typeof(EProcessState),((CaseLogEntry)result.FirstOrDefault()).IdState);
            return EProcessState.Running;
        }

        public List<CaseLogInfo> GetAllCaseLogResult()
        {
            TableContinuationToken token = null;
            var result = new List<CaseLogEntry>();
            do
            {
              // Continuation tokens are followed until none remain, so the list holds every row
              // from every partition.
              var queryResult = caseLogEntity.ExecuteQuerySegmented(new TableQuery<CaseLogEntry>(), token);
              result.AddRange(queryResult.Results);
              token = queryResult.ContinuationToken;
            } while(token != null);
            // The entity's ClsEntryDate is copied into the info object's CslEntryDate.
            return result.Select(entry => new CaseLogInfo(){IdUser = entry.IdUser, IdCase = entry.IdCase, IdState = entry.IdState, CslEntryDate = entry.ClsEntryDate, Duration = entry.Duration}).ToList();
        }


        public List<BAWFCaseLogInfo> GetAllBAWFCaseLogResult()
        {
            TableContinuationToken token = null;
            var result = new List<BAWFCaseLogEntry>();
            do
            {
              var queryResult = caseBAWFCaseLog.ExecuteQuerySegmented(new TableQuery<BAWFCaseLogEntry>(), token);
              result.AddRange(queryResult.Results);
              token = queryResult.ContinuationToken;
            } while(token != null);
            return result.Select(entry => new BAWFCaseLogInfo(){IdCase = entry.IdCase, WfCaseLogEntryDate = entry.WfCaseLogEntryDate, RadNumber = entry.RadNumber}).ToList();
        }

        private static TableQuery<CaseLogEntry> AssembleQuery(IEnumerable<string> filters)
        {   
            return new TableQuery<CaseLogEntry>().Where(
              filters.Aggregate((filterA, filterB) => TableQuery.CombineFilters(filterA, "and", filterB))
            ).Take(1000);
        }

        public List<AdminLogInfo> GetAdminLog(int idCase)
        {
            // Restricts the query to the case's partition and to rows whose IdState equals 4, with
            // Take(1000) as the query's take count.
            var query = new TableQuery<CaseLogEntry>().Where(
                TableQuery.CombineFilters(
                    TableQuery.GenerateFilterCondition(
                        "PartitionKey", QueryComparisons.Equal, string.Format("{0}", idCase).PadLeft(10, '0')
                    ),
                    "and",
                    TableQuery.GenerateFilterConditionForInt(
                        "IdState", QueryComparisons.Equal, 4
                    )
                )
            ).Take(1000);

            var result = caseLogEntity.ExecuteQuery(query);
            // Each matching entry triggers its own SQL query in MetadataHelper, and all resulting
            // rows are concatenated in entry order.
            return FromcaseLogEntryToAdminLogInfo(result);
        }

        private List<AdminLogInfo> FromcaseLogEntryToAdminLogInfo(IEnumerable<CaseLogEntry> caseLogEntries)
        {
            var adminLogInfoList = new List<AdminLogInfo>();
            foreach(var caseLogEntry in caseLogEntries){
                adminLogInfoList.AddRange(MetadataHelper.GetAdminLogInfoList(caseLogEntry));
            }
            return adminLogInfoList;
        }
    }

    /// <summary>
    /// Entity stored in CaseStateLog. Its property names are the table's column names, so the
    /// IdState filter in GetAdminLog depends on this name.
    /// </summary>
    public class CaseLogEntry : TableEntity
    {
        public int IdCase { get; set; }
        public int IdState { get; set; }
        public int IdUser { get; set; }
        public DateTime ClsEntryDate { get; set; }
        public int? Duration { get; set; }
    }
}
