/*
 * Writes and reads reassignment log records in one Azure table, storing each record as an entity
 * keyed by its case id and a reversed timestamp. The table-client constructor opens the table.
 * Only when the table did not exist yet does it create it and have ReassignLogMigrator copy the
 * records of the LocalSQL ReAssignLogDA into it, with this instance as the target. A write passes
 * the record through ToInsertionOperations, ReAssignLogPartitionedBy and FillEntryValues before
 * the table runs the insert. A read pages through the whole table and maps the entities back to
 * ReAssignLogInfo.
 */
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using PrireNor.Log.Migrators;
using System;
using System.Collections.Generic;
using System.Linq;
using Loc = PrireNor.Log.DA.LocalSQL.Assignation;
using Microsoft.WindowsAzure.Storage.Table;
using static LanguageExt.Prelude;

namespace PrireNor.Log.DA.Azure.Assignation
{
    public class ReAssignLogDA : ReAssignLogService, TableStorageLoggerService<ReAssignLogInfo>
    {    
        private readonly CloudTable reAssignDes;

        public ReAssignLogDA(CloudTableClient tableClient)
        {
            reAssignDes = tableClient.GetTableReference("ReAssignationLogDes");
            // The existence check gates the migration, so records are copied only on the run that
            // creates the table. An existing table, even an empty one, is never migrated into.
            if (!reAssignDes.Exists())
            {
                reAssignDes.CreateIfNotExists();
                new ReassignLogMigrator().MigrateRecords(this, new Loc.ReAssignLogDA());
            }
        }

        /// <summary>
        /// Takes an already built table as is and skips both the existence check and the migration.
        /// </summary>
        public ReAssignLogDA(CloudTable reAssignDesMock)
        {
            reAssignDes = reAssignDesMock;
        }

        public void AddToReassignLog(long iWorkItemId, int iOldUserId, int iNewUserId, DateTime dtEntryDate, int iAdmonUserId, int iWorkflowId,
            int iCaseId, int iTaskId)
        {
            var insertOps = ToInsertionOperations(new ReAssignLogInfo
            {
                IdWorkflow = iWorkflowId,
                IdCase = iCaseId,
                IdTask = iTaskId,
                IdWorkItem = iWorkItemId,
                IdOldUser = iOldUserId,
                IdNewUser = iNewUserId,
                IdAdmonUser = iAdmonUserId,
                RlOldAssignDate = dtEntryDate
            });

            // Map is lazy, so ToList is what actually runs the lambda, which executes each
            // operation against its own table.
            insertOps.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(ReAssignLogInfo record)
            => List(new InsertionOperation(reAssignDes, ReAssignLogPartitionedBy(record)));

        /// <summary>
        /// The partition key is the case id padded to ten digits, the width of int.MaxValue: case
        /// 42 becomes "0000000042", so non-negative ids sort by text as by number. The row key is
        /// Int64.MaxValue minus the ticks, so a later date gives a smaller key and a case reads
        /// newest first. Any DateTime's ticks stay below about 3.16e18, so the difference always
        /// has 19 digits and text order matches numeric order.
        /// </summary>
        private ReAssignLogEntry ReAssignLogPartitionedBy(ReAssignLogInfo record)
        {
            return FillEntryValues(
                $"{record.IdCase}".PadLeft(10, '0'),
                (Int64.MaxValue - record.RlOldAssignDate.Ticks).ToString(),
                record);
        }

        private ReAssignLogEntry FillEntryValues(string partitionKey, string rowKey, ReAssignLogInfo record)
        {
            return new ReAssignLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdWorkflow = record.IdWorkflow,
                IdCase = record.IdCase,
                IdTask = record.IdTask,
                IdWorkItem = record.IdWorkItem,
                IdOldUser = record.IdOldUser,
                IdNewUser = record.IdNewUser,
                IdAdmonUser = record.IdAdmonUser,
                RlOldAssignDate = record.RlOldAssignDate
            };
        }

        /// <summary>
        /// An empty TableQuery has no filter, so every entity is read. The null token starts at the
        /// first page, and the loop ends when the service returns no continuation token. Results
        /// come ordered by case, newest first.
        /// </summary>
        public List<ReAssignLogInfo> GetReAssignLogInfoQueryResult()
        {
            var query = new TableQuery<ReAssignLogEntry>();
            var listUser = new List<ReAssignLogEntry>();
            TableContinuationToken tableContinuationToken = null;

            do
            {
                var lists = reAssignDes.ExecuteQuerySegmented(query, tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                listUser.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return FromReAssignLogEntryToReAssignLogInfo(listUser).ToList();
        }

        private IEnumerable<ReAssignLogInfo> FromReAssignLogEntryToReAssignLogInfo(List<ReAssignLogEntry> assignationLogEntries)
        {
            var reAssignLogInfoList = new List<ReAssignLogInfo>();
            foreach (var assignationLogEntry in assignationLogEntries)
            {
                reAssignLogInfoList.Add(new ReAssignLogInfo
                {
                    IdWorkflow = assignationLogEntry.IdWorkflow,
                    IdCase = assignationLogEntry.IdCase,
                    IdTask = assignationLogEntry.IdTask,
                    IdWorkItem = assignationLogEntry.IdWorkItem,
                    IdOldUser = assignationLogEntry.IdOldUser,
                    IdNewUser = assignationLogEntry.IdNewUser,
                    IdAdmonUser = assignationLogEntry.IdAdmonUser,
                    RlOldAssignDate = assignationLogEntry.RlOldAssignDate
                });
            }

            return reAssignLogInfoList;
        }
    }
}
