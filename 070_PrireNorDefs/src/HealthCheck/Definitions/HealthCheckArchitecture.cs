/*
 * Lists deployment architectures for health checks, each with an explicit number.
 */
namespace PrireNor.Defs.HealthCheck.Definitions {
    public enum HealthCheckArchitecture {
        OnPremises = 0,
        Cloud = 1,
        OnPremisesCloud = 2
    }
}
