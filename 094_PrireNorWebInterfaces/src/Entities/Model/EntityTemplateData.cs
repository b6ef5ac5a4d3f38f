using System;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Entities;
using PrireNor.Defs;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace PrireNor.Web.Interfaces.Entities.Model
{
    /// <summary>
    /// It represents the entity case data
    /// </summary>
    [Serializable]
    public class EntityTemplateData
    {
        /// <summary>
        /// Constructor of a Entity instance without parameters
        /// </summary>
        public EntityTemplateData()
        {
            // Data starts as an empty dictionary so callers can add fields without a null check; a
            // setter call can still replace it with null.
            Data = new Dictionary<string, string>();
        }

        /// <summary>
        /// Is the consecutive id of each row added or updated.
        /// </summary>
        [JsonProperty(PropertyName = "timestamp")]
        public int Timestamp { get; set; }

        /// <summary>
        /// Fields in case data
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public Dictionary<string, string> Data { get; set; }

        /// <summary>
        /// Is the GUID of the entity
        /// </summary>
        [JsonProperty(PropertyName = "guid"), StringLength(200)]
        public string GuidEntity { get; set; }

        /// <summary>
        /// Is the primary key of that row in table in DB (if it was added).
        /// </summary>
        [JsonProperty(PropertyName = "surrogateKey")]
        public long SurrogateKey { get; set; }

        /// <summary>
        /// Is the id Case
        /// </summary>
        [JsonProperty(PropertyName = "idCase", NullValueHandling = NullValueHandling.Ignore)]
        public int? IdCase { get; set; }

        /// <summary>
        /// Is the Rad Number in case of the row is a case.
        /// </summary>
        [JsonProperty(PropertyName = "radNumber", NullValueHandling = NullValueHandling.Ignore), StringLength(500)]
        public string RadNumber { get; set; }

        /// <summary>
        /// Is the guid Favorites in case of the row is a case.
        /// </summary>
        [JsonProperty(PropertyName = "guidFavorite", NullValueHandling = NullValueHandling.Ignore), StringLength(200)]
        public string GuidFavorite { get; set; }

        /// <summary>
        /// Is the id workflow in the case of the row is a case.
        /// </summary>
        [JsonProperty(PropertyName = "idWorkflow", NullValueHandling = NullValueHandling.Ignore)]
        public int? IdWorkflow { get; set; }

        /// <summary>
        /// Is the id of the template in the case of the row is a case.
        /// </summary>
        [JsonProperty(PropertyName = "templateGuid")]
        public Guid? GuidTemplate { get; set; }

        /// <summary>
        /// Serialized as "id", separate from GuidEntity ("guid"), which holds the entity's GUID as
        /// a string limited to 200 characters.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }
    }
}
