namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Parameter Group Value
    /// </summary>
    public class ParametersGroupsValues
    {
        /// <summary>
        /// Gets or sets the parameter group value.
        /// </summary>
        /// <value>
        /// The parameter group value.
        /// </value>
        [JsonProperty(PropertyName = "groupsValues", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParametersGroupValue> GroupsValues { get; set; }
    }
}
