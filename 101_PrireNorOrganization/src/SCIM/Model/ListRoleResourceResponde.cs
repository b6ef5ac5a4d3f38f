/*
 * SCIM list response for roles, written by Json.NET. Each member left null is dropped from the
 * JSON, so a response carries only the fields that were set.
 */
using PrireNor.Organization.SCIM.Schema;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Organization.SCIM.Model
{
    public class ListRoleResourceResponde : SCIMResponse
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
        /// The JSON name keeps the capital R of the SCIM list-response member, unlike the
        /// camel-case names above.
        /// </summary>
        [JsonProperty("Resources", NullValueHandling = NullValueHandling.Ignore)]
        public List<Role> Resources { get; set; }
    }
}
