/*
 * Turns a time unit into display text, either on its own or combined with a parameter definition
 * type and a value type.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;

namespace PrireNor.PM.UI.Controls.Simulation.CommonServices
{
    public interface ITimeUnitService
    {
        string GetDisplayName(ElementParameterDefinitionType paramDefType, ParameterValueType paramValueType, TimeUnit timeUnit);

        string GetTimeUnitText(TimeUnit timeUnit);
    }
}
