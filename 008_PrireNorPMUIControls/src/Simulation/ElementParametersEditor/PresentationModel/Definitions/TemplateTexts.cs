using System.Collections.Generic;

using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions
{
    /// <summary>
    /// Class that contains the definition of all texts that the parameters templates use.
    /// </summary>
    public class TemplateTexts
    {
        /// <summary>
        /// List of enum elements.
        /// </summary>
        [JsonProperty(PropertyName = "enumValues")]
        public string EnumValues { get; set; }

        /// <summary>
        /// Add Enum value tooltip
        /// </summary>
        [JsonProperty(PropertyName = "addEnumValue")]
        public string AddEnumValue { get; set; }

        /// <summary>
        /// DistributionParameters texts definitions.
        /// </summary>
        [JsonProperty(PropertyName = "distributions")]
        public DistributionTemplateTexts Distrubutions { get; set; }

        /// <summary>
        /// Enumeration texts definitions.
        /// </summary>
        [JsonProperty(PropertyName = "enumeration")]
        public EnumerationTemplateTexts Enumeration { get; set; }

        /// <summary>
        /// True caption.
        /// </summary>
        [JsonProperty(PropertyName = "trueCaption")]
        public string TrueCaption { get; set; }

        /// <summary>
        /// False caption.
        /// </summary>
        [JsonProperty(PropertyName = "falseCaption")]
        public string FalseCaption { get; set; }

        /// <summary>
        /// Duration help.
        /// </summary>
        [JsonProperty(PropertyName = "durationHelp")]
        public string DurationHelp { get; set; }

        /// <summary>
        /// Property name.
        /// </summary>
        [JsonProperty(PropertyName = "propertyName")]
        public string PropertyName { get; set; }

        /// <summary>
        /// List of parameter texts type groups.
        /// </summary>
        [JsonProperty(PropertyName = "parameterTypes")]
        public List<ParameterGroupTexts> ParamaterTypes { get; set; }

        /// <summary>
        /// List of expected results.
        /// </summary>
        [JsonProperty(PropertyName = "resultRequestOptions")]
        public List<ExpectedResultDefinition> ResultRequestOptions { get; set; }

        /// <summary>
        /// Ok button tooltip.
        /// </summary>
        [JsonProperty(PropertyName = "okButtontext")]
        public string OkButtontext { get; set; }

        /// <summary>
        /// Cancel button tooltip.
        /// </summary>
        [JsonProperty(PropertyName = "cancelButtontext")]
        public string CancelButtontext { get; set; }

        /// <summary>
        /// All control headertext.
        /// </summary>
        [JsonProperty(PropertyName = "allControlsHeadertext")]
        public string AllControlsHeadertext { get; set; }

        /// <summary>
        /// Days text.
        /// </summary>
        [JsonProperty(PropertyName = "daysText")]
        public string DaysText { get; set; }

        /// <summary>
        /// Hours text.
        /// </summary>
        [JsonProperty(PropertyName = "hoursText")]
        public string HoursText { get; set; }

        /// <summary>
        /// Minutes text.
        /// </summary>
        [JsonProperty(PropertyName = "minutesText")]
        public string MinutesText { get; set; }

        /// <summary>
        /// Seconds text.
        /// </summary>
        [JsonProperty(PropertyName = "secondsText")]
        public string SecondsText { get; set; }
    }
}
