using PrireNor.PM.UI.Controls.Common.MVP;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ParameterTypeSelector.PresentationModel
{
    /// <summary>
    /// The selector's page model (types offered, type selected) and the texts it shows.
    /// </summary>
    public class ParameterTypeSelectorPresentationModelInternal : IPresentationModelInternal<ParameterTypeSelectorPresentationModel>
    {
        public ParameterTypeSelectorPresentationModel PublicModel { get; set; }

        [JsonProperty(PropertyName = "parameterTypeSelectorModel")]
        public ParameterTypeSelectorModel ParameterTypeSelectorModel { get; set; }

        [JsonProperty(PropertyName = "templateTexts")]
        public ParameterTypeSelectorTemplateTexts TemplateTexts { get; set; }
    }
}
