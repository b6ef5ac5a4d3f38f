using System.Collections.Generic;

using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    /// <summary>
    /// Class to represent the JSon that define a parameter value.
    /// </summary>
    public class ParameterValues
    {
        /// <summary>
        /// Internal name of the parameter.
        /// </summary>
        [JsonProperty(PropertyName = "parameterInternalName")]
        public string ParameterInternalName { get; set; }

        /// <summary>
        /// Parameter value: valueList or valueList.
        /// </summary>
        [JsonProperty(PropertyName = "item")]
        public ParameterValueItem Item { get; set; }

        /// <summary>
        /// List of parameter result request.
        /// </summary>
        [JsonProperty(PropertyName = "resultRequest", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> ResultRequest { get; set; }
    }

    /// <summary>
    /// Class to represent the JSon that defina a list of parameters values
    /// </summary>
    public class ParameterListValues
    {
        /// <summary>
        /// List of parameters values.
        /// </summary>
        [JsonProperty(PropertyName = "parametersValues", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParameterValues> ParametersValues { get; set; }
    }
}
