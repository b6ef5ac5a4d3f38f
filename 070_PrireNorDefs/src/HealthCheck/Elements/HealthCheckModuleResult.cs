/*
 * Collects one module's test results under its name. The constructor creates the list, so Add can
 * append all items of another list at once.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckModuleResult
    {
        public string ModuleName { get; set; }
        public List<HealthCheckResult> ModuleResults { get; set; }

        public HealthCheckModuleResult()
        {
            ModuleResults = new List<HealthCheckResult>();
        }

        public void Add(List<HealthCheckResult> _results)
        {
            ModuleResults.AddRange(_results);
        }
    }
}
