/*
 * Lists the measurement units for health check values, numbered 0 through 2.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public enum HealthCheckUnits {
        Bytes = 0,
        Percentaje = 1,
        Milliseconds = 2
    }
}
