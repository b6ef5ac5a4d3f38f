/*
 * JSON-bound holder for up to four string values of a distribution. Each value is kept as text;
 * the class does no parsing or validation.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    /// <summary>
    /// value1 is always written, even when null, while value2 to value4 are dropped from the JSON
    /// when null, so an object with only Value1 and Value2 set serializes with just those two keys.
    /// </summary>
    public class DistributionValue
    {
        #region Properties

        #region Value1
        /// <summary>
        /// Gets the first value
        /// </summary>
        [JsonProperty(PropertyName = "value1")]
        public string Value1
        {
            get;
            set;
        }
        #endregion

        #region Value2
        /// <summary>
        /// Gets the second value
        /// </summary>
        [JsonProperty(PropertyName = "value2", NullValueHandling = NullValueHandling.Ignore)]
        public string Value2
        {
            get;
            set;
        }
        #endregion

        #region Value3
        /// <summary>
        /// Gets the third value
        /// </summary>
        [JsonProperty(PropertyName = "value3", NullValueHandling = NullValueHandling.Ignore)]
        public string Value3
        {
            get;
            set;
        }
        #endregion

        #region Value4
        /// <summary>
        /// Gets the fourth value
        /// </summary>
        [JsonProperty(PropertyName = "value4", NullValueHandling = NullValueHandling.Ignore)]
        public string Value4
        {
            get;
            set;
        }
        #endregion

        #endregion
    }
}
