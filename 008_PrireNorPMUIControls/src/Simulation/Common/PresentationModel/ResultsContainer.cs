/*
 * Holds simulation results for Json.NET: a list of result tables plus scenario name, export text
 * and scenario info, each under a camel-case JSON name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.Common.PresentationModel
{
    public class ResultsContainer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ResultsContainer()
        {
            // Both start non-null here. With NullValueHandling.Ignore, a JSON null for either is
            // skipped on deserialization, so the empty defaults stay in place.
            this.ResultsTableList = new List<ResultsTable>();
            this.ScenarioInfo = new ScenarioInfo();
        }
  
        [JsonProperty(PropertyName = "resultsTableList", NullValueHandling = NullValueHandling.Ignore)]
        public List<ResultsTable> ResultsTableList { get; set; }

        [JsonProperty(PropertyName="scenarioName", NullValueHandling = NullValueHandling.Ignore)]
        public string ScenarioName { get; set; }

        [JsonProperty(PropertyName = "exportToExcelText", NullValueHandling = NullValueHandling.Ignore)]
        public string ExportToExcelText { get; set; }

        [JsonProperty(PropertyName = "scenarioInfo", NullValueHandling = NullValueHandling.Ignore)]
        public ScenarioInfo ScenarioInfo { get; private set; }
    }
}
