/*
 * Holds the element parameters editor's state in two layers. The public model exposes the inputs,
 * a scenario and the model's resources. The internal model wraps that public model and adds the
 * parameter definitions and parameter values the editor works on.
 */
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.Commons.MVP;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel
{
    public class ElementParametersEditorPresentationModel : IPresentationModel
    {
        #region Input Properties

        public Scenario CurrentScenario { get; set; }

        public ElementCollection<Resource> ModelResources { get; set; }

        #endregion
    }

    /// <summary>
    /// Reaches the public inputs through PublicModel and keeps the definitions and values only on
    /// this internal type.
    /// </summary>
    public class ElementParametersEditorPresentationModelInternal :
            IPresentationModelInternal<ElementParametersEditorPresentationModel>
    {
        #region
        public ElementParametersEditorPresentationModel PublicModel
        {
            get;
            set;
        }

        public ElementParametersDefinition ParametersDefinition
        {
            get;
            set;
        }

        public ElementParameterValues ParametersValues
        {
            get;
            set;
        }

        #endregion
    }

}
