/*
 * Meets the performance logging contract without recording anything. LogPerformanceRecord ignores
 * its argument and returns an already completed task, and the returned logging function ignores
 * all its inputs and calls it with null.
 */
using Prirenor.Interfaces.Logs.Performance;
using PrireNor.Log.Loggers;
using System;
using System.Threading.Tasks;

namespace PrireNor.Log.DA.InfluxDB
{
    public class PerformanceLogDA : PerformanceLogService, ILoggerService
    {
        public Task LogPerformanceRecord(PerformanceRecord performanceRecord)
        {
            return Task.FromResult(new PerformanceRecord());
        }

        public Func<long, Task> PerformanceRecordLoggingFunction(string featureIdentifier, string subFeatureIdentifier, string branchByAbstraction)
        {
            return (l) => LogPerformanceRecord(null);
        }
    }
}
