/*
 * Carries a single case count, written to JSON under the name "cases".
 */
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class CountCasesModel : IModel
    {
        [JsonProperty(PropertyName = "cases")]
        public double Cases { get; set; }
    }
}
