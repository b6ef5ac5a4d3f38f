/*
 * Lists runtime scopes for health checks, each with an explicit number.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public enum HealthCheckScope {
        Engine = 0,
        Scheduler = 1,
        EngineScheduler = 2
    }
}
