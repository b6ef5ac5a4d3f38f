/*
 * Lists the result shapes for a health check, numbered 0 through 2.
 */
namespace PrireNor.Defs.HealthCheck.Elements {
    public enum HealthCheckResultMode {
        Dictionary = 0,
        List = 1,
        Combined = 2
    }
}
