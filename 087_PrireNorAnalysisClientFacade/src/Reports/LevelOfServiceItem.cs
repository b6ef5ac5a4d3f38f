/*
 * One row of a level-of-service report for JSON output: a numeric id, a name, a display name and a
 * list of value items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
   internal class LevelOfServiceItem
    {
        /// <summary>
        /// Values starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public LevelOfServiceItem()
        {
            Values = new List<ValueItem>();
        }
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "values")]
        public List<ValueItem> Values { get; set; }
    }
}
