/*
 * Declares a source that yields health check modules for registration.
 */
namespace PrireNor.Defs.HealthCheck.Interfaces {
    using System.Collections.Generic;

    public interface IHealthCheckCollector {
        IEnumerable<IHealthCheckBaseModule> RegisterModules();
    }
}
