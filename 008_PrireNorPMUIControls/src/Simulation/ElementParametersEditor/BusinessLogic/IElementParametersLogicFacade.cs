/*
 * Filters a graphical element's property groups for a diagram context and one parameter type,
 * returning a BpmnElementPropertyGroupsFilter.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel;


namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic
{
    public interface IElementParametersLogicFacade
    {
        BpmnElementPropertyGroupsFilter GetBpmnElementPafPropertiesFilter(GraphicalElementBase element, DiagramContext diagramContext, UIElementParameterType parameterType);
    }
}
