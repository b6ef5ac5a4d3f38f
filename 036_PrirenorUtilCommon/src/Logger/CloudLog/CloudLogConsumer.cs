/*
 * Buffers trace files, trace details and event entries in in-memory queues and writes them to
 * Azure Table Storage from an endless polling loop. Producers call the Add methods from any
 * thread. Run first checks which tables exist, then every 500 ms either drains all queues (every
 * 20th pass) or flushes trace details early once 100 or more are waiting. Details and event
 * entries go out as batches grouped by partition key, and trace files go out one by one or, for
 * date-categorized rows, as a delete-and-insert transaction. Failures go to the Windows event log,
 * and a missing table clears its flag in CloudLogServiceStatus.isEnabledTables.
 */
using Prirenor.UtilCommon.Logger.CloudLog.Models;
using Prirenor.UtilCommon.Logger.CloudLog.Providers;
using Prirenor.UtilCommon.Logger.CloudLog.Util;
using Prirenor.UtilCommon.Logger.EventLog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Prirenor.UtilCommon.Logger.CloudLog
{
    /// <summary>
    /// The queues are the only state shared between the Add methods and the loop; each is backed by
    /// a BlockingCollection, so adding and taking can happen on different threads.
    /// </summary>
    public class CloudLogConsumer
    {
        private readonly IAzureTableStorageApiHandler _apiHandler;
        /// <summary>
        /// Holds name-categorized copies of trace files, while _queueFileDate holds the
        /// date-categorized copies of the same files.
        /// </summary>
        private readonly QueueService<TraceFile> _queueFile;
        private readonly QueueService<TraceFileCategorizedDate> _queueFileDate;
        /// <summary>
        /// Typed as IEntityTable so that GetItems and SaveItems treat trace details and event
        /// entries the same way.
        /// </summary>
        private QueueService<IEntityTable> queueFDetail;
        private QueueService<IEntityTable> queueEventEntry;

        public CloudLogConsumer(IAzureTableStorageApiHandler apiHandler)
        {
            _apiHandler = apiHandler;
            _queueFile = new QueueService<TraceFile>();
            queueFDetail = new QueueService<IEntityTable>();
            queueEventEntry = new QueueService<IEntityTable>();
            _queueFileDate = new QueueService<TraceFileCategorizedDate>();
        }

        /// <summary>
        /// Lists the account's tables and clears the flag of every configured table name not among
        /// them, warning once per table. A non-success response is thrown and caught in this same
        /// method, so it becomes a single error entry, the flags stay unchanged and nothing reaches
        /// Run.
        /// </summary>
        private async Task IsValidConfiguration()
        {
            try
            {
                var apiResponse = await this._apiHandler.Tables();

                if (apiResponse.IsSuccessStatusCode)
                {
                    var serviceTables = JsonConvert.DeserializeObject<AzureListTables>(apiResponse.Content);

                    // Enumerates a copied key array so that writing flags back into the same
                    // dictionary cannot disturb the enumeration.
                    foreach (var key in CloudLogServiceStatus.isEnabledTables.Keys.ToArray())
                    {
                        // Names are compared with ==, so the match is case-sensitive.
                        if (serviceTables.value.Exists(t => t.TableName == key) == false)
                        {
                            CloudLogServiceStatus.isEnabledTables[key] = false;
                            WindowsEventLog.WriteWarning("The Table " + key + " doesn't exist is tableStorageAccount " + this._apiHandler.ConfigurationString);
                        }
                    }

                    return;
                }

                throw new Exception("Bad Configuration ->" + apiResponse.Status + " \n " + apiResponse.Content);
            }
            catch (Exception e)
            {
                WindowsEventLog.WriteError("Error Getting Configuration Azure -> " + e.Message + "\n Detail Configuration -> " + _apiHandler.ConfigurationString);
                return;
            }
        }

        /// <summary>
        /// Never returns while healthy: after the table check and a one-second pause it loops
        /// forever, blocking its thread with Thread.Sleep between passes. Being async void, it
        /// cannot be awaited, and an exception that reaches its catch ends the loop after logging.
        /// </summary>
        public async void Run()
        {
            try
            {
                await Task.Run(IsValidConfiguration);

                System.Threading.Thread.Sleep(1000);

                // Pass n starts with count == n, and after a full flush count is reset to 0 and
                // incremented to 1, so ProcessAllQueues runs on pass 20, 40, 60 and so on, about
                // every 10 s (20 × 500 ms) plus processing time.
                int count = 1;
                int relationDelay = 20;


                for (;;)
                {
                    System.Threading.Thread.Sleep(500);
                    // On the other passes trace details are sent early once
                    // Constants.countProcessBlock (100) or more are queued; that branch is
                    // awaited.
                    if (count == relationDelay)
                    {
                        // ProcessAllQueues returns void, so the loop goes on without waiting and a
                        // full flush can still be running during later passes.
                        ProcessAllQueues();
                        count = 0;
                    }
                    else if (queueFDetail.Count >= Constants.countProcessBlock)
                        await ProcessQueueFileDetails();

                    count++;
                }
            }
            catch (Exception e)
            {
                WindowsEventLog.WriteError("Error in Thread (CloudLogConsumer) -->" + e.Message);
                return;
            }
        }

        /// <summary>
        /// Only enqueues; the entry is sent on the next full flush.
        /// </summary>
        public void AddEventEntry(EventEntry entry)
        {
            this.queueEventEntry.Queue(entry);
        }

        /// <summary>
        /// Queues two rows per trace file, one categorized by name and one by date, each skipped if
        /// a matching row is already waiting.
        /// </summary>
        public void AddTraceFile(TraceFile traceFile)
        {
            AddNameCategorizedFile(traceFile);
            AddDateCategorizedFile(traceFile);
        }

        private void AddNameCategorizedFile(TraceFile traceFile)
        {
            var fileByName = TraceFileCategorizedName.GetNewInstance(traceFile);
            if (!QueueAlreadyContainsNameCategorizedFile(fileByName))
                this._queueFile.Queue(fileByName);
        }

        private void AddDateCategorizedFile(TraceFile traceFile)
        {
            var fileByDate = TraceFileCategorizedDate.GetNewInstance(traceFile);
            if (!QueueAlreadyContainsDateCategorizedFile(fileByDate))
                this._queueFileDate.Queue(fileByDate);
        }

        /// <summary>
        /// Name-categorized rows are duplicates when PartitionKey and RowKey both match; the check
        /// runs against a snapshot of the queue.
        /// </summary>
        private bool QueueAlreadyContainsNameCategorizedFile(TraceFileCategorizedName newFile)
        {
            return this._queueFile.Contains(file =>
                file?.PartitionKey == newFile.PartitionKey && file?.RowKey == newFile.RowKey);
        }

        /// <summary>
        /// Date-categorized rows are duplicates when Name and PartitionKey match; RowKey is not
        /// compared.
        /// </summary>
        private bool QueueAlreadyContainsDateCategorizedFile(TraceFileCategorizedDate newFile)
        {
            return this._queueFileDate.Contains(file =>
                file?.Name == newFile.Name && file?.PartitionKey == newFile.PartitionKey);
        }

        public void AddTraceDetail(TraceDetail detail)
        {
            this.queueFDetail.Queue(detail);
        }


        /// <summary>
        /// Takes one Dequeue batch and groups it by partition key, because a Table Storage batch
        /// may hold only one partition. Example: 70 items in partition A and 30 in B give two
        /// entries and two SaveItems calls. The second ToDictionary only copies the first.
        /// </summary>
        private Dictionary<string, List<IEntityTable>> GetItems(IQueueService<IEntityTable> queue)
        {
            return queue.Dequeue().GroupBy(e => e.GetPartitionKey()).ToDictionary(e => e.Key, e => e.ToList())
                .ToDictionary(e => e.Key, e => e.Value);
        }

        /// <summary>
        /// Renders entities for error messages only; every element, the last one included, is
        /// followed by a comma and newline.
        /// </summary>
        private string LisEntityTableToString(List<IEntityTable> entities)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append("[");

            foreach (IEntityTable entity in entities)
            {
                stringBuilder.Append(entity.GetJsonStruct() + ",\n");
            }

            stringBuilder.Append("]");

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Runs the three flushes in order; each catches and logs its own exceptions, so one
        /// failing does not stop the next.
        /// </summary>
        public async void ProcessAllQueues()
        {
            await ProcessQueueFile();
            await ProcessQueueFileDetails();
            await ProcessQueueEventEntry();
        }

        /// <summary>
        /// An exception while writing name-categorized rows skips the date-categorized ones until
        /// the next flush.
        /// </summary>
        private async Task ProcessQueueFile()
        {
            try
            {
                await ProcessNameCategorizedFiles();
                await ProcessDateCategorizedFiles();
            }
            catch (Exception e)
            {
                WindowsEventLog.WriteError("Error in TaskQueue (BATraceFile) -->" + e.Message);
            }
        }

        /// <summary>
        /// At most 30 rows per flush, one request each; the rest wait for the next flush.
        /// </summary>
        private async Task ProcessNameCategorizedFiles()
        {
            if (!this._queueFile.Any())
                return;

            var entities = this._queueFile.Dequeue(30).ToList();

            foreach (var entity in entities)
            {
                await InsertOrReplaceFile(entity);
            }
        }

        /// <summary>
        /// For each of up to 30 rows, stored rows in the same partition with the same Name are
        /// deleted and the new row inserted in one entity group transaction, so both happen or
        /// neither does. With no match, or when the lookup fails and returns null, the row is
        /// written with InsertOrReplaceFile.
        /// </summary>
        private async Task ProcessDateCategorizedFiles()
        {
            if (!this._queueFileDate.Any())
                return;

            var entities = this._queueFileDate.Dequeue(30).ToList();

            foreach (var file in entities)
            {
                var traceFiles = await GetFileCategorizedByDate(file);

                if (traceFiles?.Count > 0)
                {
                    AzureTableStorageAPIHandler.BatchCollector batchCollector =
                        new AzureTableStorageAPIHandler.BatchCollector();

                    traceFiles.ForEach(f => { batchCollector.AddDeleteOperation(f); });

                    batchCollector.AddInsertOperation(file);

                    await this._apiHandler.PerformEntityGroupTransaction(batchCollector.GetBatchElements());
                }
                else
                {
                    await InsertOrReplaceFile(file);
                }
            }
        }

        /// <summary>
        /// Selects rows whose RowKey lies in the string range from 'date' (inclusive) to 'name'
        /// (exclusive) with an equal Name. Single quotes are doubled as OData string literals
        /// require, e.g. a'b.txt becomes 'a''b.txt'. Returns null on a non-success response.
        /// </summary>
        private async Task<List<TraceFile>> GetFileCategorizedByDate(TraceFile traceFile)
        {
            RequestHandlerResponse result = await this._apiHandler.Filter(traceFile, "PartitionKey eq '" + traceFile.PartitionKey?.Replace("'", "''") + "' and (RowKey ge 'date' and RowKey lt 'name') and Name eq '" + traceFile.Name?.Replace("'", "''") + "'");
            if (!result.IsSuccessStatusCode)
                return null;
            
            return JsonConvert.DeserializeObject<AzureQueryItems<TraceFile>>(result.Content).value;
        }

        private async Task InsertOrReplaceFile(IEntityTable traceFile)
        {
            string result = await this._apiHandler.InsertOrReplaceItem(traceFile);
            ProcessFileTableStorageResponse(traceFile, result);
        }

        /// <summary>
        /// Created and Conflict both count as done, NotFound clears the table's flag, and any other
        /// result is logged with the row key.
        /// </summary>
        private static void ProcessFileTableStorageResponse(IEntityTable traceFile, string result)
        {
            if (result == StorageResourceStatus.Created.ToString())
                return;

            if (result == StorageResourceStatus.Conflict.ToString())
                return;

            if (result == StorageResourceStatus.NotFound.ToString())
            {
                // This literal matches CloudLogServiceStatus.TraceFileTableName.
                CloudLogServiceStatus.isEnabledTables["BATraceFile"] = false;
                WindowsEventLog.WriteWarning("EventLog Cloud -> BaTraceFile doesn't exist");
                return;
            }

            WindowsEventLog.WriteError("Error Creating BATraceFile -->" + traceFile.GetRowKey());
        }

        /// <summary>
        /// Sends each partition group from one dequeued batch as its own SaveItems call. Accepted
        /// covers the batch as a whole, so each inner status is checked and anything but "201" is
        /// logged with the whole group; inner statuses are numeric strings, while MainStatus is an
        /// HttpStatusCode name. A 404 inside or outside the batch clears the BATraceDetail flag.
        /// Items are already dequeued, so failed ones are not sent again.
        /// </summary>
        private async Task ProcessQueueFileDetails()
        {
            try
            {
                if (queueFDetail.Any())
                {
                    var queueItems = GetItems(queueFDetail);

                    using (var itemFD = queueItems.GetEnumerator())
                    {
                        while (itemFD.MoveNext())
                        {
                            var result = await this._apiHandler.SaveItems(itemFD.Current.Value);
                            if (result.MainStatus == StorageResourceStatus.Accepted.ToString())
                            {
                                result.InnerResponses.ForEach(r =>
                                {
                                    if (r.Status != "201")
                                    {
                                        WindowsEventLog.WriteError(
                                            "Error Creating Records in BATraceDetail --> \nWidth Code: " + r.Status +
                                            "\n" + r.Content + "\n" + LisEntityTableToString(itemFD.Current.Value));

                                        if (r.Status == "404")
                                        {
                                            CloudLogServiceStatus.isEnabledTables["BATraceDetail"] = false;
                                            WindowsEventLog.WriteWarning(
                                                "EventLog Cloud -> BATraceDetail doesn't exist");
                                        }
                                    }
                                });
                            }
                            else if (result.MainStatus == StorageResourceStatus.NotFound.ToString())
                            {
                                CloudLogServiceStatus.isEnabledTables["BATraceDetail"] = false;
                                WindowsEventLog.WriteWarning("EventLog Cloud -> BATraceDetail doesn't exist");
                            }
                            else
                            {
                                WindowsEventLog.WriteError("Error Creating Records in BATraceDetail --> \n " +
                                                        LisEntityTableToString(itemFD.Current.Value));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEventLog.WriteError("Error in TaskQueue (BATraceDetail) -->" + e.Message);
            }
        }

        /// <summary>
        /// Same flow as ProcessQueueFileDetails, for event entries and the BAEventEntry flag.
        /// </summary>
        private async Task ProcessQueueEventEntry()
        {
            try
            {
                if (queueEventEntry.Any())
                {
                    var queueItems = GetItems(queueEventEntry);

                    using (var itemEE = queueItems.GetEnumerator())
                    {
                        while (itemEE.MoveNext())
                        {
                            var result = await this._apiHandler.SaveItems(itemEE.Current.Value);

                            if (result.MainStatus == StorageResourceStatus.Accepted.ToString())
                            {
                                result.InnerResponses.ForEach(r =>
                                {
                                    if (r.Status != "201")
                                    {
                                        WindowsEventLog.WriteError(
                                            "Error Creating Records in BAEventEntry --> \nWidth Code: " + r.Status +
                                            "\n" + r.Content + "\n" + LisEntityTableToString(itemEE.Current.Value));

                                        if (r.Status == "404")
                                        {
                                            CloudLogServiceStatus.isEnabledTables["BAEventEntry"] = false;
                                            WindowsEventLog.WriteWarning(
                                                "EventLog Cloud -> BAEventEntry doesn't exist");
                                        }
                                    }
                                });
                            }
                            else if (result.MainStatus == StorageResourceStatus.NotFound.ToString())
                            {
                                CloudLogServiceStatus.isEnabledTables["BAEventEntry"] = false;
                                WindowsEventLog.WriteWarning("EventLog Cloud -> BAEventEntry doesn't exist");
                            }
                            else
                            {
                                WindowsEventLog.WriteError("Error Creating Records in BAEventEntry --> \n " +
                                                        LisEntityTableToString(itemEE.Current.Value));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEventLog.WriteError("Error in TaskQueue (BAEventEntry) -->" + e.Message);
            }
        }
    }
}
