/*
 * JSON model of the sensor filter: an optional id, a type and a case-based flag.
 */
#region Using statements

using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    /// <summary>
    /// Model of sensor parameters
    /// </summary>
    public class SensorParameter : IQueryParams
    {
        /// <summary>
        /// The id is nullable, so an absent id stays null.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int? Id { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "caseBased")]
        public bool CaseBased { get; set; }
    }
}
