using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Represents a definition for function types
    /// </summary>
    public class FunctionsDefinition
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public FunctionsDefinition()
        {
            // The list is created here so a definition whose JSON has no "functions" key still
            // starts with an empty list.
            Functions = new List<Function>();
        }

        /// <summary>
        /// Gets or sets the Functions
        /// </summary>
        [JsonProperty(PropertyName = "functions")]
        public List<Function> Functions
        {
            get;
            set;
        }

    }
}
