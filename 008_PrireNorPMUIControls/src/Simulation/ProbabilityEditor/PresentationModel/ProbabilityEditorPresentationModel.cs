using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel
{
    /// <summary>
    /// Presentation model to connect with the view
    /// </summary>
    public class ProbabilityEditorPresentationModel:IPresentationModel
    {
    }

    /// <summary>
    /// Presentation model to connect with the view
    /// </summary>
    public class ProbabilityEditorPresentationModelInternal : IPresentationModelInternal<ProbabilityEditorPresentationModel> 
    {
        /// <summary>
        /// Gets or sets the public model.
        /// </summary>
        /// <value>
        /// The public model.
        /// </value>
        public ProbabilityEditorPresentationModel PublicModel { get; set; }
        /// <summary>
        /// Gets or sets the probability model.
        /// </summary>
        /// <value>
        /// The probability model.
        /// </value>
        public ProbabilityEditorModel ProbabilityModel { get; set; }
        /// <summary>
        /// Gets or sets the template texts.
        /// </summary>
        /// <value>
        /// The template texts.
        /// </value>
        public ProbabilityEditorTemplateTexts TemplateTexts { get; set; }
    }
}
