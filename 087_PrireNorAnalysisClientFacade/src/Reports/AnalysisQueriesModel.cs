/*
 * JSON envelope that Load returns, with the user's saved queries under "queries"; the list starts
 * empty so rows can be added directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class AnalysisQueriesModel : IModel
    {
        private List<ReportParameter> _queries;

        public AnalysisQueriesModel()
        {
            _queries = new List<ReportParameter>();
        }

        [JsonProperty(PropertyName = "queries")]
        public List<ReportParameter> Queries
        {
            get { return _queries; }
            set { _queries = value; }
        }
    }
}
