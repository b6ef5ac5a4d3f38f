/*
 * Defines the JSON shape of the stopwatch duration histogram: an expected duration, then one item
 * per day bucket. Newtonsoft attributes set the property names "expectedDuration", "items",
 * "stopwatches" and "days".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class StopWatchDurationHistogramModel : IModel
    {
        public StopWatchDurationHistogramModel()
        {
            // Items starts as an empty list, so a model returned without a stopwatch serializes as
            // an empty array rather than null.
            Items = new List<StopwatchDurationHistogramItem>();
        }

        [JsonProperty(PropertyName = "expectedDuration")]
        public double ExpectedDuration { get; set; }

        [JsonProperty(PropertyName = "items")]
        public List<StopwatchDurationHistogramItem> Items { get; set; }
    }

    internal class StopwatchDurationHistogramItem
    {
        [JsonProperty(PropertyName = "stopwatches")]
        public int StopwatchCount { get; set; }

        [JsonProperty(PropertyName = "days")]
        public int Days { get; set; }
    }
}
