/*
 * Holds an overall average and, optionally, its per-workflow-and-task breakdown for JSON output;
 * Details stays null unless filled and is then omitted.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1401 // Fields must be private
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.Statistics
{
    public class SchedulerStatisticVO : ICloneable
    {
        [JsonProperty("average", NullValueHandling = NullValueHandling.Ignore)]
        public long Average { get; set; }

        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore)]
        public List<SchedulerStatisticDetailVO> Details { get; set; }

        private List<SchedulerStatisticDetailVO> detail;

        /// <summary>
        /// MemberwiseClone is shallow: the clone shares the same Details list and its items.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
