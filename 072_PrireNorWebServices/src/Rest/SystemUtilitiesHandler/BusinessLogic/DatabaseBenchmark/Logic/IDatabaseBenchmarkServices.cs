using PrireNor.UI.AJAX;
using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Model;
using Prirenor.DA;
using System;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Logic
{
    /// <summary>
    /// Runs database timing tests within a time budget. The database configuration is passed in
    /// explicitly, not read from ambient state.
    /// </summary>
    public interface IDatabaseBenchmarkServices
    {
        /// <summary>
        /// Gets the internal metrics
        /// </summary>
        /// <param name="maxDuration">The max process platform duration</param>
        /// <param name="maxIterationsByTest">The quantity of iterations</param>
        /// <param name="databaseConfiguration">The current database configuration</param>
        /// <returns>The internal metrics</returns>
        List<BenchmarkResult> DatabaseBenchmarkDiagnostics(TimeSpan maxDuration, int maxIterationsByTest, CConfiguration databaseConfiguration);
        /// <summary>
        /// Gets the internal latency metrics
        /// </summary>
        /// <param name="maxDuration">The max process platform duration</param>
        /// <param name="numQueries">The number of queries in database</param>
        /// <param name="databaseConfiguration">The current database configuration</param>
        /// <returns>The internal metrics</returns>
        List<BenchmarkResult> DatabaseBenchmarkDiagnosticsLatency(TimeSpan maxDuration, int numQueries, CConfiguration databaseConfiguration);
    }
}
