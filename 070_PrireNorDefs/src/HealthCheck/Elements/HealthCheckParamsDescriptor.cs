/*
 * Lists the parameters a health-check test accepts. They can be passed at construction or added
 * one at a time with Add.
 */
using System.Collections.Generic;
using System.Linq;
using PrireNor.Defs.HealthCheck.Definitions;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckParamsDescriptor
    {
        public List<HealthCheckParamDescriptor> Parameters { get; set; }

        public HealthCheckParamsDescriptor()
        {
            Parameters = new List<HealthCheckParamDescriptor>();
        }

        /// <summary>
        /// Copies the array into a new list, so a call with no arguments starts with an empty list.
        /// </summary>
        public HealthCheckParamsDescriptor(params HealthCheckParamDescriptor[] healthCheckParams)
        {
            Parameters = healthCheckParams.ToList();
        }

        /// <summary>
        /// required is false unless given.
        /// </summary>
        public void Add(string name, HealthCheckTypeParam typeValue, string description, bool required = false)
        {
            Parameters.Add(new HealthCheckParamDescriptor
            {
                Name = name,
                TypeValue = typeValue,
                Required = required,
                Description = description
            });
        }
    }
}
