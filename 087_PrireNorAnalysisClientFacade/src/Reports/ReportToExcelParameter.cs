/*
 * Carries an export request: the report name, which selects the Excel builder, and its filter
 * parameter, read from the camelCase JSON keys "reportName" and "jsonResult".
 */
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public class ReportToExcelParameter
    {
        [JsonProperty(PropertyName = "reportName")]
        public string ReportName { get; set; }

        [JsonProperty(PropertyName = "jsonResult")]
        public FilterParameter JsonResult { get; set; }
    }
}
