#region Using Statements

using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace PrireNor.Analysis.ClientFacade
{
    public class DimensionItemParameter
    {
        [JsonProperty(PropertyName = "id")]
        [JsonConverter(typeof(StringToNLongConverter))]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "subtype")]
        public string Subtype { get; set; }
    }


    /// <summary>
    /// Model of dimension parameters
    /// </summary>
    public class DimensionParameter : IQueryParams
    {
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        [JsonConverter(typeof(StringToNIntConverter))]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Guid
        /// </summary>
        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets Values
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public List<DimensionItemParameter> Values { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }


        /// <summary>
        /// Gets or sets IncludeEmptyValues
        /// </summary>
        [JsonProperty(PropertyName = "includeEmptyValues")]
        public bool IncludeEmptyValues { get; set; }
    }
}
