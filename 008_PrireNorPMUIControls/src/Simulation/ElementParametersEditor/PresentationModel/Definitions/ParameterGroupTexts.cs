using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Represents a text for can have map to a ParameterGroupDefinitions object
    /// </summary>
    public class ParameterGroupTexts
    {
        /// <summary>
        /// parameter group id
        /// </summary>
        [JsonProperty(PropertyName = "groupId")]
        public string GroupId
        {
            // The JSON key is "groupId" rather than the property name, so renaming the property is
            // safe but changing PropertyName breaks existing texts.
            get;
            set;
        }

        /// <summary>
        /// parameter group name
        /// </summary>
        [JsonProperty(PropertyName = "groupName")]
        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// Items
        /// </summary>
        [JsonProperty(PropertyName = "items")]
        public List<ParameterItem> Items
        {
            // Nothing here initialises the list, so Items stays null when the JSON has no "items"
            // key and readers must allow for that.
            get;
            set;
        }

    }
}
