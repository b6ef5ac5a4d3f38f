using System.Collections.Generic;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel
{
    using Newtonsoft.Json;

    /// <summary>
    /// Shape exchanged with the page as JSON; the camel-case names must match the script's keys,
    /// and null members are left out on serialization rather than written as null.
    /// </summary>
    public class ParameterTypeSelectorModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        /// <value>
        /// The name of the parameter.
        /// </value>
        [JsonProperty(PropertyName = "parameterName", NullValueHandling = NullValueHandling.Ignore)]
        public string ParameterName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parameter types.
        /// </summary>
        /// <value>
        /// The parameter types.
        /// </value>
        [JsonProperty(PropertyName = "parameterTypes", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParameterGroupTexts> ParameterTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected parameter type.
        /// </summary>
        /// <value>
        /// The selected parameter type.
        /// </value>
        [JsonProperty(PropertyName = "selectedParameterType", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedParameterType
        {
            get;
            set;
        }

        #endregion
    }
}
