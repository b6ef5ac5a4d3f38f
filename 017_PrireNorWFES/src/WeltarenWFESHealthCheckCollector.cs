/*
 * Supplies the health checks for this workflow service: an SMTP configuration check and an
 * asynchronous details check, in that order.
 */
using System.Collections.Generic;
using PrireNor.Defs.HealthCheck.Interfaces;
using PrireNor.WFES.HealthCheck;

namespace PrireNor.WFES
{
    public class WeltarenWFESHealthCheckCollector : IHealthCheckCollector
    {
        /// <summary>
        /// Builds a new list on each call, so each caller gets its own list.
        /// </summary>
        public IEnumerable<IHealthCheckBaseModule> RegisterModules()
        {
            var lstModules = new List<IHealthCheckBaseModule>()
            {
                new HealthCheckSMTPConfigurationModule(),
                new HealthCheckAsynchDetailsModule(),
            };
            

            return lstModules;
        }
    }
}
