/*
 * Implements ISimulationUtilFacade by passing each call to one of four injected helpers:
 * simulation results, cost parameters, calendars and scenario cloning. Its attribute marks it as
 * the default implementation with a transient lifetime, so the helpers come in through the
 * constructor of each new instance. Only UpdateParametersTimeUnitChanged combines helpers, and
 * IsElementEnabledForProbability is the one member computed here rather than delegated.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.PM.BusinessLogic.Runtime;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class SimulationUtilFacade : PrireNor.PM.BusinessLogic.Util.BPSim.ISimulationUtilFacade
    {
        private PrireNor.PM.BusinessLogic.Util.BPSim.ISimulationResultsUtil _simulationResultsUtil;
        private PrireNor.PM.BusinessLogic.Util.BPSim.ICostParametersUtil _costParametersUtil;
        private PrireNor.PM.BusinessLogic.Util.BPSim.ICalendarsUtil _calendarsUtil;
        private PrireNor.PM.BusinessLogic.Util.BPSim.ScenarioCloning.IScenarioCloner _scenarioCloner;

        /// <summary>
        /// Stores the helpers without null checks, so a missing one surfaces as a
        /// NullReferenceException on the first call that delegates to it.
        /// </summary>
        public SimulationUtilFacade(PrireNor.PM.BusinessLogic.Util.BPSim.ISimulationResultsUtil simulationResultsUtil, PrireNor.PM.BusinessLogic.Util.BPSim.ICalendarsUtil calendarsUtil, PrireNor.PM.BusinessLogic.Util.BPSim.ScenarioCloning.IScenarioCloner scenarioCloner, PrireNor.PM.BusinessLogic.Util.BPSim.ICostParametersUtil costParametersUtil)
        {
            this._simulationResultsUtil = simulationResultsUtil;
            this._calendarsUtil = calendarsUtil;
            this._scenarioCloner = scenarioCloner;
            this._costParametersUtil = costParametersUtil;
        }

        #region ISimulationUtilFacade Members

        public void AddOrUpdateElementStatistics(PrireNor.PM.BusinessEntities.Simulation.Results.SimulationResults simulationResults, PrireNor.PM.BusinessEntities.Simulation.Results.ElementStatistics elementStatistics, Collaboration diagram)
        {
            this._simulationResultsUtil.AddOrUpdateElementStatistics(simulationResults, elementStatistics, diagram);
        }

        /// <summary>
        /// Two overloads go to the cost helper, one for whole simulation results and one for a
        /// single element's statistics.
        /// </summary>
        public void CalculateCostStatistics(Scenario scenario, SimulationResults simulationResults)
        {
            this._costParametersUtil.CalculateCostStatistics(scenario, simulationResults);
        }

        public void CalculateCostStatistics(Scenario scenario, ElementStatistics elementStatistics)
        {
            this._costParametersUtil.CalculateCostStatistics(scenario, elementStatistics);
        }

        /// <summary>
        /// Returns whatever the cloner builds from the scenario and the BPSim data passed with it.
        /// </summary>
        public Scenario CloneScenario(Scenario scenario, Prirenor.PM.BusinessEntities.Simulation.BPSim.BPSimData bpsimData)
        {
            return this._scenarioCloner.Clone(scenario, bpsimData);
        }

        public void GenerateTimeUnitElementStatistics(Scenario scenario, SimulationResults simulationResults)
        {
            this._simulationResultsUtil.GenerateTimeUnitElementStatistics(scenario, simulationResults);
        }

        public string GenerateCalendarId()
        {
            return this._calendarsUtil.GenerateCalendarId();
        }

        /// <summary>
        /// Converts a cost per scenario time unit into a cost per hour through the cost helper;
        /// GetCostPerScenarioUnits below goes the other way.
        /// </summary>
        public double GetCostPerHour(double costValuePerScenarioUnit, TimeUnit scenarioBaseTimeUnit)
        {
            return this._costParametersUtil.GetCostPerHour(costValuePerScenarioUnit, scenarioBaseTimeUnit);
        }

        public double GetCostPerScenarioUnits(double costValuePerHour, TimeUnit scenarioBaseTimeUnit)
        {
            return this._costParametersUtil.GetCostPerScenarioUnits(costValuePerHour, scenarioBaseTimeUnit);
        }

        /// <summary>
        /// Looks up the parameter definitions that apply at the given simulation level.
        /// </summary>
        public ElementParameterDefinitionType GetDefinitionsByLevel(SimulationLevel level)
        {
            return this._simulationResultsUtil.GetDefinitionsByLevel(level);
        }

        /// <summary>
        /// Both validity checks go to the results helper with the diagram context and level; the
        /// second also takes the parameter group.
        /// </summary>
        public bool IsElementValidForSimulationLevel(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel)
        {
            return this._simulationResultsUtil.IsElementValidForSimulationLevel(element, context, simulationLevel);
        }

        public bool IsValidGroupForElement(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel, ElementParameterType group)
        {
            return this._simulationResultsUtil.IsValidGroupForElement(element, context, simulationLevel, group);
        }

        /// <summary>
        /// Passes the calendar IDs to the calendars helper, which removes their references from the
        /// scenario.
        /// </summary>
        public void RemoveCalendarsReferences(System.Collections.Generic.List<string> calendarIds, Scenario scenario)
        {
            this._calendarsUtil.RemoveCalendarsReferences(calendarIds, scenario);
        }

        public void RemoveInvalidElementParameters(BusinessEntities.DiagramModel diagramModel, BusinessEntities.BPMN20.Collaboration collaboration, Scenario scenario, SimulationLevel simulationLevel)
        {
            this._simulationResultsUtil.RemoveInvalidElementParameters(diagramModel, collaboration, scenario, simulationLevel);
        }

        /// <summary>
        /// Runs three updates in a fixed order after the base time unit changes: cost parameters
        /// first, then time parameters, then control parameters, all on the same scenario.
        /// </summary>
        public void UpdateParametersTimeUnitChanged(Scenario scenario, TimeUnit timeUnit)
        {
            this._costParametersUtil.UpdateCostParameters(scenario, timeUnit);
            this._simulationResultsUtil.UpdateTimeParameters(scenario, timeUnit);
            this._simulationResultsUtil.UpdateControlParameters(scenario, timeUnit);
        }

        /// <summary>
        /// Returns true for a gateway with more than one outgoing sequence flow unless it is
        /// event-based, complex or inclusive, and for an activity with more than one outgoing flow;
        /// anything else, including null, gives false. Example: a gateway of another type with two
        /// outgoing flows gives true and with one gives false; an inclusive gateway with three
        /// gives false.
        /// </summary>
        public bool IsElementEnabledForProbability(GraphicalElementBase element)
        {
            var gateway = element as Gateway;
            if (                
                gateway != null &&
                gateway.GatewayType != GatewayType.EventBased &&
                gateway.GatewayType != GatewayType.Complex &&
                gateway.GatewayType != GatewayType.Inclusive &&
                gateway.OutgoingSequenceFlows.Count > 1)
                return true;

            var activity = element as Activity;
            if (activity != null && activity.OutgoingSequenceFlows.Count > 1)
                return true;

            return false;
        }

        #endregion

      
    }
}
