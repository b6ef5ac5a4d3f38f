/*
 * Holds the name of one benchmark test and its result as text.
 */
namespace PrireNor.Web.Services.Rest.SystemUtilitiesHandler.BusinessLogic.DatabaseBenchmark.Model
{
    public class BenchmarkResult
    {
        public string Name { get; set; }
        public string Result { get; set; }
    }
}
