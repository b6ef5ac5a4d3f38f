/*
 * Writes and reads entity and attribute change logs kept in Azure Table Storage. Each entity log
 * record is written twice: once to a table partitioned by the zero-padded entity id and once to a
 * table partitioned by the zero-padded work item id, with entry-date ticks as the row key in both.
 * Each attribute log record goes to a third table, partitioned by work item. The constructor
 * creates any missing tables and, when it does, runs a migrator with a local SQL EntityLogDA. The
 * case queries take the work items from MetadataHelper.GetWorkItems and query one attribute
 * partition per work item. They then optionally transform values through a caller function, filter
 * the results, and copy display names and GUIDs onto each result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PrireNor.Defs;
using PrireNor.Log.DA.LocalSQL;
using PrireNor.Log.Migrators;
using Prirenor.Interfaces.EntityLog;

using LanguageExt;
using LanguageExt.UnsafeValueAccess;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Entity
{
    // Represents the logger service for entities
    public class EntityLogDA : EntityLogService, ILoggerService, TableStorageLoggerService<EntityLogInfo>, TableStorageLoggerService<AttribLogInfo>
    {
        /// <summary>
        /// These three table references are resolved once in the constructor and shared by every
        /// write and read. entityLogEntity and entityLogEntityIdWorkitem hold the same entity log
        /// records under different partition keys; attribLogIdAtrrib holds the attribute log.
        /// </summary>
        private readonly CloudTable entityLogEntity;
        private readonly CloudTable entityLogEntityIdWorkitem;
        private readonly CloudTable attribLogIdAtrrib;
        /// <summary>
        /// GetTableReference only builds a local reference, but the Exists calls contact the
        /// service, so constructing this class performs storage requests. If either entity log
        /// table is missing, both are ensured and the entity log migrator runs. The attribute table
        /// is checked and migrated the same way on its own. When all three tables already exist, no
        /// migrator runs.
        /// </summary>
        public EntityLogDA(CloudTableClient tableClient)
        {
            this.entityLogEntity = tableClient.GetTableReference("EntityLogIdEntity");
            this.entityLogEntityIdWorkitem = tableClient.GetTableReference("EntityLogIdWorkItem");
            this.attribLogIdAtrrib = tableClient.GetTableReference("AttribLogIdAtrribT");
            if (!this.entityLogEntity.Exists() || !this.entityLogEntityIdWorkitem.Exists())
            {
                // Both tables are ensured even when only one was missing; CreateIfNotExists leaves
                // an existing table untouched, so the call for the present table has no effect.
                this.entityLogEntity.CreateIfNotExists();
                this.entityLogEntityIdWorkitem.CreateIfNotExists();

                // The migrator runs only after both tables exist, so whatever it does with this
                // instance finds them in place.
                new EntityLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.EntityLogDA());
            }

            if (!this.attribLogIdAtrrib.Exists())
            {
                this.attribLogIdAtrrib.CreateIfNotExists();

                new AttribLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.EntityLogDA());
            }
        }
        /// <summary>
        /// Builds the log record with a fresh GUID, expands it into one insertion per entity log
        /// table through ToInsertionOperations, and starts each insert. The GUID, boxed as object,
        /// is the return value. The work item id is narrowed from long to int before it reaches the
        /// record.
        /// </summary>
        public object addToEntityLog(int idEnt, object oKeyValue, long idWorkItem, int idUser, EntityLogType eEntLogType, bool bDisabledChange, bool bNewDisabled)
        {
            // The GUID is generated locally rather than read back from storage, so the caller
            // receives it even though the inserts are not awaited.
            var entityLogGuid = Guid.NewGuid();
            var values = ToInsertionOperations(new EntityLogInfo
            {
                IdEntity = idEnt,
                IdWorkitem = (int)idWorkItem,
                IdUser = idUser,
                IdEntLogOpType = (int)eEntLogType,
                ElNewDisabled = bNewDisabled,
                GuidEntityLog = entityLogGuid
                
            });

           
            // ToList forces the Map over the sequence, so each insert is actually started here.
            // The tasks from ExecuteAsync are discarded, so the writes may still be pending when
            // the method returns, and storage errors are not reported to the caller at this point.
            values.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
            return entityLogGuid;

        }

        /// <summary>
        /// Produces two insertions of the same record: the first into the entity-partitioned table,
        /// the second into the work-item-partitioned table, both keyed by entry-date ticks.
        /// Example: IdEntity 12 and IdWorkitem 345 give partition keys "0000000012" and
        /// "0000000345".
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(EntityLogInfo entityLogInfo)
        {
            //Partition key por entidad
            //Partition key por item
            return Prelude.List<InsertionOperation>(new InsertionOperation(this.entityLogEntity, PartitionedByEntity(entityLogInfo)))
                .Append(Prelude.List<InsertionOperation>(new InsertionOperation(this.entityLogEntityIdWorkitem, PartitionedByWorkItem(entityLogInfo))));

        }

        /// <summary>
        /// Padding to ten digits makes the string order of partition keys match numeric order for
        /// non-negative ids. For example, "0000000009" sorts before "0000000010", while unpadded
        /// "9" would sort after "10". PadLeft never truncates, so a longer id keeps all its digits.
        /// </summary>
        private static EntityLogEntry PartitionedByWorkItem(EntityLogInfo entityInfo)
        {
            return FillEntryValues($"{entityInfo.IdWorkitem}".PadLeft(10, '0'), entityInfo.ElEntryDate.Ticks.ToString(), entityInfo);
        }

        /// <summary>
        /// Uses the same key layout as PartitionedByWorkItem, but partitioned by entity id. Rows
        /// within a partition sort by entry time, because tick strings of present-day dates all
        /// have 18 digits.
        /// </summary>
        private static EntityLogEntry PartitionedByEntity(EntityLogInfo entityInfo)
        {
            return FillEntryValues($"{entityInfo.IdEntity}".PadLeft(10, '0'), entityInfo.ElEntryDate.Ticks.ToString(), entityInfo);
        }

        /// <summary>
        /// Copies the log fields onto a table entity carrying the given keys; C# picks this
        /// overload or the attribute one from the static type of logInfo.
        /// </summary>
        private static EntityLogEntry FillEntryValues(string partitionKey, string rowKey, Prirenor.Interfaces.EntityLog.EntityLogInfo logInfo)
        {
            return new EntityLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdEntity = logInfo.IdEntity,
                IdUser = logInfo.IdUser,
                IdSurrogateKey = logInfo.IdSurrogateKey,
                IdWorkItem = logInfo.IdWorkitem,
                IdEntLogOpType = logInfo.IdEntLogOpType,
                ElEntryDate = logInfo.ElEntryDate,
                ElNewDisabled = logInfo.ElNewDisabled
            };
        }

        /// <summary>
        /// Flattens the parent CEntityLog and the attribute's new value into one AttribLogInfo and
        /// starts its single insert, as addToEntityLog does. oKeyValue must be a string or null,
        /// since the direct cast throws InvalidCastException for any other type.
        /// entityLog.idSurrogateKey must hold a CEntityLog, whose idEnt is stored as the surrogate
        /// key.
        /// </summary>
        public void addToAttribLog(int idAttrib, object oKeyValue, CEntityLog entityLog)
        {
            var values = this.ToInsertionOperations(new AttribLogInfo
            {
                IdEntityLog = (int)entityLog.idEntityLog,
                IdAttrib = idAttrib,
                AlNewValue = (string)oKeyValue,
                IdWorkItem = (int)entityLog.idWorkItem,
                IdEnt = entityLog.idEnt,
                IdUser = entityLog.idUser,
                IdSurrogateKey = ((CEntityLog)entityLog.idSurrogateKey).idEnt,
                ElEntryDate = entityLog.entryDate
            });

            // As in addToEntityLog, ToList starts the insert and the returned task is not awaited.
            values.Map(v => v.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        /// <summary>
        /// Returns a single insertion; attribute records are kept in one table only.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(AttribLogInfo attribLogInfo)
        {
            return Prelude.List<InsertionOperation>(new InsertionOperation(this.attribLogIdAtrrib, PartitionedByEntityAttrib(attribLogInfo)));

        }

        /// <summary>
        /// The partition key is the padded work item id. The row key joins ticks, attribute id and
        /// surrogate key: ticks 638000000000000000, attribute 7 and surrogate key 15 give
        /// "638000000000000000-7-15". Two attributes changed at the same instant in one work item
        /// therefore get distinct rows.
        /// </summary>
        private AttribLogEntry PartitionedByEntityAttrib(AttribLogInfo attribLogInfo)
        {
            return FillEntryValues($"{attribLogInfo.IdWorkItem}".PadLeft(10, '0'), $"{attribLogInfo.ElEntryDate.Ticks.ToString()}-{attribLogInfo.IdAttrib}-{attribLogInfo.IdSurrogateKey}", attribLogInfo);
        }

        private static AttribLogEntry FillEntryValues(string partitionKey, string rowKey, Prirenor.Interfaces.EntityLog.AttribLogInfo logInfo)
        {
            return new AttribLogEntry
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdWorkItem = logInfo.IdWorkItem, 
                ElEntryDate = logInfo.ElEntryDate, 
                IdEnt = logInfo.IdEnt, 
                IdAttrib = logInfo.IdAttrib, 
                AlNewValue = logInfo.AlNewValue,
                IdUser = logInfo.IdUser, 
                IdSurrogateKey = logInfo.IdSurrogateKey
            };
        }

        /// <summary>
        /// Method for the retrieval of the case log
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <returns>List of log entities with the log detail</returns>
        public List<CaseActivityDetailLog> GetActivityDetailLogEntry(int idCase, long idWorkItemFrom, Func<object, object> attributeDecryptionFunction)
        {
            // The result is built from the attribute partition of idWorkItemFrom alone, mapped row
            // by row.
            IEnumerable<AttribLogEntry> entries = GetAttribEntriesLog(idWorkItemFrom);

            return FromAttribLogEntryToCaseActivityDetailLog(entries).ToList();
        }

        /// <summary>
        /// ToList runs the storage query once up front, so Select works on an in-memory list; the
        /// returned sequence stays lazy until the caller's ToList.
        /// </summary>
        private IEnumerable<CaseActivityDetailLog> FromAttribLogEntryToCaseActivityDetailLog(IEnumerable<AttribLogEntry> attribLogEntries)
        {
            return attribLogEntries.ToList().Select(entry => new CaseActivityDetailLog
            {
                IdEntity = entry.IdEnt,
                IdSurrogateKey = entry.IdSurrogateKey,
                BlEntryDate = entry.ElEntryDate,
                IdAttrib = entry.IdAttrib,
                AlNewValue = entry.AlNewValue,
            });
        }

        /// <summary>
        /// ExecuteQuery returns a lazily evaluated sequence that follows continuation tokens while
        /// it is enumerated, so each enumeration repeats the requests; callers materialize it once.
        /// Example: idWorkItemFrom 345 filters on PartitionKey eq '0000000345'.
        /// </summary>
        private IEnumerable<AttribLogEntry> GetAttribEntriesLog(long idWorkItemFrom)
        {
            var attribQuery = new TableQuery<AttribLogEntry>().Where(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{idWorkItemFrom}".PadLeft(10, '0')));
            return this.attribLogIdAtrrib.ExecuteQuery(attribQuery);
        }

        /// <summary>
        /// Method for the retrieval of the case log
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <returns>List of log entities with the log detail</returns>
        public List<UserLogDetailInfo> GetUserLogEntry(int idCase)
        {
            // Runs one partition query per work item of the case and concatenates the rows in work
            // item order. Unlike GetUserLogInfoResult, values are passed through unchanged and no
            // display metadata is attached.
            var attribEntries = new List<AttribLogEntry>();

            var workItements = MetadataHelper.GetWorkItems(idCase);


            foreach (var item in workItements)
            {
                var attribQuery = new TableQuery<AttribLogEntry>().Where(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{item.IdWorkItem}".PadLeft(10, '0')));

                var attReturn = this.attribLogIdAtrrib.ExecuteQuery(attribQuery);

                if (attReturn != null)
                {
                    // ToList pulls every page of this partition before the next work item is
                    // queried.
                    attribEntries.AddRange(attReturn.ToList());
                }
            }

            return FromAttribLogEntryToUserLogDetailInfo(attribEntries, workItements).ToList();
        }

        /// <summary>
        /// Method for the retrieval of the case log, associated with an idUser
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idUser">Idenitifier of the selected user</param>
        /// <returns>List of log entities with the log detail generated by a particular user</returns>
        public List<UserLogDetailInfo> GetUserLogInfoResult(int idCase, int idUser, string entDisplayName, string attribDisplayName, Func<object, object> attribDecryptionFunction)
        {
            var caseUserLogEntries = new List<UserLogDetailInfo>();
            var attribEntries = new List<AttribLogEntry>();
            var workItems = MetadataHelper.GetWorkItems(idCase);

            foreach (var item in workItems)
            {
                // Combining the partition filter with IdUser lets the service return only this
                // user's rows. Example: work item 345 and user 8 give (PartitionKey eq
                // '0000000345') and (IdUser eq 8), with IdUser compared as a 32-bit integer
                // property.
                var attQuery = new TableQuery<AttribLogEntry>().Where(TableQuery.CombineFilters(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{item.IdWorkItem}".PadLeft(10, '0')), "and", TableQuery.GenerateFilterConditionForInt("IdUser", QueryComparisons.Equal, idUser)));
                var attReturn = this.attribLogIdAtrrib.ExecuteQuery(attQuery);

                if (attReturn != null)
                {
                    attribEntries.AddRange(attReturn.ToList());
                }
            }

            // Values are transformed before the display-name filters and mapping run, so every
            // later step sees what attribDecryptionFunction returned.
            attribEntries = DecryptAttributes(attribEntries, attribDecryptionFunction);

            caseUserLogEntries = FromAttribLogEntryToUserLogDetailInfo(attribEntries, workItems).ToList();

            // An empty name skips its filter, and a non-empty one narrows the list left by the
            // previous step. Both names must be non-null, since Length is read directly.
            if (entDisplayName.Length > 0)
            {
                var entityInfo = MetadataHelper.GetEntDisplayName(entDisplayName);
                caseUserLogEntries = MetadataHelper.filterUserLogEntDisplayName(caseUserLogEntries, entityInfo);
            }
            if (attribDisplayName.Length > 0)
            {
                var attributeInfo = MetadataHelper.GetAttribsInfo(attribDisplayName);
                caseUserLogEntries = MetadataHelper.filterUserLogAttribDisplayName(caseUserLogEntries, attributeInfo);
            }
            // The early return skips the three metadata lookups when no entry is left to enrich.
            if (caseUserLogEntries.Count == 0)
            {
                return new List<UserLogDetailInfo>();
            }
            var entrySortList = MetadataHelper.GetEntityLogInfoFromList(caseUserLogEntries);
            var entryAttLogInfo = MetadataHelper.GetAttLogInfoFromList(caseUserLogEntries);
            var entryTasklogInfo = MetadataHelper.GetTaskLogInfoFromList(caseUserLogEntries);

            // Entries are updated in place and the same list is returned. Each entry's entity,
            // attribute and task ids must appear in the lookup lists built from these same
            // entries, because the FirstOrDefault results are dereferenced without a null check.
            foreach (var user in caseUserLogEntries)
            {
                var entSort = entrySortList.Where(c => c.IdEntity == user.IdEntity).FirstOrDefault();
                user.EntDisplayName = entSort.EntDisplayName;
                user.GuidEnt = entSort.GuidEnt;

                var attrUrlInfo = entryAttLogInfo.Where(c => c.IdAttrib == user.IdAttrib).FirstOrDefault();
                user.AttribDisplayName = attrUrlInfo.AttribDisplayName;
                user.AttribName = attrUrlInfo.AttribName;
                user.GuidAttrib = attrUrlInfo.GuidAttrib;

                var entTaskInfo = entryTasklogInfo.Where(c => c.IdTask == user.IdTask).FirstOrDefault();
                user.TskDisplayName = entTaskInfo.TskDisplayName;
                user.GuidTask = entTaskInfo.GuidTask;
            }

            return caseUserLogEntries;
        }

        /// <summary>
        /// Each row's task is resolved through its work item, so workItems must be the same list
        /// whose partitions were queried. That way every IdWorkItem has a match.
        /// </summary>
        private IEnumerable<UserLogDetailInfo> FromAttribLogEntryToUserLogDetailInfo(IEnumerable<AttribLogEntry> entities, List<Prirenor.Interfaces.EntityLog.WorkItemCLInfo> workItems)
        {
            return entities.ToList().Select(entry => new UserLogDetailInfo
            {
                IdEntity = entry.IdEnt,
                IdUser = entry.IdUser,
                IdSurrogateKey = entry.IdSurrogateKey,
                AlNewValue = entry.AlNewValue,
                BlEntryDate = entry.ElEntryDate,
                IdAttrib = entry.IdAttrib,
                IdTask = GetTaskInfo(entry.IdWorkItem, workItems)
            });
        }

        /// <summary>
        /// Returns the IdTask of the first work item with this id; callers rely on the id being
        /// present in workItems.
        /// </summary>
        private int GetTaskInfo(long idWorkItem, List<Prirenor.Interfaces.EntityLog.WorkItemCLInfo> workItems)
        {
            return workItems.Where(c => c.IdWorkItem == idWorkItem).FirstOrDefault().IdTask;
        }
        /// <summary>
        /// Method for the retrieval of information from the entityLogInfo
        /// </summary>
        /// <param name="idCase">Case ID</param> 
        /// <returns>List of entityLog Info</returns>
        public List<EntityLogInfo> GetEntityLogInfoResult(int idCase)
        {
            // Builds one EntityLogInfo per attribute row across the case's work items, holding
            // only the entity, user and surrogate ids. An entity with several changed attributes
            // therefore appears once per row. With no rows, the empty list from the start is
            // returned.
            var entityLogInfoList = new List<EntityLogInfo>();
            var attribEntries = new List<AttribLogEntry>();
            var entityFilterInfoList = new List<EntityLogInfo>();

            var workItems = MetadataHelper.GetWorkItems(idCase);

            foreach (var item in workItems)
            {
                // GetAttribEntriesLog's sequence is materialized right away, so each work item's
                // partition is read fully before the next.
                attribEntries.AddRange(GetAttribEntriesLog(item.IdWorkItem).ToList());
            }

            entityLogInfoList = FromAttribLogEntryToEntityLogInfo(attribEntries).ToList();
            if (entityLogInfoList.Count > 0)
            {
                List<EntityLogInfo> entityInfoList = MetadataHelper.GetEntityLogInfoFromList(entityLogInfoList);
                entityFilterInfoList = MergeEntityList(entityInfoList, entityLogInfoList);
            }
            return entityFilterInfoList;
        }

        /// <summary>
        /// For each log entry, finds the first metadata entry with the same IdEntity and copies its
        /// display name and GUID onto the log entry. It then appends that metadata entry to the
        /// result, so the result has one element per log entry, in log order. A match must exist
        /// for every IdEntity, since entityInfo is dereferenced directly.
        /// </summary>
        private List<EntityLogInfo> MergeEntityList(List<EntityLogInfo> entityInfoList, List<EntityLogInfo> entityLogInfoList)
        {
            var mergedList = new List<EntityLogInfo>();
            foreach (var entityLog in entityLogInfoList)
            {
                var entityInfo = entityInfoList.FirstOrDefault(entCus => entCus.IdEntity == entityLog.IdEntity);
                entityLog.EntityDisplayName = entityInfo.EntityDisplayName;
                entityLog.GuidEnt = entityInfo.GuidEnt;
                mergedList.Add(entityInfo);
            }
            return mergedList;
        }

        private IEnumerable<EntityLogInfo> FromAttribLogEntryToEntityLogInfo(List<AttribLogEntry> entities)
        {
            return entities.ToList().Select(entry => new EntityLogInfo
            {
                IdEntity = entry.IdEnt,
                IdUser = entry.IdUser,
                IdSurrogateKey = entry.IdSurrogateKey,
            });
        }
        /// <summary>
        /// Method for the retrieval of attributes log records, associated with an idEnt
        /// </summary>
        /// <param name="idCase">Case identifier</param>
        /// <param name="idEnt">Id Entity</param>
        /// <param name="userFullName"> User auth.</param>
        /// <param name="attribDisplayName"> Selected attribute display</param> 
        /// <returns>List of log entities with the log detail generated by a particular attribute in specific entity </returns>
        public List<UserLogDetailInfo> GetEntityDetailLogEntry(int idCase, int idEnt, string userFullName, string attribDisplayName, Func<object, object> attributeDecryptionFunction, long? idSurrogateKey = null)
        {
            // Works like GetUserLogInfoResult but narrows the query by entity instead of user. It
            // adds optional filters for user name and surrogate key, and it also attaches user
            // full name and position to each entry.
            var caseEntityDetailLogEntries = new List<UserLogDetailInfo>();
            var attribEntries = new List<AttribLogEntry>();
            var workItems = MetadataHelper.GetWorkItems(idCase);

            foreach (var item in workItems)
            {
                var queryFilters = new List<string>();
                // Example: work item 345 and entity 12 produce "(PartitionKey eq '0000000345') and
                // (IdEnt eq 12)" once the two filters are joined.
                queryFilters.AddRange(new List<string> { TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{item.IdWorkItem}".PadLeft(10, '0')) });
                queryFilters.AddRange(new List<string> { TableQuery.GenerateFilterConditionForInt("IdEnt", QueryComparisons.Equal, idEnt) });
                var attribQuery = AssembleQueryEntityLogEntry(queryFilters, "and");
                var attReturn = this.attribLogIdAtrrib.ExecuteQuery(attribQuery);
                if (attReturn != null)
                {
                    attribEntries.AddRange(attReturn.ToList());
                }

            }
            // Transformation runs before any name filter, as in GetUserLogInfoResult.
            attribEntries = DecryptAttributes(attribEntries, attributeDecryptionFunction);
            caseEntityDetailLogEntries = FromAttribLogEntryToUserLogDetailInfo(attribEntries, workItems).ToList();

            // An empty userFullName or attribDisplayName skips that filter; neither may be null,
            // since Length is read.
            if (userFullName.Length > 0)
            {
                var entityUserInfo = MetadataHelper.GetUsersInfo(userFullName);

                caseEntityDetailLogEntries = MetadataHelper.filterEntityLogUserFullName(caseEntityDetailLogEntries, entityUserInfo);
            }
            if (attribDisplayName.Length > 0)
            {

                var entityAtrribInfo = MetadataHelper.GetAttribsInfo(attribDisplayName);
                caseEntityDetailLogEntries = MetadataHelper.filterEntityLogAttrib(caseEntityDetailLogEntries, entityAtrribInfo);
            }
            // A null or non-positive surrogate key skips this filter; Value is read only after the
            // null check has passed.
            if (idSurrogateKey != null && idSurrogateKey > 0)
            {
                caseEntityDetailLogEntries = MetadataHelper.FilterEntityLogSurrogateKey(caseEntityDetailLogEntries, idSurrogateKey.Value);
            }

            if (caseEntityDetailLogEntries.Count == 0)
            {
                return new List<UserLogDetailInfo>();
            }
            var entrySortList = MetadataHelper.GetEntityLogInfoFromList(caseEntityDetailLogEntries);
            var usersLogSortList = MetadataHelper.GetUsersFromList(caseEntityDetailLogEntries);
            var attSortList = MetadataHelper.GetAttLogInfoFromList(caseEntityDetailLogEntries);
            var taskSortList = MetadataHelper.GetTaskLogInfoFromList(caseEntityDetailLogEntries);

            // The same in-place enrichment as GetUserLogInfoResult, plus a user lookup. Each
            // IdUser must also appear in usersLogSortList.
            foreach (var user in caseEntityDetailLogEntries)
            {
                var entSort = entrySortList.Where(c => c.IdEntity == user.IdEntity).FirstOrDefault();
                user.EntDisplayName = entSort.EntDisplayName;
                user.GuidEnt = entSort.GuidEnt;

                var usSort = usersLogSortList.Where(c => c.IdUser == user.IdUser).FirstOrDefault();
                user.FullName = usSort.FullName;
                user.IdPosition = usSort.IdPosition;

                var attSort = attSortList.Where(c => c.IdAttrib == user.IdAttrib).FirstOrDefault();
                user.AttribDisplayName = attSort.AttribDisplayName;
                user.AttribName = attSort.AttribName;
                user.GuidAttrib = attSort.GuidAttrib;

                var tSort = taskSortList.Where(c => c.IdTask == user.IdTask).FirstOrDefault();
                user.TskDisplayName = tSort.TskDisplayName;
                user.GuidTask = tSort.GuidTask;
            }

            return caseEntityDetailLogEntries;
        }

        /// <summary>
        /// Returns new entries instead of changing the originals. Every field, including keys, ETag
        /// and Timestamp, is copied; only AlNewValue is replaced by the function's result converted
        /// with ToString, and a null result stays null. The function runs once per entry and must
        /// not be null.
        /// </summary>
        private List<AttribLogEntry> DecryptAttributes(IEnumerable<AttribLogEntry> entityLogEntries, Func<object, object> attributeDecryptionFunction)
        {
            var entityLogSanitized = new List<AttribLogEntry>();


            foreach (var att in entityLogEntries)
            {
                entityLogSanitized.Add(new AttribLogEntry
                {
                    PartitionKey = att.PartitionKey,
                    RowKey = att.RowKey,
                    ETag = att.ETag,
                    IdEnt = att.IdEnt,
                    IdSurrogateKey = att.IdSurrogateKey,
                    ElEntryDate = att.ElEntryDate,
                    IdUser = att.IdUser,
                    IdWorkItem = att.IdWorkItem,
                    IdAttrib = att.IdAttrib,
                    AlNewValue = attributeDecryptionFunction.Invoke(att.AlNewValue)?.ToString(),
                    Timestamp = att.Timestamp,
                });
            }

            return entityLogSanitized;
        }

        /// <summary>
        /// Reads the whole attribute table page by page. The first request goes out with a null
        /// token, each reply's token feeds the next request, and the loop ends when the service
        /// returns no token. The mapped records carry only user, surrogate key, value and attribute
        /// ids; the other fields keep their defaults.
        /// </summary>
        public List<AttribLogInfo> GetAllAttribLogRecords()
        {
            var entries = new List<AttribLogEntry>();
            TableContinuationToken continuationToken = null;
            do
            {
                var seg = this.attribLogIdAtrrib.ExecuteQuerySegmented(new TableQuery<AttribLogEntry>(), continuationToken);
                continuationToken = seg.ContinuationToken;
                entries.AddRange(seg.Results);
            } while (continuationToken != null);

            return FromAttribLogEntryToAttribLogInfo(entries).ToList();
        }

        private IEnumerable<AttribLogInfo> FromAttribLogEntryToAttribLogInfo(IEnumerable<AttribLogEntry> attribLog)
        {
            return attribLog.ToList().Select(entry => new AttribLogInfo
            {
                IdUser = entry.IdUser,
                IdSurrogateKey = entry.IdSurrogateKey,
                AlNewValue = entry.AlNewValue,
                IdAttrib = entry.IdAttrib
            });
        }

        /// <summary>
        /// Reads every row of the entity-partitioned table with the same continuation loop. Each
        /// record is also stored in the work item table, so reading only this table yields each
        /// record once.
        /// </summary>
        public List<EntityLogInfo> GetEntityLogQueryResult()
        {
            var entries = new List<EntityLogEntry>();
            TableContinuationToken continuationToken = null;
            do
            {
                var seg = this.entityLogEntity.ExecuteQuerySegmented(new TableQuery<EntityLogEntry>(), continuationToken);
                continuationToken = seg.ContinuationToken;
                entries.AddRange(seg.Results);
            } while (continuationToken != null);

            return FromEntityLogEntryToEntityLogInfo(entries).ToList();
        }

        /// <summary>
        /// The rows are materialized before mapping. IdWorkItem is narrowed to int with a cast,
        /// which is unchecked unless the project enables overflow checking.
        /// </summary>
        private IEnumerable<EntityLogInfo> FromEntityLogEntryToEntityLogInfo(IEnumerable<EntityLogEntry> entityLog)
        {
            return entityLog.ToList().Select(entry => new Prirenor.Interfaces.EntityLog.EntityLogInfo
            {
                IdEntity = entry.IdEntity,
                IdWorkitem = (int)entry.IdWorkItem,
                IdUser = entry.IdUser,
                IdEntLogOpType = entry.IdEntLogOpType,
                IdSurrogateKey = entry.IdSurrogateKey,
                ElNewDisabled = entry.ElNewDisabled
            });
        }

        /// <summary>
        /// Folds the filters left to right with oper, so A, B, C give ((A oper B) oper C).
        /// Aggregate without a seed throws InvalidOperationException on an empty sequence, so
        /// callers must pass at least one filter. Take(1000) sets the query's take count to 1000.
        /// </summary>
        private static TableQuery<AttribLogEntry> AssembleQueryEntityLogEntry(IEnumerable<string> filters, String oper)
        {
            return new TableQuery<AttribLogEntry>().Where(filters.Aggregate((filterA, filterB) => TableQuery.CombineFilters(filterA, oper, filterB))).Take(1000);
        }
    }
}
