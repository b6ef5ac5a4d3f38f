/*
 * Declares an internal contract for simulation result and parameter helpers. It merges element
 * statistics into results for a collaboration diagram and chooses parameter definitions for each
 * simulation level. It checks which elements and parameter groups a level allows, prunes element
 * parameters from a scenario against those checks, and rewrites a scenario's control and time
 * parameters for a new time unit.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using DiagramModel = PrireNor.PM.BusinessEntities.DiagramModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessLogic.Runtime;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// With no access modifier this interface is internal to the assembly; ISimulationUtilFacade
    /// repeats several of its signatures publicly.
    /// </summary>
    interface ISimulationResultsUtil
    {
        void AddOrUpdateElementStatistics(SimulationResults simulationResults, ElementStatistics elementStatistics, Collaboration diagram);
        ElementParameterDefinitionType GetDefinitionsByLevel(SimulationLevel level);
        bool IsElementValidForSimulationLevel(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel);
        bool IsValidGroupForElement(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel, ElementParameterType group);
        void GenerateTimeUnitElementStatistics(Scenario scenario, SimulationResults simulationResults);
        void RemoveInvalidElementParameters(DiagramModel diagramModel, Collaboration collaboration, Scenario scenario, SimulationLevel simulationLevel);
        void UpdateControlParameters(Scenario scenario, TimeUnit newTimeUnit);
        void UpdateTimeParameters(Scenario scenario, TimeUnit newTimeUnit);
    }
}
