/*
 * Lazy global access point for IHealthCheckManagerHandler; all behaviour is inherited from the
 * generic base.
 */
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs.HealthCheck.Interfaces;

namespace PrireNor.Defs.HealthCheck.Implementation
{
    public class HealthCheckManagerHandlerServiceLocator : GlobalLazyComponentForLegacyCode<IHealthCheckManagerHandler>
    {
    }
}
