/*
 * One named column value in a report, with an integer count and its percentage, serialized to
 * JSON.
 */
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ValueItem
    {
        [JsonProperty(PropertyName = "columnName")]
        public string ColumnName { get; set; }

        [JsonProperty(PropertyName = "value")]
        public int Value { get; set; }

        [JsonProperty(PropertyName = "percentage")]
        public double Percentage { get; set; }
    }
}
