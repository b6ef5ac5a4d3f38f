/*
 * Declares the step that takes the resources editor's parameter values and applies them to the
 * given active scenario.
 */
using PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.PresentationModel.Values;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Controls.Simulation.ResourcesEditor.Presenter.Mappers
{
    internal interface IViewModelToBPSimResourcesMapper
    {
        void UpdateResources(Scenario activeScenario, ResourcesSimulationParametersValue resourcesSimulationParametersValue);
    }
}
