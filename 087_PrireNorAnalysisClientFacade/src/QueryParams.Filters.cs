#region Using Statements

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of filters
    /// </summary>
    public class Filters : IQueryParams
    {
        /// <summary>
        /// Gets or sets Process
        /// </summary>
        [JsonProperty(PropertyName = "process", NullValueHandling = NullValueHandling.Ignore)]
        public ProcessParameter Process { get; set; }

        /// <summary>
        /// Gets or sets Task
        /// </summary>
        [JsonProperty(PropertyName = "task", NullValueHandling = NullValueHandling.Ignore)]
        public TaskParameter Task { get; set; }

        /// <summary>
        /// Gets or sets Dimension
        /// </summary>
        [JsonProperty(PropertyName = "dimension", NullValueHandling = NullValueHandling.Ignore)]
        public List<DimensionParameter> Dimension { get; set; }

        /// <summary>
        /// Gets or sets Time
        /// </summary>
        [JsonProperty(PropertyName = "time", NullValueHandling = NullValueHandling.Ignore)]
        public TimeParameter Time { get; set; }

        /// <summary>
        /// Gets or sets Sensor
        /// </summary>
        [JsonProperty(PropertyName = "sensor", NullValueHandling = NullValueHandling.Ignore)]
        public SensorParameter Sensor { get; set; }

        /// <summary>
        /// Gets or sets DetailListFilters
        /// </summary>
        [JsonProperty(PropertyName = "detailList", NullValueHandling = NullValueHandling.Ignore)]
        public DetailListFilters DetailList { get; set; }
    }
}
