/*
 * Gathers display strings for distribution parameters into one Json.NET object, each under a fixed
 * camel-case JSON name. It covers labels for parameters such as shape, scale, mean, min and max,
 * texts for user data points, and one text per distribution type.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    public class DistributionTemplateTexts
    {
        /// <summary>
        /// No NullValueHandling is set in this class, so any property left unset is written as JSON
        /// null instead of being omitted.
        /// </summary>
        [JsonProperty(PropertyName = "shape")]
        public string Shape { get; set; }

        [JsonProperty(PropertyName = "scale")]
        public string Scale { get; set; }

        [JsonProperty(PropertyName = "probability")]
        public string Probability { get; set; }

        [JsonProperty(PropertyName = "trials")]
        public string Trials { get; set; }

        [JsonProperty(PropertyName = "mean")]
        public string Mean { get; set; }

        /// <summary>
        /// The JSON key is the single lower-case letter k, and consumers must match it exactly.
        /// </summary>
        [JsonProperty(PropertyName = "k")]
        public string K { get; set; }

        [JsonProperty(PropertyName = "standardDeviation")]
        public string StandardDeviation { get; set; }

        [JsonProperty(PropertyName = "mostLikely")]
        public string MostLikely { get; set; }
        
        [JsonProperty(PropertyName = "min")]
        public string Min { get; set; }
        
        [JsonProperty(PropertyName = "max")]
        public string Max { get; set; }

        /// <summary>
        /// Here the JSON key is points, not userDataPoints, so the C# name and the serialized name
        /// differ.
        /// </summary>
        [JsonProperty(PropertyName = "points")]
        public string UserDataPoints { get; set; }

        [JsonProperty(PropertyName = "addUserDataPoint")]
        public string AddUserDataPoint { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        //Distributions Texts
        [JsonProperty(PropertyName = "betaDistributionTypeText")]
        public string BetaDistributionTypeText { get; set; }

        /// <summary>
        /// From here on each JSON name is the property name with its first letter in lower case;
        /// for example, BinomialDistributionTypeText becomes binomialDistributionTypeText.
        /// </summary>
        [JsonProperty(PropertyName = "binomialDistributionTypeText")]
        public string BinomialDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "erlangDistributionTypeText")]
        public string ErlangDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "gammaDistributionTypeText")]
        public string GammaDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "logNormalDistributionTypeText")]
        public string LogNormalDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "negativeExponentialDistributionTypeText")]
        public string NegativeExponentialDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "normalDistributionTypeText")]
        public string NormalDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "poissonDistributionTypeText")]
        public string PoissonDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "triangularDistributionTypeText")]
        public string TriangularDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "truncatedNormalDistributionTypeText")]
        public string TruncatedNormalDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "uniformDistributionTypeText")]
        public string UniformDistributionTypeText { get; set; }

        [JsonProperty(PropertyName = "userDistributionTypeText")]
        public string UserDistributionTypeText { get; set; }

        /// <summary>
        /// There are thirteen distribution type texts in all, from beta to weibull. A text for
        /// another distribution reaches the JSON only as its own property with a JsonProperty name.
        /// </summary>
        [JsonProperty(PropertyName = "weibullDistributionTypeText")]
        public string WeibullDistributionTypeText { get; set; }

    }
}
