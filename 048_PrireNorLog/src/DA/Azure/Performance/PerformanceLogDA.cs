/*
 * Writes timing measurements to the "PerformanceLog" Azure table, creating the table on
 * construction when it doesn't exist yet. Records arrive either as a ready PerformanceRecord or
 * through a delegate that captures the feature identifiers once and logs a duration on each call.
 * Both paths build a PerformanceLogEntry partitioned by feature identifier and insert it
 * asynchronously.
 */
using System.Threading.Tasks;
using Prirenor.Interfaces.Logs.Performance;
using PrireNor.Log.Loggers;
using Microsoft.WindowsAzure.Storage.Table;

namespace PrireNor.Log.DA.Azure.Performance
{
    public class PerformanceLogDA : PerformanceLogService
    {
        private readonly CloudTable performanceLog;

        public PerformanceLogDA(CloudTableClient tableClient)
        {
            performanceLog = tableClient.GetTableReference("PerformanceLog");

            if (performanceLog.Exists())
            {
                return;
            }
            performanceLog.Create();
        }

        public async Task LogPerformanceRecord(PerformanceRecord performanceRecord)
        {
            // RowKey is the start value as text, so within one feature partition two records with
            // the same DateStarted share both keys, and the second Insert fails with a conflict.
            var entry = new PerformanceLogEntry
            {
                PartitionKey = performanceRecord.FeatureIdentifier,
                RowKey = performanceRecord.DateStarted.ToString(),
                FeatureIdentifier = performanceRecord.FeatureIdentifier,
                SubFeatureIdentifier = performanceRecord.SubFeatureIdentifier,
                BranchByAbstraction = performanceRecord.BranchByAbstraction,
                DateStarted = performanceRecord.DateStarted,
                TimeToComplete = performanceRecord.TimeToComplete
            };
            await performanceLog.ExecuteAsync(TableOperation.Insert(entry));
        }

        public System.Func<long, Task> PerformanceRecordLoggingFunction(
            string featureIdentifier,
            string subFeatureIdentifier,
            string branchByAbstraction)
        {
            // Each invocation stamps DateTime.Now.Ticks (local time, 100-nanosecond units) as both
            // RowKey and DateStarted, so DateStarted here is the moment of logging; the duration
            // passed in is stored unchanged as TimeToComplete.
            return async (duration) =>
            {
                var logDate = System.DateTime.Now.Ticks;
                var entry = new PerformanceLogEntry
                {
                    PartitionKey = featureIdentifier,
                    RowKey = logDate.ToString(),
                    FeatureIdentifier = featureIdentifier,
                    SubFeatureIdentifier = subFeatureIdentifier,
                    BranchByAbstraction = branchByAbstraction,
                    DateStarted = logDate,
                    TimeToComplete = duration
                };
                await performanceLog.ExecuteAsync(TableOperation.Insert(entry));
            };
        }
    }

    /// <summary>
    /// DateStarted and TimeToComplete are raw long values with no unit conversion applied here.
    /// </summary>
    public class PerformanceLogEntry : TableEntity
    {
        public string FeatureIdentifier { get; set; }
        public string SubFeatureIdentifier { get; set; }
        public string BranchByAbstraction { get; set; }
        public long DateStarted { get; set; }
        public long TimeToComplete { get; set; }
    }
}
