/*
 * Maps test ids to their parameter descriptors, with keys compared case-sensitively.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.HealthCheck.Elements
{
    public class HealthCheckParamsDescriptorCollector
    {
        private Dictionary<string, HealthCheckParamsDescriptor> _parametes;
        public HealthCheckParamsDescriptorCollector()
        {
            _parametes = new Dictionary<string, HealthCheckParamsDescriptor>();
        }

        public void Add(string testId, HealthCheckParamsDescriptor paramsDescriptors)
        {
            // The indexer replaces any earlier descriptors for the same id instead of throwing.
            _parametes[testId] = paramsDescriptors;
        }

        public bool ExistTestMethod(string testId)
        {
            return _parametes.ContainsKey(testId);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id, so check ExistTestMethod first.
        /// </summary>
        public HealthCheckParamsDescriptor GetParameters(string testId)
        {
            return _parametes[testId];
        }
    }
}
