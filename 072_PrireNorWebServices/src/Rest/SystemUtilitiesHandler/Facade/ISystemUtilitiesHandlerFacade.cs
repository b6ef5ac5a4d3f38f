using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.Model;

namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.Facade
{
    /// <summary>
    /// The seconds here become the TimeSpan budget of the benchmark services; for example, 30 means
    /// TimeSpan.FromSeconds(30).
    /// </summary>
    public interface ISystemUtilitiesHandlerFacade
    {
        /// <summary>
        /// Gets the internal metrics
        /// </summary>
        /// <param name="maxSecondsByTest">The max process platform duration in seconds</param>
        /// <param name="maxIterationsByTest">The max number of iterations</param>
        /// <returns>The database benchmark result</returns>
        DatabaseBenchmarkDiagnosticsResult DatabaseBenchmarkDiagnostics(int maxSecondsByTest,int maxIterationsByTest);
        /// <summary>
        /// Gets the core internal metrics
        /// </summary>
        /// <param name="maxSecondsByTest">The max duration in seconds</param>
        /// <param name="numQueries">The number of queries</param>
        /// <returns>The database benchmark result</returns>
        DatabaseBenchmarkDiagnosticsResult DatabaseBenchmarkDiagnosticsLatency(int maxSecondsByTest,int numQueries);
    }
}
