/*
 * Builds the presentation definition of one element parameter from its definition type, the
 * available resources and the active scenario.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Definitions;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.Presenter.Mappers.Definitions
{
    internal interface IParameterDefinitionMapper
    {
        /// <summary>
        /// One call yields one ParameterDefinition for one definition type, so building a full set
        /// takes one call per type.
        /// </summary>
        ParameterDefinition GetParameterDefinition(ElementParameterDefinitionType paramDefType, ElementCollection<Resource> resources, Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario);
    }
}
