using System.Drawing;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.LevelsCrumb.PresentationModel
{
    /// <summary>
    /// Model to hold simulation button state 
    /// </summary>
    public class LevelButtonState
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LevelButtonState"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [JsonProperty(PropertyName = "isEnabled")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LevelButtonState"/> is checked.
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        [JsonProperty(PropertyName = "isChecked")]
        public bool IsChecked { get; set; }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        /// <value>The color of the text.</value>
        [JsonProperty(PropertyName = "textColor")]
        public Color TextColor { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the simulation level.
        /// </summary>
        /// <value>The simulation level.</value>
        [JsonProperty(PropertyName = "simulationLevel")]
        public string SimulationLevel { get; set; }

    }
}
