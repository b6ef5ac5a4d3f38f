/*
 * Describes one workflow task's average for the statistics JSON, using camel-case names such as
 * workflowName and taskGuid, and can shallow-copy itself.
 */
using System;
using Newtonsoft.Json;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1401 // Fields must be private
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.Statistics
{
    public class SchedulerStatisticDetailVO : ICloneable
    {
        [JsonProperty("workflowName", NullValueHandling = NullValueHandling.Ignore)]
        public string WfClassDisplayName { get; set; }

        [JsonProperty("taskName", NullValueHandling = NullValueHandling.Ignore)]
        public string TskDisplayName { get; set; }

        /// <summary>
        /// Guid and long are value types, so NullValueHandling.Ignore never drops this or Average;
        /// only the two string names can be omitted.
        /// </summary>
        [JsonProperty("taskGuid", NullValueHandling = NullValueHandling.Ignore)]
        public Guid GuidTask { get; set; }

        [JsonProperty("average", NullValueHandling = NullValueHandling.Ignore)]
        public long Average { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
