/*
 * JSON reply for save, update and delete: a success flag under "status" and a text under
 * "message".
 */
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class BasicQueryModel : IModel
    {
        [JsonProperty(PropertyName = "status")]
        public bool Status { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
