/*
 * Public contract that gathers the simulation helpers behind one interface. It covers merging
 * element statistics and computing cost statistics on results, cloning a scenario against its
 * BPSim data, generating calendar ids and removing calendar references. It also declares per-hour
 * and per-scenario-unit cost conversions, level-based checks on elements and parameter groups,
 * pruning of invalid parameters, and one time-unit update call.
 */
using System.Collections.Generic;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using PrireNor.PM.BusinessLogic.Runtime;
using DiagramModel = PrireNor.PM.BusinessEntities.DiagramModel;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
	public interface ISimulationUtilFacade
	{
		void AddOrUpdateElementStatistics(SimulationResults simulationResults, ElementStatistics elementStatistics, Collaboration diagram);
		/// <summary>
		/// Overloaded so cost statistics can be computed for a single element's statistics or for a
		/// whole results set.
		/// </summary>
		void CalculateCostStatistics(Scenario scenario, ElementStatistics elementStatistics);
		void CalculateCostStatistics(Scenario scenario, SimulationResults simulationResults);
		Scenario CloneScenario(Scenario scenario, BPSimData bpsimData);
		string GenerateCalendarId();
		void GenerateTimeUnitElementStatistics(Scenario scenario, SimulationResults simulationResults);
		/// <summary>
		/// The parameter names pair this with GetCostPerScenarioUnits as opposite conversions, both
		/// keyed on the scenario's base time unit.
		/// </summary>
		double GetCostPerHour(double costValuePerScenarioUnit, TimeUnit scenarioBaseTimeUnit);
		double GetCostPerScenarioUnits(double costValuePerHour, TimeUnit scenarioBaseTimeUnit);
		ElementParameterDefinitionType GetDefinitionsByLevel(SimulationLevel level);
		bool IsElementValidForSimulationLevel(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel);
		bool IsValidGroupForElement(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel, ElementParameterType group);
		void RemoveCalendarsReferences(List<string> calendarIds, Scenario scenario);
		void RemoveInvalidElementParameters(DiagramModel diagramModel, Collaboration collaboration, Scenario scenario, SimulationLevel simulationLevel);
		void UpdateParametersTimeUnitChanged(Scenario scenario, TimeUnit timeUnit);
		bool IsElementEnabledForProbability(GraphicalElementBase element);
	}
}
