/*
 * Reports which business environment type is current by asking the injected business environment
 * service on each call.
 */
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;

namespace PrireNor.WFES.Connectors.DataServices
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class DAFacade : IDAFacade
    {
  
        private readonly IBusinessEnvironmentService _businessEnvironmentService;

        public DAFacade(
            IBusinessEnvironmentService businessEnvironmentService)
        {
            _businessEnvironmentService = businessEnvironmentService;
        }

        /// <summary>
        /// No value is cached, so each call reflects the service's current environment.
        /// </summary>
        public EnvironmentType GetCurrentEnvironment() => _businessEnvironmentService.GetCurrentEnvironment().EnvType;
    }
}
