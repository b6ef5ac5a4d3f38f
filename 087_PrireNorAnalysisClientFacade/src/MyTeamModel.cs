/*
 * JSON model of a team: its id, its guid and its dimension items.
 */
#region Using Statements
using System.Collections.Generic;
using Newtonsoft.Json;
#endregion

namespace PrireNor.Analysis.ClientFacade
{
    public class MyTeamModel : IModel
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        private List<DimensionItemValue> _items;
        [JsonProperty(PropertyName = "items")]
        internal List<DimensionItemValue> Items
        {
            // Creates the list on first read, so the getter never returns null, even after null is
            // assigned. Json.NET still serializes this internal property because it carries
            // JsonProperty.
            get { return _items ?? (_items = new List<DimensionItemValue>()); }
            set { _items = value; }
        }
    }
}
