/*
 * JSON model of one dimension item: its id, name, parent, type and subtype. EntityTypeBase fills
 * in only the id, name and type.
 */
#region Using Statements

using Newtonsoft.Json;

#endregion
namespace PrireNor.Analysis.ClientFacade
{
    public class DimensionItemValue
    {
        /// <summary>
        /// The id may arrive as a JSON number or as a numeric string.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [JsonConverter(typeof(StringToNLongConverter))]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "parent")]
        public int ParentId { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "subtype")]
        public string Subtype { get; set; }
    }
}
