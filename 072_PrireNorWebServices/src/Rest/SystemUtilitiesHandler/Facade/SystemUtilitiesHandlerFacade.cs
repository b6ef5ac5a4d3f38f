/*
 * Connects the REST layer to the database benchmark service. It converts the per-test limit from
 * seconds to a TimeSpan and always runs against the default database configuration. Both calls
 * wrap the service's list of results in a DatabaseBenchmarkDiagnosticsResult.
 */
using System;
using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.Model;
using Prirenor.Injection.Attributes;
using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Logic;
using Prirenor.DA;

namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.Facade
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class SystemUtilitiesHandlerFacade : ISystemUtilitiesHandlerFacade
    {
        #region Attributes
        /// <summary>
        /// Set through the constructor; this reference is the only state of the singleton facade.
        /// </summary>
        private IDatabaseBenchmarkServices _databaseBenchmarkServices;
        #endregion

        #region Constructor
        public SystemUtilitiesHandlerFacade(IDatabaseBenchmarkServices databaseBenchmarkServices)
        {
            _databaseBenchmarkServices = databaseBenchmarkServices;
        }
        #endregion

        #region Methods
        public DatabaseBenchmarkDiagnosticsResult DatabaseBenchmarkDiagnostics(int maxSecondsByTest, int maxIterationsByTest)
        {
            // TimeSpan normalizes the seconds, so 90 gives a span of 1 minute 30 seconds, and a
            // negative value gives a negative span.
            var _maxRunningTimeByTest = new TimeSpan(0, 0, maxSecondsByTest);
            var diagnosticsResult = _databaseBenchmarkServices.DatabaseBenchmarkDiagnostics(_maxRunningTimeByTest, maxIterationsByTest, CConfiguration.DefaultConfiguration);
            return new DatabaseBenchmarkDiagnosticsResult()
            {
                Results = diagnosticsResult
            };
        }
        public DatabaseBenchmarkDiagnosticsResult DatabaseBenchmarkDiagnosticsLatency(int maxSecondsByTest, int numQueries)
        {
            var _maxRunningTimeByTest = new TimeSpan(0, 0, maxSecondsByTest);
            // Uses the same time limit as above, but the second value is a number of queries for
            // the latency test rather than an iteration cap.
            var diagnosticsResult = _databaseBenchmarkServices.DatabaseBenchmarkDiagnosticsLatency(_maxRunningTimeByTest, numQueries, CConfiguration.DefaultConfiguration);
            return new DatabaseBenchmarkDiagnosticsResult()
            {
                Results = diagnosticsResult
            };
        }
        #endregion
    }
}
