#region Using Statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of detail list filters
    /// </summary>
    public class DetailListFilters
    {
        /// <summary>
        /// Gets or sets ReportName
        /// </summary>
        [JsonProperty(PropertyName = "reportName")]
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets ColumnName
        /// </summary>
        [JsonProperty(PropertyName = "columnName")]
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets ColumnIndex
        /// </summary>
        [JsonProperty(PropertyName = "columnIndex")]
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets Task
        /// </summary>
        [JsonProperty(PropertyName = "task")]
        public string Task { get; set; }

        /// <summary>
        /// Gets or sets User
        /// </summary>
        [JsonProperty(PropertyName = "user")]
        public string User { get; set; }

        /// <summary>
        /// Gets or sets DayCount
        /// </summary>
        [JsonProperty(PropertyName = "dayCount")]
        public int? DayCount { get; set; }

        /// <summary>
        /// Gets or sets Embedded
        /// </summary>
        [JsonProperty(PropertyName = "embedded")]
        public EmbeddedParameter Embedded { get; set; }
    }
}
