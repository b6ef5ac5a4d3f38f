using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Report filters received from the client as JSON (the Filters object).
    /// </summary>
    public class FilterParameter : IQueryParams
    {
        public FilterParameter()
        {
        }

        public FilterParameter(string filters)
        {
            ReportFilters = string.IsNullOrEmpty(filters) ? null : JsonConvert.DeserializeObject<Filters>(filters);
        }

        [JsonProperty(PropertyName = "reportFilters")]
        public Filters ReportFilters { get; set; }
    }
}
