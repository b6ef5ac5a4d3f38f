using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Contains a the definicions of the parameters belonging to an element
    /// </summary>
    public class ParameterListDefinition
    {
        #region Properties

        #region Metadata
        /// <summary>
        /// Contains a list of the metadatas of the parameters that belongs to an element
        /// </summary>
        [JsonProperty(PropertyName = "parametersItems", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParameterDefinition> ParametersItems
        {
            // Maps to the JSON key "parametersItems"; omitted when null, so an element with no
            // list deserializes as null rather than empty.
            get;
            set;
        }
        #endregion

        #endregion
    }
}
