/*
 * JSON shape for a case activity summary: counts of new, closed and aborted cases, an
 * effectiveness figure held as a double, and embedded-process details carried as an EmbeddedInfo
 * under the key "embedded".
 */
using Newtonsoft.Json;
using System.Dynamic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class ActivitySummaryModel : IModel
    {
        [JsonProperty(PropertyName = "newCases")]
        public int NewCases { get; set; }

        [JsonProperty(PropertyName = "closedCases")]
        public int ClosedCases { get; set; }

        [JsonProperty(PropertyName = "abortedCases")]
        public int AbortedCases { get; set; }

        [JsonProperty(PropertyName = "effectiveness")]
        public double Effectiveness { get; set; }


        [JsonProperty(PropertyName = "embedded")]
        public EmbeddedInfo Embedded { get; set; }
    }
}
