/*
 * Maps between BPSim element parameters and the editor's presentation models. A property groups
 * filter becomes definitions, definitions plus business values become value models, and
 * definitions plus value models return to business ElementParameters.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers
{
    public interface IPresentationModelMapper
    {
        ElementParametersDefinition GetDefinitionsPresentationModel(BpmnElementPropertyGroupsFilter filteredParameters, ElementCollection<Resource> resources, Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario);

        /// <summary>
        /// Takes the ElementParametersDefinition that GetDefinitionsPresentationModel returns, plus
        /// a time unit.
        /// </summary>
        ElementParameterValues GetValuesPresentationModel(Prirenor.PM.BusinessEntities.Simulation.BPSim.ElementParameters businessModel, ElementParametersDefinition parametersDefinition, Prirenor.PM.BusinessEntities.Simulation.BPSim.TimeUnit timeUnit);

        /// <summary>
        /// Reverses the two calls above and needs both the definitions and the edited values.
        /// </summary>
        Prirenor.PM.BusinessEntities.Simulation.BPSim.ElementParameters ToBusinessModel(ElementParametersDefinition parametersDefinitions, ElementParameterValues parametersValues);
    }

    internal interface IUpdatePresentationModelMapper
    {
        /// <summary>
        /// Same signature as the public ToBusinessModel, exposed through an internal type.
        /// </summary>
        Prirenor.PM.BusinessEntities.Simulation.BPSim.ElementParameters ToBusinessModel(ElementParametersDefinition parametersDefinitions, ElementParameterValues parametersValues);
    }
}
