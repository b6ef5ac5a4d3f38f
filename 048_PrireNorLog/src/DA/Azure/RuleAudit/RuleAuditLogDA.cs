/*
 * Stores rule audit records in the "RuleAuditAsc" Azure table and reads them back. The
 * table-client constructor creates the table when it is missing and then runs
 * RuleAuditLogMigrator, which receives this instance as the target and the local SQL rule audit
 * store as the source; the CloudTable constructor skips both steps. Writes go through
 * ToInsertionOperations, which maps a RuleAuditLogInfo to one entry partitioned by zero-padded
 * field name, with a row key that sorts newest first. Reads page through the whole table and
 * convert the entries back to RuleAuditLogInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.RuleAudit;
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Table;
using PrireNor.Log.Migrators;
using Prirenor.Interfaces.Logs.Performance;
using LanguageExt;
using static LanguageExt.Prelude;
using PrireNor.Log.DA.Azure.Jobs;

namespace PrireNor.Log.DA.Azure.RuleAudit
{
    public class RuleAuditLogDA : RuleAuditLogService, TableStorageLoggerService<RuleAuditLogInfo>
    {
        private readonly CloudTable ruleAuditLogAsc;

        public RuleAuditLogDA(CloudTableClient tableClient)
        {
            ruleAuditLogAsc = tableClient.GetTableReference("RuleAuditAsc");

            // Migration runs only when this constructor has just created the table, so an existing
            // table is never migrated again.
            if (ruleAuditLogAsc.Exists())
            {
                return;
            }

            ruleAuditLogAsc.Create();
            new RuleAuditLogMigrator().MigrateRecords(this, new LocalSQL.RuleAuditLogDA());
        }

        public RuleAuditLogDA(CloudTable ruleAuditLogMock)
        {
            ruleAuditLogAsc = ruleAuditLogMock;
        }

        public void AddRuleAuditLog(char actionType, string fieldName, string oldValue, string newValue, DateTime updateDate, int ruleLength)
        {
            // ToList enumerates the mapped sequence, which starts each ExecuteAsync; the returned
            // tasks are not awaited, so this method returns before the insert finishes.
            ToInsertionOperations(new RuleAuditLogInfo()
            {
                ActionType = actionType,
                FieldName = fieldName,
                OldValue = oldValue,
                NewValue = newValue,
                UpdateDate = updateDate
            }).Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public List<RuleAuditLogInfo> GetRuleAuditLogQueryResult()
        {
            List<RuleAuditLogEntry> records = new List<RuleAuditLogEntry>();
            TableContinuationToken token = null;

            do
            {
                // Each segment returns one page of results plus a continuation token; the loop
                // stops when the token is null, so an empty table yields an empty list.
                var queryResult = ruleAuditLogAsc.ExecuteQuerySegmented(new TableQuery<RuleAuditLogEntry>(), token);
                token = queryResult.ContinuationToken;
                records.AddRange(queryResult.Results);
            } while (token != null);

            return FromRuleAuditLogEntryToRuleAuditLogInfo(records);
        }

        private List<RuleAuditLogInfo> FromRuleAuditLogEntryToRuleAuditLogInfo(List<RuleAuditLogEntry> assignationLogEntries)
        {
            var consolidatedLogs = new List<RuleAuditLogInfo>();

            // Copies the five audit fields one-to-one; PartitionKey and RowKey are not carried
            // over to RuleAuditLogInfo.
            foreach (var actionLogEntry in assignationLogEntries)
            {
                consolidatedLogs.Add(new RuleAuditLogInfo()
                {
                    ActionType = actionLogEntry.ActionType,
                    FieldName = actionLogEntry.FieldName,
                    NewValue = actionLogEntry.NewValue,
                    OldValue = actionLogEntry.OldValue,
                    UpdateDate = actionLogEntry.UpdateDate
                });
            }

            return consolidatedLogs;
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(RuleAuditLogInfo record)
        {
            // Builds a single-element list with LanguageExt's List, pairing this table with the
            // entry to write.
            return List(new InsertionOperation(ruleAuditLogAsc, RuleAuditLogPartitionedBy(record)));
        }

        private RuleAuditLogEntry RuleAuditLogPartitionedBy(RuleAuditLogInfo record)
        {
            // FieldName "Name" becomes partition "000000Name", a null FieldName becomes
            // "0000000000", and names of ten or more characters stay unchanged. The row key is
            // long.MaxValue minus the UpdateDate ticks, so later dates give smaller keys. Every
            // DateTime leaves a 19-digit result, so string order matches numeric order. For
            // example, 100 ticks gives "9223372036854775707", and a null UpdateDate counts as 0
            // ticks, giving "9223372036854775807".
            return FillEntryValues((record.FieldName ?? "").PadLeft(10, '0'), (long.MaxValue - record.UpdateDate.GetValueOrDefault().Ticks).ToString(), record);
        }

        private RuleAuditLogEntry FillEntryValues(string partitionKey, string rowKey, RuleAuditLogInfo record)
        {
            return new RuleAuditLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                ActionType = record.ActionType,
                FieldName = record.FieldName,
                OldValue = record.OldValue,
                NewValue = record.NewValue,
                UpdateDate = record.UpdateDate
            };
        }
    }

    /// <summary>
    /// Equals compares the keys and all five fields, while the hash covers only the five fields.
    /// </summary>
    public class RuleAuditLogEntry : TableEntity
    {
        public char? ActionType { get; set; }
        public string FieldName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public DateTime? UpdateDate { get; set; }
        public override bool Equals(object obj)
        {
            var entry = obj as RuleAuditLogEntry;
            if (entry == null)
            {
                return false;
            }

            return PartitionKey?.Equals(entry.PartitionKey) == true &&
                RowKey?.Equals(entry.RowKey) == true &&
                ActionType?.Equals(entry.ActionType) == true &&
                FieldName == entry.FieldName &&
                OldValue == entry.OldValue &&
                NewValue == entry.NewValue &&
                UpdateDate?.Equals(entry.UpdateDate) == true;
        }

        public override int GetHashCode()
        {
            return $"ActionType{ActionType}|FieldName{FieldName}|OldValue{OldValue}|NewValue{NewValue}|UpdateDate{UpdateDate}".GetHashCode();
        }
    }
}
