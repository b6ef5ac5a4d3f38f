using System;
using Prirenor.Interfaces.Logs.Performance;
using System.Threading.Tasks;

namespace PrireNor.Log.Loggers
{
    /// <summary>
    /// Performance log service
    /// </summary>
    public interface PerformanceLogService : ILoggerService
    {
        /// <summary>
        /// Logs the perfomance of the execution in the current context.
        /// </summary>
        /// <param name="performanceRecord">The performance.</param>
        /// <returns></returns>
        Task LogPerformanceRecord(PerformanceRecord performanceRecord);

        /// <summary>
        /// Returns a Func to be used in building a Logging Performance Record
        /// </summary>
        /// <param name="featureIdentifier">The feature identifier.</param>
        /// <param name="subFeatureIdentifier">The sub feature identifier.</param>
        /// <param name="branchByAbstraction">The branch by abstraction.</param>
        /// <returns></returns>
        Func<long, Task> PerformanceRecordLoggingFunction(string featureIdentifier, string subFeatureIdentifier, string branchByAbstraction);
    }
}
