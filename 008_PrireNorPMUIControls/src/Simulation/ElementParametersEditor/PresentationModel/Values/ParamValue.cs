/*
 * Holds one simulation parameter value as a plain string, a distribution, an enumeration or an
 * expression, read and written with Newtonsoft.Json; nothing here stops more than one being set.
 */
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    using Newtonsoft.Json;

    /// <summary>
    /// Simulation Parameter Value
    /// </summary>
    public class ParamValue
    {
        /// <summary>
        /// Null properties are left out of the output, so a value with only SimpleValue set
        /// serializes as just {"simpleValue": ...}.
        /// </summary>
        [JsonProperty(PropertyName = "simpleValue", NullValueHandling = NullValueHandling.Ignore)]
        public string SimpleValue { get; set; }

        [JsonProperty(PropertyName = "distributionValue", NullValueHandling = NullValueHandling.Ignore)]
        public DistributionValue DistributionValue { get; set; }

        [JsonProperty(PropertyName = "enumValue", NullValueHandling = NullValueHandling.Ignore)]
        public EnumerationValue EnumValue { get; set; }

        [JsonProperty(PropertyName = "expressionValue", NullValueHandling = NullValueHandling.Ignore)]
        public ExpressionValue ExpressionValue { get; set; }
    }
}
