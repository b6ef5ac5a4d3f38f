/*
 * The response body for both benchmark calls, holding one BenchmarkResult per test that ran.
 */
using PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Model;
using System.Collections.Generic;

namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.Model
{
    public class DatabaseBenchmarkDiagnosticsResult
    {
        public List<BenchmarkResult> Results { get; set; }
    }
}
