using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Interfaces.AssignationLog;
using Prirenor.UtilCommon.Interfaces.AssignationLog;
using Microsoft.WindowsAzure.Storage.Table;
using PrireNor.Log.Loggers;
using PrireNor.Log.Loggers.Assignation;
using System.Text;
using PrireNor.Log.Migrators;

namespace PrireNor.Log.DA.Azure.Assignation
{
    /// <summary>
    /// Every entry of a case shares one partition, keyed by the case id padded to ten digits. All
    /// reads and deletes must build the key with the same padding or they will match nothing.
    /// </summary>
    public class AssignationLogDA : AssignationLogService, ILoggerService, TableStorageLoggerService<AssignationLogInfo>
    {
        private readonly CloudTable assignationDes;

        public AssignationLogDA(CloudTableClient tableClient)
        {
            // The table reference is built without a call to storage. The checks below are what
            // touch the service.
            assignationDes = tableClient.GetTableReference("AssignationLogDes");

            // Migration runs only when the table did not exist before this constructor ran. A
            // table that already exists is never migrated again.
            if (!assignationDes.Exists())
            {
                assignationDes.CreateIfNotExists();
                var migrator = new AssignationLogMigrator();
                // This instance is passed to the migrator, so the table must be assigned and
                // created before this call.
                migrator.MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Assignation.AssignationLogDA());
            }
        }

        /// <summary>
        /// For Test.
        /// </summary>
        /// <param name="assignationDesMock">CloudTable used for Unit Tests.</param>
        public AssignationLogDA(CloudTable assignationDesMock)
        {
            // Performs no existence check and no migration, so the given table is used exactly as
            // supplied.
            assignationDes = assignationDesMock;
        }

        /// <summary>
        /// Implements AddToAssignationLog.
        /// </summary>
        /// <param name="idWorkflow">The process the case belongs to</param>
        /// <param name="idCase">Case's id</param>
        /// <param name="idTask">Task's id</param>
        /// <param name="idWorkItem">WorkItem's id</param>
        /// <param name="idUser">User's id</param>
        /// <param name="dtEntryDate">Entry date</param>
        /// <param name="assignationLogType">Logged case's type</param>
        public void AddToAssignationLog(int idWorkflow, int idCase, int idTask, long idWorkItem, int idUser, DateTime dtEntryDate,
            EAssignationLogType assignationLogType)
        {
            AssignationLogInfo record = new AssignationLogInfo
            {
                IdWorkflow = idWorkflow,
                IdCase = idCase,
                IdTask = idTask,
                IdWorkItem = idWorkItem,
                IdUser = idUser,
                AlEntryDate = dtEntryDate,
                IdAssignationLogType = (int)assignationLogType
            };

            // The table reference and the entry are paired here, so the caller only has to run the
            // operations.
            var insertOnTables = ToInsertionOperations(record);

            //Execute queries asynchronously
            insertOnTables.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        /// <summary>
        /// AddToAssignationLog_multiUser
        /// </summary>
        /// <param name="iProcDefId"></param>
        /// <param name="iProcId"></param>
        /// <param name="iTaskId"></param>
        /// <param name="iWorkItemId"></param>
        /// <param name="sUsersClause"></param>
        /// <param name="dtEntryDate"></param>
        /// <param name="assignationLogType"></param>
        public void AddToAssignationLog_multiUser(int iProcDefId, int iProcId, int iTaskId, long iWorkItemId, string sUsersClause, DateTime dtEntryDate, EAssignationLogType assignationLogType)
        {
            // Only the ends of the whole clause are trimmed. Spaces around each id are still
            // accepted because int.Parse allows leading and trailing white space.
            sUsersClause = sUsersClause.TrimStart().TrimEnd();
            // Splits "3,7,12" into three ids and logs one entry per user. An empty clause or an
            // empty item, as in "3,,7", makes int.Parse throw, and the users before it stay
            // logged.
            var splitUsersClause = sUsersClause.Split(',');
            foreach (var userId in splitUsersClause)
            {
                AddToAssignationLog(iProcDefId, iProcId, iTaskId, iWorkItemId, int.Parse(userId), dtEntryDate, assignationLogType);
            }
        }


        /// <summary>
        /// Given an AssignationInfo structure it creates the insert operation
        /// for the Assignation table
        /// </summary>
        /// <param name="record">Parameters of the Insertion</param>
        /// <returns>List of insert operations</returns>
        public IEnumerable<InsertionOperation> ToInsertionOperations(AssignationLogInfo record)
        {
            // A list with a single operation. Every record is written to the one table.
            return LanguageExt.Prelude.List(
                    new InsertionOperation(assignationDes, AssignationLogPartitionedBy(record))
            );
        }

        /// <summary>
        /// Given a row reports structure it filles the correct structure for the Assignation Table
        /// </summary>
        /// <param name="record">Structure responsable for filling the corresponding Table</param>
        /// <returns>Fulfilled structure</returns>
        private AssignationLogEntry AssignationLogPartitionedBy(AssignationLogInfo record)
        {
            // The row key counts down from long.MaxValue so that newer entries sort first within a
            // case. With ticks 638000000000000000 the key is 8585372036854775807. Every date in
            // the DateTime range gives a 19-digit key, so string order matches time order. Two
            // records of one case with the same ticks get the same key.
            return FillEntryValues(
                $"{record.IdCase}".PadLeft(10, '0'),
                (long.MaxValue - record.AlEntryDate.Ticks).ToString(),
                record
            );
        }

        /// <summary>
        /// Sets the correct values for the given AssignationLogEntry.
        /// </summary>
        /// <param name="partitionKey">PartitionKey of the AssignationLogEntry</param>
        /// <param name="rowKey">RowKey of the AssignationLogEntry</param>
        /// <param name="record">Insertion parameters</param>
        /// <returns></returns>
        private AssignationLogEntry FillEntryValues(string partitionKey, string rowKey, AssignationLogInfo record)
        {
            return new AssignationLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdWorkflow = record.IdWorkflow,
                IdCase = record.IdCase,
                IdTask = record.IdTask,
                IdWorkItem = record.IdWorkItem,
                IdUser = record.IdUser,
                AlEntryDate = record.AlEntryDate,
                IdAssignationLogType = record.IdAssignationLogType
            };
        }

        /// <summary>
        /// Implements GetSkippedAssignationsFlag
        /// </summary>
        /// <param name="iProcessId">Process Id</param>
        /// <returns></returns>
        public bool GetSkippedAssignationsFlag(int iProcessId)
        {
            // The key is built the same way as on insert, so the query reads only this case's
            // partition. It looks for entries of the SkippedWorkItem type.
            var query = new TableQuery<AssignationLogEntry>()
                .Where(TableQuery.CombineFilters(
                        TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, string.Format("{0}", iProcessId).PadLeft(10, '0')),
                        TableOperators.And,
                        TableQuery.GenerateFilterConditionForInt("IdAssignationLogType",
                            QueryComparisons.Equal, Convert.ToInt32(EAssignationLogType.SkippedWorkItem)))) //skippedWorkItem
                .Take(1);

            return assignationDes.ExecuteQuery(query).Count() > 0;
        }


        /// <summary>
        /// Implements GetAssignationLog
        /// </summary>
        /// <param name="iCaseId">Case Id</param>
        /// <param name="iWorkItemId">WorkItem Id</param>
        /// <param name="iTaskId">Task Id</param>
        /// <returns></returns>
        public System.Collections.Generic.List<AssignationUserLogInfo> GetAssignationLog(int iCaseId, long iWorkItemId, int iTaskId)
        {
            // Pages are read until the continuation token is null, because a single segment can
            // end early even when more rows match.
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                var queryResult = assignationDes.ExecuteQuerySegmented(GetAssignationLogQuery(iCaseId, iWorkItemId, iTaskId), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            // Within one case, storage returns rows newest first because of the row key. Reversing
            // the list gives oldest first. When no case is given, rows come grouped by partition,
            // so the order holds only inside each case.
            assigneesModel.Reverse();

            return FromAssignationLogEntryToAssignationUserLogInfo(assigneesModel).ToList();
        }


        /// <summary>
        /// Reads every entry of both types across the whole table, not one case. The cost grows
        /// with the full log.
        /// </summary>
        public System.Collections.Generic.List<AssignationUserLogInfo> GetActivatorAssigLog(EAssignationLogType activator, EAssignationLogType assignee)
        {
            var activatorList = new List<AssignationLogEntry>();
            var assigneeList = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            
            do
            {
                var queryResult = assignationDes.ExecuteQuerySegmented(GetActivatorAssigLogQuery(activator), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                activatorList.AddRange(queryResult.Results);
            } while (continuationToken != null);

            // The token is reset so the second query starts from its own first page rather than
            // from where the first query stopped.
            continuationToken = null;

            do
            {
                var queryResult = assignationDes.ExecuteQuerySegmented(GetActivatorAssigLogQuery(assignee), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneeList.AddRange(queryResult.Results);
            } while (continuationToken != null);

            // An activator entry appears once for each matching assignee entry, so the result can
            // hold duplicates.
            return filterActivatorAndAssignee(activatorList, assigneeList);
        }


        /// <summary>
        /// Implements GetAssignationCount
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <param name="iProcDefId">Process id</param>
        /// <returns>Number of assignation for the user filtered by process</returns>
        public int GetAssignationCount(int iUserId, int iProcDefId)
        {
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                // The query filters on user only and spans all partitions. The process filter is
                // applied afterwards, in memory.
                var queryResult = assignationDes.ExecuteQuerySegmented(GetUsersProcessAssignationUserQuery(iUserId), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            return MetadataHelper.GetAssignationCount(iProcDefId, assigneesModel);
        }

        /// <summary>
        /// Implements GetProcessAssignationCount
        /// </summary>
        /// <param name="iUserId">User id</param>
        /// <param name="iProcId">Procces id</param>
        /// <returns>Number of times the user has been assigned to this Process</returns>
        public int GetProcessAssignationCount(int iUserId, int iProcId)
        {
            var sqlQuery = new System.Text.StringBuilder();
            // The builder made above is replaced at once by this result. Its text is expected to
            // be a comma-separated list of case ids.
            sqlQuery = MetadataHelper.GetIdCaseAssignation(iProcId);
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                // The filter joins one clause per case id with Or, so its length grows with the
                // number of cases.
                var queryResult = assignationDes.ExecuteQuerySegmented(GetProcessAssignationCountUserQuery(iUserId, sqlQuery), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            return MetadataHelper.GetProcessAssignationCount(assigneesModel);
        }

        /// <summary>
        /// Implements GetUsersProcessAssignationCount: for each user, the assignee and activator
        /// entries logged across the case family (the case, its parent and its children).
        /// </summary>
        /// <param name="arUsersNonCached">User ids</param>
        /// <param name="iProcId">Case id</param>
        /// <returns>One entry per user with its count</returns>
        public System.Collections.Generic.List<AssignationUserLogInfo> GetUsersProcessAssignationCount(System.Collections.ArrayList arUsersNonCached, int iProcId)
        {
            var sqlQuery = MetadataHelper.GetIdCaseAssignation(iProcId);
            var usersCount = new List<AssignationUserLogInfo>();
            foreach (var user in arUsersNonCached)
            {
                var iUserId = Convert.ToInt32(user);
                var assigneesModel = new List<AssignationLogEntry>();
                var continuationToken = default(TableContinuationToken);
                do
                {
                    var queryResult = assignationDes.ExecuteQuerySegmented(GetProcessAssignationCountUserQuery(iUserId, sqlQuery), continuationToken);
                    continuationToken = queryResult.ContinuationToken;
                    assigneesModel.AddRange(queryResult.Results);
                } while (continuationToken != null);
                usersCount.Add(new AssignationUserLogInfo
                {
                    IdUser = iUserId,
                    ICount = assigneesModel.Count(e => e.IdAssignationLogType == (int)EAssignationLogType.ASSIGNEES || e.IdAssignationLogType == (int)EAssignationLogType.Activator)
                });
            }
            return usersCount;
        }

        /// <summary>
        /// Implements GetPastAssignees
        /// </summary>
        /// <param name="iProcessId">Process Id</param>
        /// <returns>List of past assignees</returns>
        public System.Collections.Generic.List<AssignationLogInfo> GetPastAssignees(int iProcessId)
        {
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                var queryResult = assignationDes.ExecuteQuerySegmented(GetPastAssigneesQuery(iProcessId), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            // Only the user id of each entry is kept. The other fields keep their default values.
            return FromAssignationULEntryToAssignationLInfo(assigneesModel).ToList();
        }

        /// <summary>
        /// Get past assignees by process and task id
        /// </summary>
        /// <param name="iProcId">Process id</param>
        /// <param name="iTaskId">Task id</param>
        /// <returns>list of assignations by process and task ids</returns>
        public System.Collections.Generic.List<AssignationLogInfo> GetAssigneeIdsFromLog(int iProcId, int iTaskId)
        {
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                var queryResult = assignationDes.ExecuteQuerySegmented(GetPastAssigneesQuery(iProcId, iTaskId), continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            return FromAssignationLogEntryToAssignationLogInfo(assigneesModel).ToList();
        }

        /// <summary>
        /// Implements GetAssignationLogInfoQueryResult.
        /// </summary>
        /// <returns>List of AssignationLogInfos</returns>
        public System.Collections.Generic.List<AssignationLogInfo> GetAssignationLogInfoQueryResult()
        {
            var assigneesModel = new List<AssignationLogEntry>();
            var continuationToken = default(TableContinuationToken);
            do
            {
                // Reads the entire table with no filter, one segment after another.
                var queryResult = assignationDes.ExecuteQuerySegmented(new TableQuery<AssignationLogEntry>() , continuationToken);
                continuationToken = queryResult.ContinuationToken;
                assigneesModel.AddRange(queryResult.Results);
            } while (continuationToken != null);
            
            return FromAssignationULEntryToAssignationLInfo(assigneesModel).ToList();
        }

        /// <summary>
        /// Deletes the assignation log by idWorkItem if exists <see cref="Prirenor.Log.Loggers.ILoggerService"/> interface.
        /// </summary>
        /// <param name="iWorkItemId">id of the work item </param>
        public void DeleteAssignationLogWorkItem(long iWorkItemId)
        {
            var query = new DA.Azure.Query.QueryAzure();
            // IdWorkItem is not part of the key, so this match needs a scan of the table rather
            // than a direct partition lookup.
            query.AddCondition(new DA.Azure.Query.Condition("IdWorkItem", "eq", new DA.Azure.Query.Parameter("long", iWorkItemId)), "and");

            // The matched entries are removed through batches built by the helper.
            TableStorageUtil.batchExecuteOperations(TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(assignationDes, query));
        }

        /// <summary>
        /// Deletes the assignation log by id case if exists <see cref="Prirenor.Log.Loggers.ILoggerService"/> interface.
        /// </summary>
        /// <param name="idCase">id of the idCase </param>
        public void DeleteAssignationLogIdCase(int idCase)
        {
            // Removes the whole partition of the case, which holds every entry logged for it.
            TableStorageUtil.batchExecuteOperations(TableStorageUtil.GetDeleteOperationByPartitionKey(assignationDes, $"{idCase}".PadLeft(10, '0')));
        }

        /// <summary>
        /// Delete the assignation case by idCase if exists <see cref="PrireNor.Log.Loggers.Assignation.AssignationLogService"/> class.
        /// </summary>
        /// <param name="idCase">id of the case </param>
        public void DeleteAssignationLogDeleteProcessIdCase(int idCase)
        {
            TableStorageUtil.batchExecuteOperations(TableStorageUtil.GetDeleteOperationByPartitionKey(assignationDes, $"{idCase}".PadLeft(10, '0')));

        }

        /// <summary>
        /// Deletes the assignation log activator if exists for see <see cref="PrireNor.Log.Loggers.Assignation.AssignationLogService"/> class.
        /// </summary>
        /// <param name="idUser">id of the user </param>
        /// <param name="idCase">id of the case </param>
        /// <param name="idTask">id of the task </param>
        /// <param name="idWorkitem">id of the wortkItem</param>
        public void DeleteAssignationLogActivator(int idUser, int idCase, int idTask, long idWorkitem)
        {
            var query = new DA.Azure.Query.QueryAzure();
            // Keeps entries whose user differs from idUser, so the given user's own activator
            // entry survives.
            query.AddCondition(new DA.Azure.Query.Condition("PartitionKey", "eq", new DA.Azure.Query.Parameter("string", $"{idCase}".PadLeft(10, '0'))), "and");
            query.AddCondition(new DA.Azure.Query.Condition("IdUser", "ne", new DA.Azure.Query.Parameter("int", idUser)), "and");
            query.AddCondition(new DA.Azure.Query.Condition("IdTask", "eq", new DA.Azure.Query.Parameter("int", idTask)), "and");
            query.AddCondition(new DA.Azure.Query.Condition("IdWorkItem", "eq", new DA.Azure.Query.Parameter("long", idWorkitem)), "and");
            // Only entries of the Activator type are matched, within one case, task and work item.
            query.AddCondition(new DA.Azure.Query.Condition("IdAssignationLogType", "eq", new DA.Azure.Query.Parameter("int", EAssignationLogType.Activator)), "and");

            TableStorageUtil.batchExecuteOperations(TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(assignationDes, query));

        }

        /// <summary>
        /// Removes the assignation for definied values for the log see <see cref="PrireNor.Log.Loggers.Assignation.AssignationLogService"/> class.
        /// </summary>
        /// <param name="iUserId">id of the user </param>
        /// <param name="iProcId">id of the process </param>
        /// <param name="iTaskId">id of the task</param>
        /// <param name="iWorkItemId">id of the wortkItem</param>
        public void RemoveAssigneesFromLog(int iUserId, int iProcId, int iTaskId, long iWorkItemId)
        {
            var query = new DA.Azure.Query.QueryAzure();
            query.AddCondition(new DA.Azure.Query.Condition("PartitionKey", "eq", new DA.Azure.Query.Parameter("string", $"{iProcId}".PadLeft(10, '0'))), "and");
            // Deletes every other user's entry for the task and work item, whatever its type.
            // Entries of iUserId are kept.
            query.AddCondition(new DA.Azure.Query.Condition("IdUser", "ne", new DA.Azure.Query.Parameter("int", iUserId)), "and");
            query.AddCondition(new DA.Azure.Query.Condition("IdTask", "eq", new DA.Azure.Query.Parameter("int", iTaskId)), "and");
            query.AddCondition(new DA.Azure.Query.Condition("IdWorkItem", "eq", new DA.Azure.Query.Parameter("long", iWorkItemId)), "and");

            TableStorageUtil.batchExecuteOperations(TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(assignationDes, query));
        }

        //Private uses 

        private static TableQuery<AssignationLogEntry> GetAssignationLogQuery(int iCaseId, long iWorkItemId, int iTaskId)
        {
            // Zero means the argument does not filter. If all three are zero, the list stays empty
            // and Aggregate throws InvalidOperationException.
            var filters = new List<string>();
            if (iCaseId != 0)
            {
                filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{iCaseId}".PadLeft(10, '0')),
                });
            }

            if (iWorkItemId != 0)
            {
                filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterConditionForLong("IdWorkItem", QueryComparisons.Equal, iWorkItemId),
                });
            }

            if (iTaskId != 0)
            {
                filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterConditionForInt("IdTask", QueryComparisons.Equal, iTaskId),
                });
            }

            return AssembleQueryAssignationLogEntry(filters, TableOperators.And);
        }

        private static TableQuery<AssignationLogEntry> GetActivatorAssigLogQuery(EAssignationLogType assignationLogType)
        {
            var filters = new List<string>();
            filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterConditionForInt("IdAssignationLogType", QueryComparisons.Equal, (int)assignationLogType),
                });

            return AssembleQueryAssignationLogEntry(filters, TableOperators.And);
        }

        private static TableQuery<AssignationLogEntry> GetUsersProcessAssignationUserQuery(int iUserId)
        {
            var filters = new List<string>();
            filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterConditionForInt("IdUser", QueryComparisons.Equal, iUserId),
                });

            return AssembleQueryAssignationLogEntry(filters, TableOperators.And);
        }

        private static TableQuery<AssignationLogEntry> GetProcessAssignationCountUserQuery(int iUserId, StringBuilder sCasesId)
        {
            var filters = new List<string>();
            // Repeated ids are dropped so each partition appears once in the Or filter. An empty
            // item pads to "0000000000".
            var casesId = sCasesId.ToString().Split(',').Distinct().ToList();
            foreach (var caseId in casesId)
            {
                filters.AddRange(new List<string>
                {
                    TableQuery.CombineFilters(
                        TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, (caseId ?? "").PadLeft(10, '0')),
                        TableOperators.And,
                        TableQuery.GenerateFilterConditionForInt("IdUser", QueryComparisons.Equal, iUserId)
                    ),
                });
            }

            // The clauses are joined with Or, with each clause already pairing its case and the
            // user with And.
            return AssembleQueryAssignationLogEntry(filters, TableOperators.Or);
        }

        private static TableQuery<AssignationLogEntry> GetPastAssigneesQuery(int iProcessId)
        {
            var filters = new List<string>();
            filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{iProcessId}".PadLeft(10, '0')),
                });

            return AssembleQueryAssignationLogEntry(filters, TableOperators.And);
        }

        private static TableQuery<AssignationLogEntry> GetPastAssigneesQuery(int iProcessId, int iTaskId)
        {
            var filters = new List<string>();
            filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{iProcessId}".PadLeft(10, '0')),
                });
            filters.AddRange(new List<string>
                {
                    TableQuery.GenerateFilterConditionForInt("IdTask", QueryComparisons.Equal, iTaskId),
                });

            return AssembleQueryAssignationLogEntry(filters, TableOperators.And);
        }

        /// <summary>
        /// Require a client of type activator and of type assignee and return a list filter the AssignationUserLogInfo objects that are contained and have the properties of both. 
        /// </summary>
        /// <param name="activatorLogEntries">List of entries of the assignation activator log </param>
        /// <param name="assigneeLogEntries">List of entries of the assignation client log</param>
        /// <returns>List of AssigationUserLogInfo which are compatible with a client between assignation</returns>
        private List<AssignationUserLogInfo> filterActivatorAndAssignee(List<AssignationLogEntry> activatorLogEntries, List<AssignationLogEntry> assigneeLogEntries) 
        {
            var result = new List<AssignationUserLogInfo>();
            // Compares every activator with every assignee, so the work grows with the product of
            // the two list sizes.
            foreach (var activatorEntry in activatorLogEntries) {
                foreach (var assigneeEntry in assigneeLogEntries)
                {
                    // The pair matches on case, work item and task, and the two entries must name
                    // different users.
                    if (assigneeEntry.IdCase == activatorEntry.IdCase && assigneeEntry.IdWorkItem == activatorEntry.IdWorkItem
                        && assigneeEntry.IdTask == activatorEntry.IdTask && assigneeEntry.IdUser != activatorEntry.IdUser) 
                    {
                        result.Add(FromAssUserEntryToAssUserInfo(activatorEntry));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Transform the AssignationLogEntry of Activator to a AssignationUserLogInfo.
        /// </summary>
        /// <param name="activator">AssignationLogEntry client at activator Log</param>
        /// <returns>AssignationUserLogInfo corresponding to the activator</returns>
        private AssignationUserLogInfo FromAssUserEntryToAssUserInfo(AssignationLogEntry activator)
        {
            return new AssignationUserLogInfo
            {
                IdUser = activator.IdUser,
                IdCase = activator.IdCase,
                IdTask = activator.IdTask,
                IdWorkItem = activator.IdWorkItem
            };
        }


        /// <summary>
        /// filters must hold at least one item, because Aggregate throws on an empty sequence. The
        /// clauses are folded left to right. For A, B, C this gives ((A op B) op C).
        /// </summary>
        private static TableQuery<AssignationLogEntry> AssembleQueryAssignationLogEntry(IEnumerable<string> filters,
            string oper)
        {
            return new TableQuery<AssignationLogEntry>()
                .Where(filters.Aggregate((filterA, filterB) => TableQuery.CombineFilters(filterA, oper, filterB)))
                .Take(1000);
        }

        /// <summary>
        /// Given a set of AssignationLogEntry it filtersout the CacheEntry specific structures
        /// </summary>
        /// <param name="assignationLogEntries">List of CacheEntrys</param>
        /// <returns>List of AssignationLogInfos</returns>
        private static IEnumerable<AssignationLogInfo> FromAssignationLogEntryToAssignationLogInfo(IEnumerable<AssignationLogEntry> assignationLogEntries)
        {
            var assigneesModel = new List<AssignationLogInfo>();
            foreach (AssignationLogEntry cacheEntry in assignationLogEntries)
            {
                assigneesModel.Add(new AssignationLogInfo
                {
                    IdWorkflow = cacheEntry.IdWorkflow,
                    IdCase = cacheEntry.IdCase,
                    IdTask = cacheEntry.IdTask,
                    IdWorkItem = cacheEntry.IdWorkItem,
                    IdUser = cacheEntry.IdUser,
                    AlEntryDate = cacheEntry.AlEntryDate,
                    IdAssignationLogType = cacheEntry.IdAssignationLogType
                });
            }

            return assigneesModel;
        }

        /// <summary>
        /// Given a set of AssignationLogEntry it filtersout the CacheEntry specific structures
        /// </summary>
        /// <param name="assignationLogEntries">List of AssignationLogEntries</param>
        /// <returns>List of AssignationUserLogInfos</returns>
        private static IEnumerable<AssignationUserLogInfo> FromAssignationLogEntryToAssignationUserLogInfo(IEnumerable<AssignationLogEntry> assignationLogEntries)
        {
            var assigneesModel = new List<AssignationUserLogInfo>();
            foreach (AssignationLogEntry cacheEntry in assignationLogEntries)
            {
                assigneesModel.Add(new AssignationUserLogInfo
                {
                    IdWorkflow = cacheEntry.IdWorkflow,
                    IdCase = cacheEntry.IdCase,
                    IdTask = cacheEntry.IdTask,
                    IdWorkItem = cacheEntry.IdWorkItem,
                    IdUser = cacheEntry.IdUser,
                    AlEntryDate = cacheEntry.AlEntryDate,
                    IdAssignationLogType = cacheEntry.IdAssignationLogType,
                    FullName = MetadataHelper.GetFullNameWithidUser(cacheEntry.IdUser)
                });
            }

            return assigneesModel;
        }

        /// <summary>
        /// Given a set of AssignationLogEntry it keeps only the user id of each entry
        /// </summary>
        /// <param name="assignationLogEntries">List of AssignationLogEntries</param>
        /// <returns>List of AssignationLogInfos</returns>
        private static IEnumerable<AssignationLogInfo> FromAssignationULEntryToAssignationLInfo(IEnumerable<AssignationLogEntry> assignationLogEntries)
        {
            var assigneesModel = new List<AssignationLogInfo>();
            foreach (AssignationLogEntry cacheEntry in assignationLogEntries)
            {
                assigneesModel.Add(new AssignationLogInfo
                {
                    IdUser = cacheEntry.IdUser
                });
            }
            return assigneesModel;
        }

    }
}
