namespace Prirenor.AutoTesting.Scenario.Model.Params
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents a input param
    /// </summary>
    internal class InParamModel
    {
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the source
        /// </summary>
        [JsonProperty("source")]
        public string Source { get; set; }

        /// <summary>
        /// Gets or sets the sourceType
        /// </summary>
        [JsonProperty("sourceType")]
        public SourceType SourceType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the param is required
        /// </summary>
        [JsonProperty("required")]
        public bool Required { get; set; }

        /// <summary>
        /// Gets or sets the transform type
        /// </summary>
        [JsonProperty("transformType")]
        public TransformType TransformType { get; set; }

        /// <summary>
        /// See if this parameter is the same as the object's
        /// </summary>
        /// <param name="obj">The object</param>
        /// <returns>If they are the same</returns>
        public override bool Equals(object obj)
        {
            // Equality is decided by hash code alone, so two params are equal when their names
            // hash alike, whatever their other fields.
            var otherParam = obj as InParamModel;
            var equal = false;
            if (otherParam != null && GetHashCode() == otherParam.GetHashCode())
            {
                equal = true;
            }

            return equal;
        }

        /// <summary>
        /// Get this object's hash code
        /// </summary>
        /// <returns>The hashCode</returns>
        public override int GetHashCode()
        {
            // Only Name counts, so params differing just in source, type or required flag collapse
            // together in sets and dictionaries. A null Name throws here.
            return Name.GetHashCode();
        }
    }
}
