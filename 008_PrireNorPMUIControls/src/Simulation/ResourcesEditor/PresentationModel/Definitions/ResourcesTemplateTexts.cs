using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Common;
using Newtonsoft.Json;
using PrireNor.PM.Resources;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Template texts related to the resources editor.
    /// </summary>
    internal class ResourcesTemplateTexts
    {
        /// <summary>
        /// Gets or sets the availability.
        /// </summary>
        [JsonProperty(PropertyName = "availabilityText")]
        public string Availability
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the costs.
        /// </summary>
        [JsonProperty(PropertyName = "costsText")]
        public string Costs
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resources.
        /// </summary>
        [JsonProperty(PropertyName = "resourcesText")]
        public string Resources
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resources button text.
        /// </summary>
        [JsonProperty(PropertyName = "resourcesButtonText")]
        public string  ResourcesButtonText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the resources button tooltip.
        /// </summary>
        [JsonProperty(PropertyName = "resourcesButtonTooltip")]
        public string ResourcesButtonTooltip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the calendars button text.
        /// </summary>
        [JsonProperty(PropertyName = "calendarsButtonText")]
        public string CalendarsButtonText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the calendars button tooltip.
        /// </summary>
        [JsonProperty(PropertyName = "calendarsButtonTooltip")]
        public string CalendarsButtonTooltip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ok button.
        /// </summary>
        [JsonProperty(PropertyName = "okButtonText")]
        public string OkButton
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the fixed cost.
        /// </summary>
        [JsonProperty(PropertyName = "fixedCostText")]
        public string FixedCost
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unit cost.
        /// </summary>
        [JsonProperty(PropertyName = "unitCostText")]
        public string UnitCost
        {
            get;
            set;
        }
    }
}
