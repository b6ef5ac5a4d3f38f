/*
 * Shapes a SCIM list response of user resources with paging counts. Each property carries its own
 * Ignore setting, so a null property is omitted from the JSON even when ToJson is asked to include
 * nulls.
 */
using PrireNor.Organization.SCIM.Schema;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Organization.SCIM.Model
{
    public class ListUserResourceResponse : SCIMResponse
    {
        [JsonProperty("schemas", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> Schemas { get; set; }

        [JsonProperty("totalResults", NullValueHandling = NullValueHandling.Ignore)]
        public int? TotalResults { get; set; }

        [JsonProperty("itemsPerPage", NullValueHandling = NullValueHandling.Ignore)]
        public int? ItemsPerPage { get; set; }

        [JsonProperty("startIndex", NullValueHandling = NullValueHandling.Ignore)]
        public int? StartIndex { get; set; }

        /// <summary>
        /// The key is capitalised "Resources", unlike the camelCase keys above.
        /// </summary>
        [JsonProperty("Resources", NullValueHandling = NullValueHandling.Ignore)]
        public List<UserResource> Resources { get; set; }
    }
}
