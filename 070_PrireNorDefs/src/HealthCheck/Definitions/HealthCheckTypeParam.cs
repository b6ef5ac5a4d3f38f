/*
 * Lists the value kinds that a health check parameter can take.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public enum HealthCheckTypeParam {
        String = 0,
        Number = 1,
        Float = 2,
        Boolean = 3,
        Complex = 4,
        Array = 5
    }
}
