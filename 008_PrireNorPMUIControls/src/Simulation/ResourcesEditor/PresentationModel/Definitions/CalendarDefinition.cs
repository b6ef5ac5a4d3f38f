namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Definitions
{
    using Newtonsoft.Json;

    /// <summary>
    /// A calendar definition
    /// </summary>
    internal class CalendarDefinition
    {
        #region Properties

        /// <summary>
        /// Gets or sets the calendar identifier
        /// </summary>
        [JsonProperty(PropertyName = "calendarId")]
        public string CalendarId { get; set; }

        /// <summary>
        /// Gets or sets the calendar display name
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        #endregion
    }
}
