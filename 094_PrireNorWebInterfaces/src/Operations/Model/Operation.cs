using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace PrireNor.Web.Interfaces.Operations.Model
{
    /// <summary>
    /// Serialized with camelCase JSON names; the enum members go out as their names rather than
    /// numbers, so renaming an OperationType or OperationStatus member changes the wire format.
    /// </summary>
    public class Operation
    {
        /// <summary>
        /// Id for the operation
        /// </summary> 
        [JsonProperty("idOperation", DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate)]
        public int IdOperation { get; set; }

        /// <summary>
        /// Id for the user, not nullable
        /// </summary> 
        [JsonProperty("idUser")]
        public int IdUser { get; set; }

        /// <summary>
        /// OpType, enum type due to define params
        /// </summary> 
        [JsonProperty("opType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OperationType OpType { get; set; }

        /// <summary>
        /// Operation state
        /// </summary> 
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public OperationStatus State { get; set; }

        /// <summary>
        /// Percentage based on records count
        /// </summary> 
        [JsonProperty("percentage")]
        public int Percentage { get; set; }

        /// <summary>
        /// Operation result
        /// </summary> 
        [JsonProperty("result")]
        public string Result { get; set; }

        /// <summary>
        /// Creation operation date
        /// </summary> 
        [JsonProperty("creationDate")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Update operation
        /// </summary>
        [JsonProperty("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

    }
}
