/*
 * Stores and reads job-related log records in Azure Table storage, with one CloudTable per record
 * kind. Saving follows the same path for every kind: a public method builds an Info record,
 * ToInsertionOperations pairs it with its table in a one-item list, a PartitionedBy method chooses
 * the partition and row keys, FillEntryValues copies the fields into the table entity, and the
 * caller executes each operation. Reads page through a whole table with continuation tokens and
 * map the entities back to Info records, dropping the keys. Deletes go through TableStorageUtil by
 * partition key, and some also call MetadataHelper. The client-taking constructor creates any
 * missing table and fills each new one from the LocalSQL JobLogDA before anything else runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Interfaces.JobLog;

using PrireNor.Log.DA.Azure.Query;
using PrireNor.Log.Loggers.Jobs;

using LanguageExt;
using static LanguageExt.Prelude;

using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Jobs
{
    /// <summary>
    /// Acts as the TableStorageLoggerService for eight record types, with one public
    /// ToInsertionOperations overload per type. It also holds the job-specific save, query and
    /// delete methods that callers use directly. Each overload picks its table field by the
    /// compile-time type of the record.
    /// </summary>
    public class JobLogDA: JobLogService, ILoggerService,
        TableStorageLoggerService<CustomJobLogInfo>,
        TableStorageLoggerService<JobLogInfo>,
        TableStorageLoggerService<BAScheduleLogInfo>,
        TableStorageLoggerService<BARepLogInfo>,
        TableStorageLoggerService<BADataTriggerExecutionLogInfo>,
        TableStorageLoggerService<BADataTriggerJobRunningInfo>,
        TableStorageLoggerService<AlarmJobRecipientLogInfo>,
        TableStorageLoggerService<AlarmJobLogInfo>
    {
        /// <summary>
        /// Each field holds one table and is only read after construction. The CloudTableClient
        /// constructor sets all eight fields. The mock constructor sets six of them and leaves
        /// customJobLog and jobLog unassigned.
        /// </summary>
        private readonly CloudTable bAScheduleLog;
        private readonly CloudTable bARepLog;
        private readonly CloudTable bADataTriggerExecutionLog;
        private readonly CloudTable bADataTriggerJobRunningLog;
        private readonly CloudTable alarmJobRecipientLog;
        private readonly CloudTable alarmJobsLog;
        private readonly CloudTable customJobLog;
        private readonly CloudTable jobLog;

        #region Constructors
        /// <summary>
        /// Each table is set up in the same way. The reference is taken, and if the table did not
        /// exist at start it is created and then filled by a migrator that reads from a new
        /// LocalSQL JobLogDA and writes through this object. Each Exists call is a request to the
        /// storage service, so building this object costs at least eight round trips, and more when
        /// tables are missing.
        /// </summary>
        public JobLogDA(CloudTableClient tableClient)
        {
            this.customJobLog = tableClient.GetTableReference("JCustomJobLog"); ;
            // Migration runs only when Exists reports false before the create. A table that
            // already exists, even an empty one, is never migrated again.
            if (!this.customJobLog.Exists())
            {
                this.customJobLog.CreateIfNotExists();
                // The field is assigned before this is handed to the migrator, so this object's
                // methods already see the custom job table. Fields assigned further down are still
                // null while this migrator runs.
                new PrireNor.Log.Migrators.CustomJobMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.jobLog = tableClient.GetTableReference("JJobLog");
            if (!this.jobLog.Exists())
            {
                this.jobLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.JobLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.bAScheduleLog = tableClient.GetTableReference("JBAScheduleLog");
            if (!this.bAScheduleLog.Exists())
            {
                this.bAScheduleLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.BAScheduleLogMigartor().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.bARepLog = tableClient.GetTableReference("JBARepLog");
            if (!this.bARepLog.Exists())
            {
                this.bARepLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.BARepLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.bADataTriggerExecutionLog = tableClient.GetTableReference("JBADataTriggerExecutionLog");
            if (!this.bADataTriggerExecutionLog.Exists())
            {
                this.bADataTriggerExecutionLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.BADataTriggerExecutionLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.bADataTriggerJobRunningLog = tableClient.GetTableReference("JBADataTriggerJobRunningLog");
            if (!this.bADataTriggerJobRunningLog.Exists())
            {
                this.bADataTriggerJobRunningLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.BADataTriggerJobRunningMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }

            this.alarmJobRecipientLog = tableClient.GetTableReference("JAlarmJobRecipientLog");
            if (!this.alarmJobRecipientLog.Exists())
            {
                this.alarmJobRecipientLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.AlarmJobLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }
            this.alarmJobsLog = tableClient.GetTableReference("JAlarmJobs");
            if (!this.alarmJobsLog.Exists())
            {
                this.alarmJobsLog.CreateIfNotExists();
                new PrireNor.Log.Migrators.AlarmJobLogMigrator().MigrateRecords(this, new PrireNor.Log.DA.LocalSQL.Jobs.JobLogDA());
            }
        }

        /// <summary>
        /// Takes the tables directly and makes no calls to the service: no existence check, create
        /// or migration. Only the six schedule, replication, data-trigger and alarm tables are set.
        /// </summary>
        public JobLogDA(CloudTable bAScheduleLogMock, CloudTable bARepLogMock, CloudTable bADataTriggerExecutionLogMock, CloudTable bADataTriggerJobRunningLogMock, CloudTable alarmJobRecipientLogMock, CloudTable alarmJobsLogMock)
        {
            this.bAScheduleLog = bAScheduleLogMock;
            this.bARepLog = bARepLogMock;
            this.bADataTriggerExecutionLog = bADataTriggerExecutionLogMock;
            this.bADataTriggerJobRunningLog = bADataTriggerJobRunningLogMock;
            this.alarmJobRecipientLog = alarmJobRecipientLogMock;
            this.alarmJobsLog = alarmJobsLogMock;
        }

        #endregion
        #region CustomJobLog specific methods
        /// <summary>
        /// Returns a one-element LanguageExt list that pairs the custom job table with the entity
        /// built for the record. Nothing is sent to the service here; the caller executes the
        /// operations.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(CustomJobLogInfo record) =>
            List(new InsertionOperation(this.customJobLog, CustomJobLogPartitionedBy(record)));

        /// <summary>
        /// The partition is the GuidLog text and the row key is long.MaxValue minus the execution
        /// ticks. Ticks of 1000 give 9223372036854774807 and ticks of 2000 give
        /// 9223372036854773807, so the later run gets the smaller key. Any valid DateTime leaves a
        /// 19-digit result, so string order matches numeric order and each partition lists the
        /// newest runs first.
        /// </summary>
        private CustomJobLogEntry CustomJobLogPartitionedBy(CustomJobLogInfo record) =>
            FillEntryValues($"{record.GuidLog}", (long.MaxValue - record.JobExecutionDate.Ticks).ToString(), record);

        /// <summary>
        /// Copies the four payload fields next to the given keys. The keys are not stored as
        /// separate columns, so reads rebuild records from these copied fields.
        /// </summary>
        private CustomJobLogEntry FillEntryValues(string partitionKey, string rowKey, CustomJobLogInfo customJobLogInfo)
        {
            return new CustomJobLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                GuidLog = customJobLogInfo.GuidLog,
                JobExecutionDate = customJobLogInfo.JobExecutionDate,
                JobExecutionMessage = customJobLogInfo.JobExecutionMessage,
                JobExecutionResult = customJobLogInfo.JobExecutionResult
            };
        }

        #endregion
        #region JobLog specific methods
        /// <summary>
        /// Works the same way as the custom job overload, but targets the job log table.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(JobLogInfo record) =>
            List(new InsertionOperation(this.jobLog, JobLogPartitionedBy(record)));

        /// <summary>
        /// Rows are grouped by IdJob, so all runs of one job share a partition. The reversed-ticks
        /// row key orders them newest first, as in the custom job log.
        /// </summary>
        private JobLogEntry JobLogPartitionedBy(JobLogInfo record) =>
            FillEntryValues($"{record.IdJob}", (long.MaxValue - record.JobExecutionDate.Ticks).ToString(), record);

        private JobLogEntry FillEntryValues(string partitionKey, string rowKey, JobLogInfo jobLogInfo)
        {
            return new JobLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdJob = jobLogInfo.IdJob,
                JobExecutionDate = jobLogInfo.JobExecutionDate,
                JobExecutionMessage = jobLogInfo.JobExecutionMessage,
                JobExecutionResult = jobLogInfo.JobExecutionResult
            };
        }
        #endregion
        #region Bachedule specific methods
        #region Bachedule specific methods - Save related methods
        /// <summary>
        /// Turns a ScheduleLog into one insert in the schedule table. The exception text, when
        /// there is one, becomes the stored message.
        /// </summary>
        public void AddToScheduleLog(ScheduleLog log)
        {

            string msg = null;

            // The message is the exception's Message, Source and StackTrace, joined by CR LF. With
            // no exception the message stays null.
            if (log.Ex != null)
            {
                msg = string.Format("{0}\r\n{1}\r\n{2}", log.Ex.Message, log.Ex.Source, log.Ex.StackTrace);

                // Caps the text at 4000 characters. A 5000-character trace keeps its first 4000
                // characters, and a 3000-character trace is stored unchanged.
                if (msg.Length > 4000)
                {
                    msg = msg.Substring(0, 4000);
                }
            }


            var operations = ToInsertionOperations(new BAScheduleLogInfo()
            {
                GuidSchedule = log.GuidStartTimer,
                SchedExecutionDate = log.ExecutionDate,
                SchedExecutionMessage = (msg == null) ? (null) : msg,
                SchedExecutionResult = log.ExecutionResult
            });

            // Map is lazy, and ToList forces it so that each operation is unpacked into its table
            // and operation and ExecuteAsync is started. The returned tasks are dropped, not
            // awaited, so this method returns before the insert completes and an insert failure is
            // not raised here.
            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(BAScheduleLogInfo record) =>
            List(new InsertionOperation(this.bAScheduleLog, BAScheduleLogPartitionedByGuiShcheduleDesc(record)));

        /// <summary>
        /// Partitions by the schedule GUID, with reversed execution ticks as the row key, so each
        /// schedule's history is listed newest first.
        /// </summary>
        private BAScheduleLogEntry BAScheduleLogPartitionedByGuiShcheduleDesc(BAScheduleLogInfo bAScheduleInfo) =>
            FillEntryValues($"{bAScheduleInfo.GuidSchedule}", (long.MaxValue - bAScheduleInfo.SchedExecutionDate.Ticks).ToString(), bAScheduleInfo);

        private BAScheduleLogEntry FillEntryValues(string partitionKey, string rowKey, BAScheduleLogInfo bAScheduleInfo)
        {
            return new BAScheduleLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                SchedExecutionDate = bAScheduleInfo.SchedExecutionDate,
                SchedExecutionResult = bAScheduleInfo.SchedExecutionResult,
                SchedExecutionMessage = bAScheduleInfo.SchedExecutionMessage,
                GuidSchedule = bAScheduleInfo.GuidSchedule
            };
        }
        #endregion

        #region Bachedule specific methods - Delete related methods
        /// <summary>
        /// Clears the schedule's log partition first and then asks MetadataHelper to delete the
        /// schedule's data.
        /// </summary>
        public void DeleteSchedule(Guid guidStartTimer)
        {
            DeleteScheduleRecords(guidStartTimer);
            MetadataHelper.DeleteBAScheduleData(guidStartTimer);
        }
        /// <summary>
        /// Clears only the log rows for the schedule. The metadata is kept.
        /// </summary>
        public void RemoveScheduleFromLog(ScheduleLog log)
        {
            DeleteScheduleRecords(log.GuidStartTimer);
        }

        /// <summary>
        /// Both the insert path ($"{guid}") and this call (ToString) format the GUID the same way.
        /// That shared format is what lets the delete find the partition the inserts wrote to.
        /// </summary>
        private IEnumerable<Exception> DeleteScheduleRecords(Guid guidSchedule)
        {
            return TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKey(this.bAScheduleLog, guidSchedule.ToString()));
        }
        #endregion
        #endregion
        #region Replication specific methods
        #region Replication specific methods - Save related methods
        /// <summary>
        /// Logs a replication failure with the current local time. ex must not be null, because
        /// ex.Message is read unconditionally.
        /// </summary>
        public void addToReplicationLog(Guid idReplication, Exception ex)
        {
            // The message is built the same way as in AddToScheduleLog, with the same three parts.
            // It is then cut to 4000 characters by the check below.
            string msg = string.Copy(ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace);

            if (msg.Length > 4000)
            {
                msg = msg.Substring(0, 4000);
            }

            // DateTime.Now feeds the reversed-ticks row key. Two calls for the same replication
            // within one tick would produce the same key.
            var operations = ToInsertionOperations(new BARepLogInfo()
            {
                GuidReplication = idReplication,
                RepExecutionDate = DateTime.Now,
                RepExecutionResult = false,
                RepExecutionMessage = msg
            });

            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        /// <summary>
        /// Writes the same kind of row as the overload above, but leaves RepExecutionMessage unset.
        /// </summary>
        public void addToReplicationLog(Guid idReplication)
        {
            var operations = ToInsertionOperations(new BARepLogInfo()
            {
                GuidReplication = idReplication,
                RepExecutionDate = DateTime.Now,
                RepExecutionResult = false
            });

            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(BARepLogInfo record) =>
            List(new InsertionOperation(this.bARepLog, BAScheduleLogPartitionedBy(record)));

        /// <summary>
        /// Partitions by the replication GUID, with reversed ticks as the row key. All of a
        /// replication's rows share one partition and read back newest first.
        /// </summary>
        private BARepLogEntry BAScheduleLogPartitionedBy(BARepLogInfo bARepInfo) =>
            FillEntryValues($"{bARepInfo.GuidReplication}", (long.MaxValue - bARepInfo.RepExecutionDate.Ticks).ToString(), bARepInfo);

        private BARepLogEntry FillEntryValues(string partitionKey, string rowKey, BARepLogInfo bARepInfo)
        {
            return new BARepLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                RepExecutionDate = bARepInfo.RepExecutionDate,
                RepExecutionResult = bARepInfo.RepExecutionResult,
                RepExecutionMessage = bARepInfo.RepExecutionMessage,
                GuidReplication = bARepInfo.GuidReplication
            };
        }

        #endregion
        #region Replication specific methods - Delete related methods
        /// <summary>
        /// Removes every log row in the replication's partition and leaves other data untouched.
        /// </summary>
        public void removeReplicationFromLog(Guid idReplication)
        {
            TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKey(this.bARepLog, idReplication.ToString()));
        }

        /// <summary>
        /// Runs the same partition delete as removeReplicationFromLog, then calls
        /// MetadataHelper.DeleteBARepData. It returns true whenever neither call throws.
        /// </summary>
        public bool DeleteReplication(Guid idReplication)
        {
            TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKey(this.bARepLog, idReplication.ToString()));
            MetadataHelper.DeleteBARepData(idReplication);
            return true;
        }
        #endregion
        #region Replication specific methods - Query related methods
        /// <summary>
        /// Each segment returns a continuation token while more rows remain. The loop keeps asking
        /// until the token is null, so the list ends up holding the whole partition. Because every
        /// row shares one partition key, the rows come back in row key order, which is newest
        /// first.
        /// </summary>
        public List<BARepLogInfo> getExecutionLog(Guid idReplication)
        {
            List<BARepLogEntry> bARepLogEntryEntities = new List<BARepLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<BARepLogEntry> results = this.bARepLog.ExecuteQuerySegmented(
                    query: GetBARepQuery(idReplication),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                bARepLogEntryEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromBARepLogEntryToBARepLogInfo(bARepLogEntryEntities);
        }

        /// <summary>
        /// Copies the four payload fields into new Info records, keeping the input order. An empty
        /// input gives an empty list.
        /// </summary>
        private List<BARepLogInfo> FromBARepLogEntryToBARepLogInfo(List<BARepLogEntry> bARepLogEntryEntities)
        {
            List<BARepLogInfo> bARepLogInfoEntities = new List<BARepLogInfo>();
            foreach (BARepLogEntry bARepLogEntry in bARepLogEntryEntities)
            {
                BARepLogInfo bARepLogInfo = new BARepLogInfo()
                {
                    GuidReplication = bARepLogEntry.GuidReplication,
                    RepExecutionDate = bARepLogEntry.RepExecutionDate,
                    RepExecutionMessage = bARepLogEntry.RepExecutionMessage,
                    RepExecutionResult = bARepLogEntry.RepExecutionResult
                };

                bARepLogInfoEntities.Add(bARepLogInfo);
            }

            return bARepLogInfoEntities;
        }

        /// <summary>
        /// Builds a filter list with a single condition, the partition key equal to the replication
        /// GUID text.
        /// </summary>
        private TableQuery<BARepLogEntry> GetBARepQuery(Guid idReplication)
        {
            List<string> queryFilters = new List<string>();
            queryFilters.Add(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, idReplication.ToString()));

            return AssembleQuery(queryFilters, "and");
        }

        /// <summary>
        /// Aggregate folds the filters from the left. For [a, b, c] it gives
        /// CombineFilters(CombineFilters(a, and, b), and, c), and a single filter is returned as
        /// is. An empty list makes Aggregate throw InvalidOperationException. Take(1000) sets the
        /// query's take count.
        /// </summary>
        private static TableQuery<BARepLogEntry> AssembleQuery(IEnumerable<string> filters, string oper)
        {
            return new TableQuery<BARepLogEntry>()
                        .Where(filters.Aggregate((filterA, filterB) =>
                                TableQuery.CombineFilters(filterA, oper, filterB)))
                      .Take(1000);
        }

        #endregion
        #endregion
        #region DataTrigger specific methods
        #region DataTrigger specific methods - Save related methods
        /// <summary>
        /// Maps the action log onto a data-trigger execution record, stamped with the current local
        /// time. It then starts the insert without awaiting it, as the other save methods do.
        /// </summary>
        public void InsertDataTriggerActionLog(Prirenor.Interfaces.Jobs.DataTriggerActionLog dataTriggerActionLog)
        {
            var operations = ToInsertionOperations(new BADataTriggerExecutionLogInfo()
            {
                GuidEntity = dataTriggerActionLog.IdEntity,
                EntitySurrogateKey = dataTriggerActionLog.EntitySurrogateKey,
                GuidDataTrigger = dataTriggerActionLog.IdDataTrigger,
                GuidAction = dataTriggerActionLog.IdAction,
                ExecutionMessage = dataTriggerActionLog.ExecutionMessage,
                ExecutionDate = DateTime.Now,
                ExecutionResult = dataTriggerActionLog.ExecutionResult,
                EventType = dataTriggerActionLog.EventType
            });

            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(BADataTriggerExecutionLogInfo record) =>
            List(new InsertionOperation(this.bADataTriggerExecutionLog, BADataTriggerExecutionLogPartitionedBy(record)));

        /// <summary>
        /// The partition is the entity GUID and the row key is the surrogate key text. One entity
        /// and surrogate key therefore share a single key pair, however many triggers or actions
        /// run for it.
        /// </summary>
        private BADataTriggerExecutionLogEntry BADataTriggerExecutionLogPartitionedBy(BADataTriggerExecutionLogInfo bADataTriggerExecutionInfo) =>
            FillEntryValues(bADataTriggerExecutionInfo.GuidEntity.ToString(), bADataTriggerExecutionInfo.EntitySurrogateKey.ToString(), bADataTriggerExecutionInfo);

        private BADataTriggerExecutionLogEntry FillEntryValues(string partitionKey, string rowKey, BADataTriggerExecutionLogInfo bADataTriggerExecutionInfo)
        {
            return new BADataTriggerExecutionLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                GuidEntity = bADataTriggerExecutionInfo.GuidEntity,
                EntitySurrogateKey = bADataTriggerExecutionInfo.EntitySurrogateKey,
                GuidDataTrigger = bADataTriggerExecutionInfo.GuidDataTrigger,
                GuidAction = bADataTriggerExecutionInfo.GuidAction,
                ExecutionDate = bADataTriggerExecutionInfo.ExecutionDate,
                ExecutionResult = bADataTriggerExecutionInfo.ExecutionResult,
                ExecutionMessage = bADataTriggerExecutionInfo.ExecutionMessage,
                EventType = bADataTriggerExecutionInfo.EventType
            };
        }

        #endregion
        #region DataTrigger specific methods - Delete related methods
        /// <summary>
        /// DeleteIfExists removes the whole table, so every row is gone, rather than deleting rows
        /// one by one. Any failure from the delete call propagates to the caller.
        /// </summary>
        public void DeleteDataTriggerExecutionLog()
        {
            this.bADataTriggerExecutionLog.DeleteIfExists();
            // The service refuses the create with a conflict while the old table is still being
            // removed, so the create is repeated, a second apart, until it goes through.
            while (true)
            {
                try
                {
                    this.bADataTriggerExecutionLog.CreateIfNotExists();
                    break;
                }
                catch (StorageException e) when (e.RequestInformation != null && e.RequestInformation.HttpStatusCode == 409)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }
        #endregion
        #endregion
        #region DataTriggerJobRunning specific methods
        /// <summary>
        /// Pairs the job-running table with the entity built for the record.
        /// </summary>
        public IEnumerable<InsertionOperation> ToInsertionOperations(BADataTriggerJobRunningInfo record) =>
            List(new InsertionOperation(this.bADataTriggerJobRunningLog, BADataTriggerJobRunningLogPartitionedBy(record)));

        /// <summary>
        /// The partition is the start ticks and the row key is the end ticks, as plain numbers.
        /// StartRunTime and EndRunTime must both have values, because .Value on an empty Nullable
        /// throws InvalidOperationException.
        /// </summary>
        private BADataTriggerJobRunningEntry BADataTriggerJobRunningLogPartitionedBy(BADataTriggerJobRunningInfo bADataTriggerJobRunningInfo) =>
            FillEntryValues($"{bADataTriggerJobRunningInfo.StartRunTime.Value.Ticks}", $"{bADataTriggerJobRunningInfo.EndRunTime.Value.Ticks}", bADataTriggerJobRunningInfo);

        private BADataTriggerJobRunningEntry FillEntryValues(string partitionKey, string rowKey, BADataTriggerJobRunningInfo bADataTriggerJobRunningInfo)
        {
            return new BADataTriggerJobRunningEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                RunningState = bADataTriggerJobRunningInfo.RunningState,
                StartRunTime = bADataTriggerJobRunningInfo.StartRunTime,
                EndRunTime = bADataTriggerJobRunningInfo.EndRunTime,
                RetryingCount = bADataTriggerJobRunningInfo.RetryingCount
            };
        }
        #endregion
        #region AlarmJobsRecipient specific methods
        #region AlarmJobsRecipient specific methods - Save related methods
        /// <summary>
        /// Resolves sRecipientIds to user ids through MetadataHelper, then writes one recipient row
        /// per user. The insert for each user is started in turn, and none of them is awaited.
        /// </summary>
        public void addToAlarmJobRecipientLog(int iAlarmJobLog, int iJobId, int iAlarmId, string sRecipientIds)
        {
            var users = MetadataHelper.GetUsersFromRecipientId(sRecipientIds);

            foreach (int idUser in users)
            {
                AddEntryAlarmJobRecipientLog(iAlarmJobLog, iAlarmId, idUser);
            }
        }

        /// <summary>
        /// Builds a record that holds only IdAlarm and IdUser and starts its insert.
        /// </summary>
        private void AddEntryAlarmJobRecipientLog(int iAlarmJobLog, int iAlarmId, int idUser)
        {
            var operations = ToInsertionOperations(new AlarmJobRecipientLogInfo()
            {
                IdAlarm = iAlarmId,
                IdUser = idUser
            });

            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(AlarmJobRecipientLogInfo record) =>
            List(new InsertionOperation(this.alarmJobRecipientLog, AlarmJobRecipientLogPartitionedBy(record)));

        /// <summary>
        /// Both keys are zero-padded to ten digits, since int.MaxValue has ten. Alarm 42 and user 7
        /// give partition 0000000042 and row 0000000007, so string order follows numeric order for
        /// non-negative ids. Each alarm and user pair maps to exactly one key.
        /// </summary>
        private AlarmJobRecipientLogEntry AlarmJobRecipientLogPartitionedBy(AlarmJobRecipientLogInfo alarmJobRecipientLogInfo) =>
            FillEntryValues($"{alarmJobRecipientLogInfo.IdAlarm}".PadLeft(10, '0'), $"{alarmJobRecipientLogInfo.IdUser}".PadLeft(10, '0'), alarmJobRecipientLogInfo);

        private AlarmJobRecipientLogEntry FillEntryValues(string partitionKey, string rowKey, AlarmJobRecipientLogInfo alarmJobRecipientLogInfo)
        {
            return new AlarmJobRecipientLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdAlarm = alarmJobRecipientLogInfo.IdAlarm,
                IdUser = alarmJobRecipientLogInfo.IdUser
            };
        }

        #endregion

        #region AlarmJobsRecipient specific methods - Update related methods
        /// <summary>
        /// Clears the alarm's whole recipient partition, using the same ten-digit padding as the
        /// insert keys. The rows are then rebuilt from sRecipientIds, so after the call the
        /// partition reflects only the new recipient list.
        /// </summary>
        public void updateAlarmJobRecipientLog(int iAlarmId, int iAlarmJobId, string sRecipientIds)
        {

            TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKey(this.alarmJobRecipientLog, $"{iAlarmId}".PadLeft(10, '0')));

            addToAlarmJobRecipientLog(0, iAlarmJobId, iAlarmId, sRecipientIds);
        }
        #endregion
        #endregion
        #region AlarmJobs specific methods - Insert methods
        /// <summary>
        /// Writes one alarm-job row and returns 0 in every case. IdJobLog is not set on the record,
        /// so it keeps its default value.
        /// </summary>
        public int addToAlarmJobLog(int iJobId, int iAlarmId, DateTime dtRegisterDate, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {

            // A task id or work item of 0 is stored as null. iTaskId 0 gives IdTask null, while 15
            // gives 15. Such rows are still found by queries that pass 0, because a 0 adds no
            // filter.
            var operations = ToInsertionOperations(new AlarmJobLogInfo()
            {
                IdJob = iJobId,
                IdAlarm = iAlarmId,
                RegisterDate = dtRegisterDate,
                IdWorkflow = iProcDefId,
                IdTask = (iTaskId == 0) ? ((int?)null) : (iTaskId),
                IdCase = iProcId,
                IdWorkItem = (idWorkitem == 0) ? ((long?)null) : (idWorkitem)
            });

            operations.Map(e => e.Map((table, op) => table.ExecuteAsync(op))).ToList();

            return 0;
        }

        public IEnumerable<InsertionOperation> ToInsertionOperations(AlarmJobLogInfo record) =>
            List(new InsertionOperation(this.alarmJobsLog, AlarmPartitionedByIdJob(record)));

        /// <summary>
        /// The partition is the padded alarm id and the row key is the padded job id. One alarm can
        /// therefore hold one row per job.
        /// </summary>
        private AlarmJobLogEntry AlarmPartitionedByIdJob(AlarmJobLogInfo alarmInfo) =>
            FillEntryValues($"{alarmInfo.IdAlarm}".PadLeft(10, '0'), $"{alarmInfo.IdJob}".PadLeft(10, '0'), alarmInfo);

        private AlarmJobLogEntry FillEntryValues(string partitionKey, string rowKey, AlarmJobLogInfo alarmInfo)
        {
            return new AlarmJobLogEntry()
            {
                PartitionKey = partitionKey,
                RowKey = rowKey,
                IdJob = alarmInfo.IdJob,
                IdAlarm = alarmInfo.IdAlarm,
                RegisterDate = alarmInfo.RegisterDate,
                IdWorkflow = alarmInfo.IdWorkflow,
                IdTask = alarmInfo.IdTask,
                IdCase = alarmInfo.IdCase,
                IdWorkItem = alarmInfo.IdWorkItem,
                IdJobLog = alarmInfo.IdJobLog
            };
        }
        #endregion
        #region AlarmJobs specific methods - Query methods
        /// <summary>
        /// Searches the padded alarm partition with an extra equality filter for each non-zero
        /// argument. It returns the IdJob of the first match, or 0 when nothing matches.
        /// </summary>
        public int getAlarmJobEntry(int iAlarmId, int iProcDefId, int iTaskId, int iProcId, long idWorkitem)
        {

            IEnumerable<AlarmJobLogEntry> entities = alarmJobsLog.ExecuteQuery(
                GetAlarmQuery(iAlarmId: iAlarmId, iProcDefId: iProcDefId, iTaskId: iTaskId, iProcId: iProcId, idWorkitem: idWorkitem))
                    .Take(1);

            if (entities.FirstOrDefault() != null)
            {
                return entities.FirstOrDefault().IdJob;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Only iProcId and idWorkitem are required. The others default to 0, and an iAlarmId of 0
        /// still adds a partition filter, for 0000000000.
        /// </summary>
        private TableQuery<AlarmJobLogEntry> GetAlarmQuery(int iProcId, long idWorkitem, int iAlarmId = 0, int iProcDefId = 0, int iTaskId = 0)
        {
            List<string> queryFilters = new List<string>();
            queryFilters.Add(TableQuery.GenerateFilterCondition("PartitionKey", QueryComparisons.Equal, $"{iAlarmId}".PadLeft(10, '0')));

            queryFilters.AddRange(ProcessNonIndexedParameters(iProcId, idWorkitem, iProcDefId, iTaskId));

            return AssembleQueryAlarmJob(queryFilters, "and");
        }

        /// <summary>
        /// Folds the filters like AssembleQuery but sets no take count. ExecuteQuery keeps
        /// following continuation tokens until the filter has been applied to the whole table.
        /// </summary>
        private static TableQuery<AlarmJobLogEntry> AssembleQueryAlarmJob(IEnumerable<string> filters, string oper)
        {
            return new TableQuery<AlarmJobLogEntry>()
                        .Where(filters.Aggregate((filterA, filterB) =>
                                TableQuery.CombineFilters(filterA, oper, filterB)));
        }

        /// <summary>
        /// We need filter in the rest of non indexed parameters
        /// </summary>
        private IEnumerable<string> ProcessNonIndexedParameters(int iProcId, long idWorkitem, int iProcDefId, int iTaskId)
        {
            // A zero argument adds no condition. iProcId 7, idWorkitem 0, iProcDefId 3 and iTaskId
            // 0 give IdCase eq 7 and IdWorkflow eq 3. All four at zero give an empty list.
            List<string> nonIndexedParametersFilters = new List<string>();
            if (iProcId != 0)
            {
                nonIndexedParametersFilters.Add(TableQuery.GenerateFilterConditionForInt("IdCase", QueryComparisons.Equal, iProcId));
            }
            if (idWorkitem != 0)
            {
                nonIndexedParametersFilters.Add(TableQuery.GenerateFilterConditionForLong("IdWorkItem", QueryComparisons.Equal, idWorkitem));
            }
            if (iProcDefId != 0)
            {
                nonIndexedParametersFilters.Add(TableQuery.GenerateFilterConditionForInt("IdWorkflow", QueryComparisons.Equal, iProcDefId));
            }
            if (iTaskId != 0)
            {
                nonIndexedParametersFilters.Add(TableQuery.GenerateFilterConditionForInt("IdTask", QueryComparisons.Equal, iTaskId));
            }

            return nonIndexedParametersFilters;
        }
        #endregion
        #region AdhockAlarmJobsInfo specific methods -Query methods
        /// <summary>
        /// Calls GetAlarmQuery without an alarm id, so the default of 0 limits the search to
        /// partition 0000000000. It returns the first IdJob found there, or 0.
        /// </summary>
        public int getAdhocAlarmJobEntry(int iProcId, long idWorkitem)
        {

            IEnumerable<AlarmJobLogEntry> entities = alarmJobsLog.ExecuteQuery(
                GetAlarmQuery(iProcId: iProcId, idWorkitem: idWorkitem))
                    .Take(1);

            if (entities.FirstOrDefault() != null)
            {
                return entities.FirstOrDefault().IdJob;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Unlike getAdhocAlarmJobEntry, every alarm partition is searched.
        /// </summary>
        public List<int> getAdhocAlarmJobEntries(int iProcId, long idWorkitem)
        {
            // This query has no partition filter, so it scans every partition. If iProcId and
            // idWorkitem are both 0, no filter exists and Aggregate throws
            // InvalidOperationException. Rows with IdJob 0 are skipped, and each remaining job id
            // appears once.
            return alarmJobsLog.ExecuteQuery(AssembleQueryAlarmJob(ProcessNonIndexedParameters(iProcId, idWorkitem, 0, 0), "and"))
                .Where(entry => entry.IdJob != 0)
                .Select(entry => entry.IdJob)
                .Distinct()
                .ToList();
        }

        #endregion
        #region Get tables data
        #region Alarm tables data specific methods
        /// <summary>
        /// Reads every recipient row in the table, segment by segment, until the continuation token
        /// runs out.
        /// </summary>
        public List<AlarmJobRecipientLogInfo> GetAlarmJobRecipientLogQueryResult()
        {
            List<AlarmJobRecipientLogEntry> alarmJobRecipientLogEntities = new List<AlarmJobRecipientLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<AlarmJobRecipientLogEntry> results = this.alarmJobRecipientLog.ExecuteQuerySegmented(
                    query: new TableQuery<AlarmJobRecipientLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                alarmJobRecipientLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromAlarmJobRecipientLogEntryToAlarmJobRecipientLogInfo(alarmJobRecipientLogEntities);
        }

        /// <summary>
        /// Keeps only IdAlarm and IdUser. The padded keys are dropped.
        /// </summary>
        private List<AlarmJobRecipientLogInfo> FromAlarmJobRecipientLogEntryToAlarmJobRecipientLogInfo(List<AlarmJobRecipientLogEntry> alarmJobRecipientLogEntities)
        {
            List<AlarmJobRecipientLogInfo> alarmJobRecipientLogInfoEntities = new List<AlarmJobRecipientLogInfo>();
            foreach (AlarmJobRecipientLogEntry alarmJobRecipientLogEntry in alarmJobRecipientLogEntities)
            {
                AlarmJobRecipientLogInfo alarmJobRecipientLogInfo = new AlarmJobRecipientLogInfo()
                {
                    IdAlarm = alarmJobRecipientLogEntry.IdAlarm,
                    IdUser = alarmJobRecipientLogEntry.IdUser,
                };

                alarmJobRecipientLogInfoEntities.Add(alarmJobRecipientLogInfo);
            }

            return alarmJobRecipientLogInfoEntities;
        }

        /// <summary>
        /// Unlike getExecutionLog, this runs an unfiltered query and so returns the rows of every
        /// replication.
        /// </summary>
        public List<BARepLogInfo> GetBARepLogInfoQueryResult()
        {
            List<BARepLogEntry> bARepLogEntryEntities = new List<BARepLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<BARepLogEntry> results = this.bARepLog.ExecuteQuerySegmented(
                    query: new TableQuery<BARepLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                bARepLogEntryEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromBARepLogEntryToBARepLogInfo(bARepLogEntryEntities);
        }

        /// <summary>
        /// Reads the entire job log table, page by page, and maps the rows back to JobLogInfo
        /// records.
        /// </summary>
        public List<JobLogInfo> GetJobLogInfoQueryResult()
        {
            List<JobLogEntry> jobLogEntities = new List<JobLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<JobLogEntry> results = this.jobLog.ExecuteQuerySegmented(
                    query: new TableQuery<JobLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                jobLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromJobLogEntryToJobLogInfo(jobLogEntities);
        }
        /// <summary>
        /// Copies IdJob and the three execution fields. The partition and row keys are not carried
        /// over.
        /// </summary>
        private List<JobLogInfo> FromJobLogEntryToJobLogInfo(List<JobLogEntry> jobLogEntities)
        {
            List<JobLogInfo> jobLogInfoEntities = new List<JobLogInfo>();
            foreach (JobLogEntry jobLogEntry in jobLogEntities)
            {
                JobLogInfo jobLogInfo = new JobLogInfo()
                {
                    IdJob = jobLogEntry.IdJob,
                    JobExecutionDate = jobLogEntry.JobExecutionDate,
                    JobExecutionMessage = jobLogEntry.JobExecutionMessage,
                    JobExecutionResult = jobLogEntry.JobExecutionResult
                };

                jobLogInfoEntities.Add(jobLogInfo);
            }

            return jobLogInfoEntities;
        }

        /// <summary>
        /// Reads the entire custom job table, following continuation tokens until none is returned.
        /// </summary>
        public List<CustomJobLogInfo> GetCustomJobLogInfoQueryResult()
        {
            List<CustomJobLogEntry> customJobLogEntities = new List<CustomJobLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<CustomJobLogEntry> results = this.customJobLog.ExecuteQuerySegmented(
                    query: new TableQuery<CustomJobLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                customJobLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromCustomJobLogEntryToCustomJobLogInfo(customJobLogEntities);
        }

        /// <summary>
        /// Copies GuidLog and the three execution fields into new records, keeping the input order.
        /// </summary>
        private List<CustomJobLogInfo> FromCustomJobLogEntryToCustomJobLogInfo(List<CustomJobLogEntry> customJobLogEntities)
        {
            List<CustomJobLogInfo> customJobLogInfoEntities = new List<CustomJobLogInfo>();
            foreach (CustomJobLogEntry customJobLogEntry in customJobLogEntities)
            {
                CustomJobLogInfo customJobLogInfo = new CustomJobLogInfo()
                {
                    GuidLog = customJobLogEntry.GuidLog,
                    JobExecutionDate = customJobLogEntry.JobExecutionDate,
                    JobExecutionMessage = customJobLogEntry.JobExecutionMessage,
                    JobExecutionResult = customJobLogEntry.JobExecutionResult
                };

                customJobLogInfoEntities.Add(customJobLogInfo);
            }

            return customJobLogInfoEntities;
        }

        /// <summary>
        /// Reads every alarm-job row across all alarm partitions.
        /// </summary>
        public List<AlarmJobLogInfo> GetAlarmJobLogInfoQueryResult()
        {
            List<AlarmJobLogEntry> alarmJobLogEntities = new List<AlarmJobLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<AlarmJobLogEntry> results = this.alarmJobsLog.ExecuteQuerySegmented(
                    query: new TableQuery<AlarmJobLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                alarmJobLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromAlarmJobLogEntryToAlarmJobLogInfo(alarmJobLogEntities);
        }
        /// <summary>
        /// Copies all eight fields, including IdJobLog, which addToAlarmJobLog never sets. Null
        /// IdTask and IdWorkItem values are passed through unchanged.
        /// </summary>
        private List<AlarmJobLogInfo> FromAlarmJobLogEntryToAlarmJobLogInfo(List<AlarmJobLogEntry> alarmJobLogEntities)
        {
            List<AlarmJobLogInfo> alarmJobLogInfoEntities = new List<AlarmJobLogInfo>();
            foreach (AlarmJobLogEntry alarmJobLogEntry in alarmJobLogEntities)
            {
                AlarmJobLogInfo alarmJobLogInfo = new AlarmJobLogInfo()
                {
                    IdAlarm = alarmJobLogEntry.IdAlarm,
                    IdCase = alarmJobLogEntry.IdCase,
                    IdJob = alarmJobLogEntry.IdJob,
                    IdJobLog = alarmJobLogEntry.IdJobLog,
                    IdTask = alarmJobLogEntry.IdTask,
                    IdWorkflow = alarmJobLogEntry.IdWorkflow,
                    IdWorkItem = alarmJobLogEntry.IdWorkItem,
                    RegisterDate = alarmJobLogEntry.RegisterDate
                };

                alarmJobLogInfoEntities.Add(alarmJobLogInfo);
            }

            return alarmJobLogInfoEntities;
        }
        #endregion
        #region BAScheduleTable data specific methods
        /// <summary>
        /// Reads every schedule log row across all schedule partitions.
        /// </summary>
        public List<BAScheduleLogInfo> GetBAScheduleLogInfoQueryResult()
        {
            List<BAScheduleLogEntry> bAScheduleLogEntities = new List<BAScheduleLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<BAScheduleLogEntry> results = this.bAScheduleLog.ExecuteQuerySegmented(
                    query: new TableQuery<BAScheduleLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                bAScheduleLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromBAScheduleLogEntryToBAScheduleLogInfo(bAScheduleLogEntities);
        }

        /// <summary>
        /// Copies the schedule GUID and the three execution fields. The keys are dropped.
        /// </summary>
        private List<BAScheduleLogInfo> FromBAScheduleLogEntryToBAScheduleLogInfo(List<BAScheduleLogEntry> bAScheduleLogEntities)
        {
            List<BAScheduleLogInfo> bAScheduleLogInfoEntities = new List<BAScheduleLogInfo>();
            foreach (BAScheduleLogEntry bAScheduleLogEntry in bAScheduleLogEntities)
            {
                BAScheduleLogInfo bAScheduleLogInfo = new BAScheduleLogInfo()
                {
                    GuidSchedule = bAScheduleLogEntry.GuidSchedule,
                    SchedExecutionDate = bAScheduleLogEntry.SchedExecutionDate,
                    SchedExecutionMessage = bAScheduleLogEntry.SchedExecutionMessage,
                    SchedExecutionResult = bAScheduleLogEntry.SchedExecutionResult
                };

                bAScheduleLogInfoEntities.Add(bAScheduleLogInfo);
            }

            return bAScheduleLogInfoEntities;
        }
        #endregion
        #region BADataTriggerExecutionLogTable data specific methods
        /// <summary>
        /// Reads every data-trigger execution row. After DeleteDataTriggerExecutionLog the table is
        /// empty, so this returns an empty list.
        /// </summary>
        public List<BADataTriggerExecutionLogInfo> GetBADataTriggerExecutionLogInfoQueryResult()
        {
            List<BADataTriggerExecutionLogEntry> bADataTriggerExecutionLogEntities = new List<BADataTriggerExecutionLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<BADataTriggerExecutionLogEntry> results = this.bADataTriggerExecutionLog.ExecuteQuerySegmented(
                    query: new TableQuery<BADataTriggerExecutionLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                bADataTriggerExecutionLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromBADataTriggerExecutionLogEntryToBADataTriggerExecutionLogInfo(bADataTriggerExecutionLogEntities);
        }

        /// <summary>
        /// Copies all eight payload fields. The entity GUID and surrogate key come from the stored
        /// columns, not from the keys.
        /// </summary>
        private List<BADataTriggerExecutionLogInfo> FromBADataTriggerExecutionLogEntryToBADataTriggerExecutionLogInfo(List<BADataTriggerExecutionLogEntry> bADataTriggerExecutionLogEntities)
        {
            List<BADataTriggerExecutionLogInfo> bADataTriggerExecutionLogInfoEntities = new List<BADataTriggerExecutionLogInfo>();
            foreach (BADataTriggerExecutionLogEntry bADataTriggerExecutionLogEntry in bADataTriggerExecutionLogEntities)
            {
                BADataTriggerExecutionLogInfo bADataTriggerExecutionLogInfo = new BADataTriggerExecutionLogInfo()
                {
                    EntitySurrogateKey = bADataTriggerExecutionLogEntry.EntitySurrogateKey,
                    EventType = bADataTriggerExecutionLogEntry.EventType,
                    ExecutionDate = bADataTriggerExecutionLogEntry.ExecutionDate,
                    ExecutionMessage = bADataTriggerExecutionLogEntry.ExecutionMessage,
                    ExecutionResult = bADataTriggerExecutionLogEntry.ExecutionResult,
                    GuidAction = bADataTriggerExecutionLogEntry.GuidAction,
                    GuidDataTrigger = bADataTriggerExecutionLogEntry.GuidDataTrigger,
                    GuidEntity = bADataTriggerExecutionLogEntry.GuidEntity,
                };

                bADataTriggerExecutionLogInfoEntities.Add(bADataTriggerExecutionLogInfo);
            }

            return bADataTriggerExecutionLogInfoEntities;
        }
        #endregion
        #region BADataTriggerJobRunningTable data specific methods
        /// <summary>
        /// Reads every job-running row in the table.
        /// </summary>
        public List<BADataTriggerJobRunningInfo> GetBADataTriggerJobRunningQueryResult()
        {
            List<BADataTriggerJobRunningEntry> bADataTriggerJobRunningLogEntities = new List<BADataTriggerJobRunningEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<BADataTriggerJobRunningEntry> results = this.bADataTriggerJobRunningLog.ExecuteQuerySegmented(
                    query: new TableQuery<BADataTriggerJobRunningEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                bADataTriggerJobRunningLogEntities.AddRange(results.Results);
            } while (tableContinuationToken != null);

            return FromBADataTriggerJobRunningEntryToBADataTriggerJobRunningInfo(bADataTriggerJobRunningLogEntities);
        }

        /// <summary>
        /// Copies the four fields. The tick-based keys are not carried over.
        /// </summary>
        private List<BADataTriggerJobRunningInfo> FromBADataTriggerJobRunningEntryToBADataTriggerJobRunningInfo(List<BADataTriggerJobRunningEntry> bADataTriggerJobRunningLogEntities)
        {
            List<BADataTriggerJobRunningInfo> bADataTriggerJobRunningInfoEntities = new List<BADataTriggerJobRunningInfo>();
            foreach (BADataTriggerJobRunningEntry bADataTriggerJobRunningEntry in bADataTriggerJobRunningLogEntities)
            {
                BADataTriggerJobRunningInfo bADataTriggerJobRunningInfo = new BADataTriggerJobRunningInfo()
                {
                    EndRunTime = bADataTriggerJobRunningEntry.EndRunTime,
                    RetryingCount = bADataTriggerJobRunningEntry.RetryingCount,
                    RunningState = bADataTriggerJobRunningEntry.RunningState,
                    StartRunTime = bADataTriggerJobRunningEntry.StartRunTime
                };

                bADataTriggerJobRunningInfoEntities.Add(bADataTriggerJobRunningInfo);
            }

            return bADataTriggerJobRunningInfoEntities;
        }
        #endregion
        #endregion
        #region Customjob public methods
        /// <summary>
        /// Reads the same full table, and maps it the same way, as GetCustomJobLogInfoQueryResult.
        /// </summary>
        public List<CustomJobLogInfo> GetCustomJobsLog()
        {
            List<CustomJobLogEntry> customJobLogEntities = new List<CustomJobLogEntry>();
            TableContinuationToken tableContinuationToken = null;
            do
            {
                TableQuerySegment<CustomJobLogEntry> results = this.customJobLog.ExecuteQuerySegmented(
                    query: new TableQuery<CustomJobLogEntry>(),
                    token: tableContinuationToken);

                tableContinuationToken = results.ContinuationToken;
                customJobLogEntities.AddRange(results.Results);
            }
            while (tableContinuationToken != null);

            return FromCustomJobLogEntryToCustomJobLogInfo(customJobLogEntities);
        }
        /// <summary>
        /// Builds a one-condition query, PartitionKey eq the GUID, and hands it to
        /// TableStorageUtil, which produces and runs the delete operations for the custom job
        /// table.
        /// </summary>
        public void DeleteCustomJobLog(Guid id)
        {
            var guidQueryCondition = new QueryAzure();
            var guidParameter = new Parameter("string", id);
            var guidCondition = new Condition("PartitionKey", "eq", guidParameter);
            guidQueryCondition.AddCondition(guidCondition, "and");
            TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(this.customJobLog, guidQueryCondition));
        }

        /// <summary>
        /// Uses the same PartitionKey condition as DeleteCustomJobLog, built from the int id.
        /// m_sDBJobLogTableName chooses the target table.
        /// </summary>
        public void DeleteJobLog(int id, string m_sDBJobLogTableName)
        {
            var queryCondition = new QueryAzure();
            var parameter = new Parameter("string", id);
            var condition = new Condition("PartitionKey", "eq", parameter);
            queryCondition.AddCondition(condition, "and");
            // The comparison is exact and case-sensitive. Any value other than CUSTOMJOBLOG or
            // JOBLOG deletes nothing and raises no error.
            if (m_sDBJobLogTableName == "CUSTOMJOBLOG")
                TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(this.customJobLog, queryCondition));
            else if (m_sDBJobLogTableName == "JOBLOG")
                TableStorageUtil.batchExecuteOperations(deleteOperations: TableStorageUtil.GetDeleteOperationByPartitionKeyAndParameters(this.jobLog, queryCondition));
        }
        #endregion
    }
}
