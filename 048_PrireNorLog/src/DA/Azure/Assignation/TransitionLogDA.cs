/*
 * Keeps the transition log in two Azure tables that hold the same records under different keys:
 * one partitioned by case id, the other by transition id, both with a reversed-timestamp row key.
 * Every write creates an entity in each table. Reads by transition id use the by-transition table,
 * and all other reads use the by-case table, paging until the continuation token runs out. The
 * results are then either mapped back to TransitionLogInfo or handed to MetadataHelper. The
 * table-client constructor creates missing tables and, if either was missing, fills them from the
 * LocalSQL TransitionLogDA through TransitionLogMigrator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs;
using Prirenor.Interfaces.AssignationLog;
using PrireNor.Log.Loggers.Assignation;
using Loc = PrireNor.Log.DA.LocalSQL.Assignation;
using PrireNor.Log.Migrators;
using Microsoft.WindowsAzure.Storage.Table;
using PrireNor.Log.DA.Azure.Query;
using static LanguageExt.Prelude;

namespace PrireNor.Log.DA.Azure.Assignation
{
    public class TransitionLogDA : TransitionLogService, TableStorageLoggerService<TransitionLogInfo>
    {

        /// <summary>
        /// Entities keyed by padded case id. Every read except GetTransitionLog uses this table.
        /// </summary>
        private readonly CloudTable transitionIdCaseDes;
        /// <summary>
        /// Entities keyed by padded transition id. GetTransitionLog reads it and
        /// DeleteTransitionLogWorkItem deletes from it.
        /// </summary>
        private readonly CloudTable transitionIdTranstionDes;

        public TransitionLogDA(CloudTableClient tableClient)
        {
            transitionIdCaseDes = tableClient.GetTableReference("TransitionIdCaseDes");
            transitionIdTranstionDes = tableClient.GetTableReference("TransitionLogIdTransitionDes");

            // Both tables are created when either one is missing, and the migration then runs once
            // for the pair. If both already exist, nothing is created or copied.
            if (!transitionIdCaseDes.Exists() || !transitionIdTranstionDes.Exists())
            {
                transitionIdCaseDes.CreateIfNotExists();
                transitionIdTranstionDes.CreateIfNotExists();

                new TransitionLogMigrator().MigrateRecords(this, new Loc.TransitionLogDA());
            }
        }

        /// <summary>
        /// Uses the given tables as they are, with no existence check and no migration.
        /// </summary>
        public TransitionLogDA(CloudTable transitionIdCaseDesMock, CloudTable transitionIdTranstionDesMock)
        {
            transitionIdCaseDes = transitionIdCaseDesMock;
            transitionIdTranstionDes = transitionIdTranstionDesMock;
        }

        /// <summary>
        /// iProcId is stored as IdCase, so it becomes the partition key of the by-case table. The
        /// enum is stored as its int value.
        /// </summary>
        public void AddToTransitionLog(int iProcId, long iTransitionId, ETransitionType transitionType, long iWorkItemFromId, long iWorkItemToId, int iUserId, DateTime dtEntryDate)
        {
            var insertOps = ToInsertionOperations(new TransitionLogInfo
            {
                IdCase = iProcId,
                IdTransition = iTransitionId,
                IdUser = iUserId,
                TlEntryDate = dtEntryDate,
                IdWorkItemFrom = iWorkItemFromId,
                IdWorkItemTo = iWorkItemToId,
                IdTransitionType = (int)transitionType
            });

            // ToList forces the lazy Map, which executes both inserts, each on its own table.
            insertOps.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        /// <summary>
        /// Yields two operations built from the same record, the by-case one first and then the
        /// by-transition one. The two entities differ only in PartitionKey.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(TransitionLogInfo record)
            => List(new InsertionOperation(transitionIdCaseDes, TransitionLogPartitionedByIdCase(record))).Append(
                List(new InsertionOperation(transitionIdTranstionDes, TransitionLogPartitionedByIdTranstion(record))));

        /// <summary>
        /// Case 42 becomes partition "0000000042", the ten-digit width of int.MaxValue, so text
        /// order equals numeric order for non-negative ids. The row key, Int64.MaxValue minus the
        /// entry ticks, has 19 digits for any DateTime. Later entries get smaller keys, so a
        /// partition reads newest first. Two records of one case with the same entry date get
        /// identical keys.
        /// </summary>
        private TransitionLogEntry TransitionLogPartitionedByIdCase(TransitionLogInfo record)
        {
            return FillEntryValues(
                $"{record.IdCase}".PadLeft(10, '0'),
                (Int64.MaxValue - record.TlEntryDate.Ticks).ToString(),
                record);
        }

        /// <summary>
        /// Uses the same scheme on the long transition id. PadLeft never truncates, so an id longer
        /// than ten digits keeps its full length.
        /// </summary>
        private TransitionLogEntry TransitionLogPartitionedByIdTranstion(TransitionLogInfo record)
        {
            return FillEntryValues(
                $"{record.IdTransition}".PadLeft(10, '0'),
                (Int64.MaxValue - record.TlEntryDate.Ticks).ToString(),
                record);
        }

        /// <summary>
        /// Both partitionings share this builder, so the two copies carry identical data fields.
        /// </summary>
        private TransitionLogEntry FillEntryValues(string partitionKey, string rowKey, TransitionLogInfo record)
        {
            return new TransitionLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdCase = record.IdCase,
                IdTransition = record.IdTransition,
                IdUser = record.IdUser,
                TlEntryDate = record.TlEntryDate,
                IdWorkItemFrom = record.IdWorkItemFrom,
                IdWorkItemTo = record.IdWorkItemTo,
                IdTransitionType = record.IdTransitionType
            };
        }

        /// <summary>
        /// Deletes only from the by-transition table, so the matching by-case copies remain. Like
        /// the local store, it matches the entries that lead into the work item (IdWorkItemTo).
        /// </summary>
        public void DeleteTransitionLogWorkItem(long iWorkItemId)
        {
            var qStr = new QueryAzure();
            qStr.AddCondition(new Condition("IdWorkItemTo", "eq", new Parameter("long", iWorkItemId)), "and");
            var operations = TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(transitionIdTranstionDes, qStr);
            TableStorageUtil.batchExecuteOperations(operations);
        }

        public void DeleteTransitionLogIdCase(int idCase)
        {
            // Builds the partition key exactly as the insert does. Only the by-case table is
            // touched, so the by-transition copies of that case remain.
            var operations = TableStorageUtil.GetDeleteOperationByPartitionKey(transitionIdCaseDes, $"{idCase}".PadLeft(10, '0'));
            TableStorageUtil.batchExecuteOperations(operations);
        }

        /// <summary>
        /// Unfiltered read of the by-case table. Each record appears once, because its
        /// by-transition copy is not read. Results come ordered by case, newest first.
        /// </summary>
        public List<TransitionLogInfo> GetTransitionLogInfoQueryResult()
        {
            var query = new TableQuery<TransitionLogEntry>();
            var listUser = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;

            do
            {
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(query, tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;
                listUser.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return FromTransitionLogEntryToTransitionLogInfo(listUser).ToList();
        }

        public List<TransitionLogInfo> GetWorkItemsFromLogAfter(long iWorkItemId, int iProcId)
        {
            // Finds an entry leaving the given work item. With no partition filter, this scans the
            // by-case table, and Take(1) with FirstOrDefault keeps the first match in key order:
            // the lowest case id and, within it, the latest entry.
            var query = new TableQuery<TransitionLogEntry>().Where(TableQuery.GenerateFilterConditionForLong("IdWorkItemFrom", QueryComparisons.Equal, iWorkItemId)).Take(1);
            var curTransitionLog = transitionIdCaseDes.ExecuteQuery(query).FirstOrDefault();
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                // That entry's TlEntryDate, together with the case id, feeds the query built by
                // GetWorkItemsFromLogAfterQuery, which is paged over the case's partition.
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetWorkItemsFromLogAfterQuery(iProcId, curTransitionLog.TlEntryDate), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;
                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            // Only the work-item pair and the entry date are copied into each result; the other
            // fields keep their defaults.
            return GetWorkItemsFromLogAfterInfo(queryResult).ToList();
        }

        /// <summary>
        /// Reads one partition of the by-transition table, so the result holds every logged entry
        /// of that transition, newest first.
        /// </summary>
        public List<TransitionLogInfo> GetTransitionLog(int idTransition)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdTranstionDes.ExecuteQuerySegmented(GetTransitionLogQuery(idTransition), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return GetTransitionLogInfo(queryResult).ToList();
        }

        /// <summary>
        /// Works like the single-id overload, except the query ORs one partition condition per id.
        /// Results come grouped by partition key in ascending order.
        /// </summary>
        public List<TransitionLogInfo> GetTransitionLog(List<int> idTransition)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdTranstionDes.ExecuteQuerySegmented(GetTransitionLogQuery(idTransition), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return GetTransitionLogInfo(queryResult).ToList();
        }

        /// <summary>
        /// The case's entries go to MetadataHelper in stored order, newest first.
        /// </summary>
        public List<TransitionTrailLogInfo> GetTrailInfo(int iCaseId)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetIdTransitionQuery(iCaseId), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return MetadataHelper.GetTrailInfo(queryResult);
        }

        public List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(int iCaseId)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetIdTransitionQuery(iCaseId), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);
            // Reversing turns the stored newest-first order into oldest first before
            // MetadataHelper sees the list.
            queryResult.Reverse();

            return MetadataHelper.GetTrailInfoWithoutUsers(queryResult);
        }

        public List<TransitionTrailLogInfo> GetTrailInfoWithoutUsers(Guid guid)
        {
            // Each case id returned for the guid is read in turn and appended. This overload does
            // not reverse, so each case's block stays newest first, in the order MetadataHelper
            // returned the ids.
            var idCases = MetadataHelper.GetIdCaseAssignationWithGuid(guid);
            var queryResult = new List<TransitionLogEntry>();
            foreach (var iCaseId in idCases)
            {
                // Declared inside the loop, so each case starts paging from its own first page.
                TableContinuationToken  tableContinuationToken = null;
                do
                {
                    var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetIdTransitionQuery(iCaseId), tableContinuationToken);
                    tableContinuationToken = lists.ContinuationToken;

                    queryResult.AddRange(lists.Results);
                } while (tableContinuationToken != null);
            }

            return MetadataHelper.GetTrailInfoWithoutUsers(queryResult);
        }

        /// <summary>
        /// Uses the same by-case paging as GetTrailInfo. The case id and task guid go to
        /// MetadataHelper along with the unreversed entries.
        /// </summary>
        public List<TransitionTrailLogInfo> GetTrailUsers(int iCaseId, Guid guidTask)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetIdTransitionQuery(iCaseId), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return MetadataHelper.GetTrailUsers(iCaseId, guidTask, queryResult);
        }

        public List<TransitionTrailLogInfo> GetActivityLog(int idCase)
        {
            var queryResult = new List<TransitionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                var lists = transitionIdCaseDes.ExecuteQuerySegmented(GetIdTransitionQuery(idCase), tableContinuationToken);
                tableContinuationToken = lists.ContinuationToken;

                queryResult.AddRange(lists.Results);
            } while (tableContinuationToken != null);

            return MetadataHelper.GetActivityLog(queryResult);
        }

        /// <summary>
        /// A single filter needs no combining, so Aggregate returns it unchanged and "and" is never
        /// applied.
        /// </summary>
        private static TableQuery<TransitionLogEntry> GetTransitionLogQuery(int idTransition)
        {
            var filters = new List<string> { };
            filters.AddRange(new List<string>
            {
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{idTransition}".PadLeft(10, '0')),
            });
            return AssembleQueryTransitionLogEntry(filters, "and");
        }

        /// <summary>
        /// With "or", an entity matches if its partition key equals any of the padded ids. An empty
        /// list leaves no filter to aggregate.
        /// </summary>
        private static TableQuery<TransitionLogEntry> GetTransitionLogQuery(List<int> idTransitions)
        {
            var filters = new List<string> { };
            foreach (var idTransition in idTransitions)
            {
                filters.AddRange(new List<string>
            {
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{idTransition}".PadLeft(10, '0')),
            });
            }
            return AssembleQueryTransitionLogEntry(filters, "or");
        }

        /// <summary>
        /// Joins the case partition condition and a date comparison against tlEntryDate with "and".
        /// </summary>
        private static TableQuery<TransitionLogEntry> GetWorkItemsFromLogAfterQuery(int iProcId, DateTime tlEntryDate)
        {
            var filters = new List<string> { };
            filters.AddRange(new List<string>
            {
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{iProcId}".PadLeft(10, '0')),
            });
            filters.AddRange(new List<string>
            {
                TableQuery.GenerateFilterConditionForDate("IdTask", QueryComparisons.GreaterThanOrEqual, tlEntryDate),
            });
            return AssembleQueryTransitionLogEntry(filters, "and");
        }

        /// <summary>
        /// Selects one case partition. The padding must match the insert keys, or no row would
        /// match.
        /// </summary>
        private static TableQuery<TransitionLogEntry> GetIdTransitionQuery(int idCase)
        {
            var filters = new List<string> { };
            filters.AddRange(new List<string>
            {
                TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{idCase}".PadLeft(10, '0')),
            });
            return AssembleQueryTransitionLogEntry(filters, "and");
        }

        /// <summary>
        /// Folds the filters pairwise with CombineFilters, so filters a, b, c with "or" become ((a
        /// or b) or c). Aggregate without a seed throws InvalidOperationException on an empty
        /// sequence. Take(1000) caps each request at 1000 entities, and callers follow continuation
        /// tokens for the rest.
        /// </summary>
        private static TableQuery<TransitionLogEntry> AssembleQueryTransitionLogEntry(IEnumerable<string> filters, string oper)
        {
            return new TableQuery<TransitionLogEntry>()
                .Where(filters.Aggregate((filterA, filterB) => TableQuery.CombineFilters(filterA, oper, filterB))).Take(1000);
        }

        private IEnumerable<TransitionLogInfo> GetWorkItemsFromLogAfterInfo(List<TransitionLogEntry> transitionLogEntries)
        {
            var resultList = new List<TransitionLogInfo>();
            foreach (var transitionLogEntry in transitionLogEntries)
            {
                resultList.Add(new TransitionLogInfo
                {
                    IdWorkItemFrom = transitionLogEntry.IdWorkItemFrom,
                    IdWorkItemTo = transitionLogEntry.IdWorkItemTo,
                    TlEntryDate = transitionLogEntry.TlEntryDate
                });
            }
            return resultList;
        }

        /// <summary>
        /// Copies every stored data field and drops the partition and row keys.
        /// </summary>
        private List<TransitionLogInfo> GetTransitionLogInfo(List<TransitionLogEntry> transitionLogEntries)
        {
            var resultList = new List<TransitionLogInfo>();
            foreach (var transitionLogEntry in transitionLogEntries)
            {
                resultList.Add(new TransitionLogInfo
                {
                    IdCase = transitionLogEntry.IdCase,
                    IdTransition = transitionLogEntry.IdTransition,
                    IdUser = transitionLogEntry.IdUser,
                    TlEntryDate = transitionLogEntry.TlEntryDate,
                    IdWorkItemFrom = transitionLogEntry.IdWorkItemFrom,
                    IdWorkItemTo = transitionLogEntry.IdWorkItemTo,
                    IdTransitionType = transitionLogEntry.IdTransitionType
                });
            }
            return resultList;
        }

        /// <summary>
        /// Performs the same field copy as GetTransitionLogInfo, here for the full-table read.
        /// </summary>
        private IEnumerable<TransitionLogInfo> FromTransitionLogEntryToTransitionLogInfo(List<TransitionLogEntry> assignationLogEntries)
        {
            var transitionLogInfoList = new List<TransitionLogInfo>();
            foreach (var assignationLogEntry in assignationLogEntries)
            {
                transitionLogInfoList.Add(new TransitionLogInfo
                {
                    IdCase = assignationLogEntry.IdCase,
                    IdTransition = assignationLogEntry.IdTransition,
                    IdUser = assignationLogEntry.IdUser,
                    TlEntryDate = assignationLogEntry.TlEntryDate,
                    IdWorkItemFrom = assignationLogEntry.IdWorkItemFrom,
                    IdWorkItemTo = assignationLogEntry.IdWorkItemTo,
                    IdTransitionType = assignationLogEntry.IdTransitionType
                });
            }

            return transitionLogInfoList;
        }
    }
}
