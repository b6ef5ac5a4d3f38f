/*
 * Holds one filter criterion for element properties: the ElementParameterDefinitionType to match,
 * which can be read and set.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.BusinessLogic.BusinessModel
{
    public class BpmnElementPropertyFilter
    {
        public ElementParameterDefinitionType PropertyType
        {
            get;
            set;
        }
    }
}
