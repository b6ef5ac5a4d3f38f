using System;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    /// <summary>
    /// Presentation model for user distribution values
    /// </summary>
    public class UserDistributionDataPointValue
    {
        /// <summary>
        /// Gets or sets the point data type
        /// </summary>
        [JsonProperty(PropertyName = "pointDataType")]
        public String PointDataType { get; set; }

        /// <summary>
        /// Gets or sets the point value
        /// </summary>
        [JsonProperty(PropertyName = "pointValue")]
        public ParamValue PointValue { get; set; }

        /// <summary>
        /// Gets or sets the point probability
        /// </summary>
        [JsonProperty(PropertyName = "pointProbability")]
        public String PointProbability { get; set; }
    }
}
