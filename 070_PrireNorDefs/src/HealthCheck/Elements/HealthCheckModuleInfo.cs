/*
 * Groups one health-check module with its id and descriptions of its test methods, and finds a
 * method by its Id or Name argument.
 */
using System.Collections.Generic;
using PrireNor.Defs.HealthCheck.Definitions;
using PrireNor.Defs.HealthCheck.Interfaces;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckModuleInfo
    {
        public string Id { get; set; }
        public IHealthCheckBaseModule Module { get; set; }
        public List<HealthCheckTestMethodInfo> Methods { get; set; }

        public HealthCheckTestMethodInfo GetMethodById(string id)
        {
            return GetMethodByParam("Id", id);
        }

        public HealthCheckTestMethodInfo GetMethodByName(string name)
        {
            return GetMethodByParam("Name", name);
        }

        /// <summary>
        /// Returns the first method whose argument matches, ignoring case, or null when none
        /// matches. Methods must be set, and each method needs the argument key, because
        /// IsMethodByArgument indexes its dictionary directly.
        /// </summary>
        private HealthCheckTestMethodInfo GetMethodByParam(string paramName, string paramValue)
        {
            var method = default(HealthCheckTestMethodInfo);

            foreach (var currentMethod in Methods)
            {
                if (currentMethod.IsMethodByArgument(paramName, paramValue))
                {
                    method = currentMethod;
                    break;
                }
            }

            return method;
        }
    }
}
