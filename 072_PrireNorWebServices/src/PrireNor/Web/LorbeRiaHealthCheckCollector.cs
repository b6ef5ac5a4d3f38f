/*
 * Gives the health-check framework its modules to run; each call returns a new list holding a
 * single HealthCheckSOAModule.
 */
namespace PrireNor.Web
{
    using System.Collections.Generic;
    using Defs.HealthCheck.Interfaces;

    public class LorbeRiaHealthCheckCollector : IHealthCheckCollector
    {
        public IEnumerable<IHealthCheckBaseModule> RegisterModules()
        {
            return new List<IHealthCheckBaseModule>
                {
                    new HealthCheck.HealthCheckSOAModule()
                };
        }
    }
}
