/*
 * Carries the state of the element parameters editor to JSON under camel-case names. It holds the
 * template texts, the parameter groups, the flags that show calendars and buttons, the text of the
 * calendars combo, the index of the selected group and the focused parameter. Of these, only
 * AllParameters is left out when it is null.
 */
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    public class ElementParametersDefinition
    {
        [JsonProperty(PropertyName = "templateTexts")]
        public TemplateTexts TemplateTexts;

        [JsonProperty(PropertyName = "allParameters", NullValueHandling = NullValueHandling.Ignore)]
        public ParametersGroupsDefinition AllParameters { get; set; }

        [JsonProperty(PropertyName = "showCalendars")]
        public bool ShowCalendars;

        [JsonProperty(PropertyName = "calendarsComboText")]
        public string CalendarsComboText;

        [JsonProperty(PropertyName = "showButtons")]
        public bool ShowButtons;

        [JsonProperty(PropertyName = "selectedGroup")]
        public int SelectedGroup;

        [JsonProperty(PropertyName = "focusedParameter")]
        public string FocusedParameter;
    }
}
