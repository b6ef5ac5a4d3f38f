/*
 * Fills in cost totals on simulation results from the cost parameters of a BPSim scenario, and
 * rescales unit costs when the scenario's base time unit changes. The results-level
 * CalculateCostStatistics walks every process's element statistics and then the resource
 * statistics. It passes each one to the per-element overload, which looks up that element's cost
 * parameters and writes totals onto the statistics object. Unit-cost rescaling converts each value
 * to a per-hour cost and then to the target unit, rewriting the first parameter item in place.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.Commons.DependencyInjection;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// Implementation of utils for manipulating cost on bpsim models
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CostParametersUtil : ICostParametersUtil
    {

        /// <summary>
        /// Calculates the cost statistics.
        /// </summary>
        /// <param name="scenario">BPSim scenario model</param>
        /// <param name="simulationResults">Simulation results model</param>
        public void CalculateCostStatistics(Scenario scenario, SimulationResults simulationResults)
        {
            // A missing scenario or missing results make the call a no-op rather than an error,
            // and nothing is computed or cleared.
            if (scenario == null || simulationResults == null)
            {
                return;
            }

            // Process Cost Statistics
            if (simulationResults.ProcessResults != null && simulationResults.ProcessResults.Values != null)
            {
                // Statistics objects are updated in place, so the caller sees the totals through
                // the same SimulationResults it passed in.
                foreach (ProcessResult processResult in simulationResults.ProcessResults.Values)
                {
                    processResult.ElementResults.ForEach(elementStatistics => this.CalculateCostStatistics(scenario, elementStatistics));
                }
            }

            // Resource Cost Statistics
            if (simulationResults.ResourceResults != null)
            {
                simulationResults.ResourceResults.ForEach(resourceStatistics => this.CalculateCostStatistics(scenario, resourceStatistics));
            }            
        }

        /// <summary>
        /// Calculates the statistics.
        /// </summary>
        /// <param name="scenario">BPSim scenario model</param>
        /// <param name="elementStatistics">Element statistics</param>
        public void CalculateCostStatistics(Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario scenario, ElementStatistics elementStatistics)
        {
            if (scenario == null || elementStatistics == null)
            {
                return;
            }

            // Matches by BPMN id and takes the first entry that carries cost parameters, so
            // entries for the same element without costs are skipped. When none is found, the
            // statistics keep whatever totals they already had.
            ElementParameters elementParameters = scenario.ElementParameters.Find(elementP => elementP.ElementRef == elementStatistics.Element.BpmnId && elementP.CostParameters != null);

            if (elementParameters == null)
            {
                return;
            }

            // Resources get both costs: a fixed cost per start and a unit cost per busy time unit.
            // For example, fixed 5 with 3 starts and unit 2 with 10 busy gives 15 + 20 = 35. The
            // cast relies on StatisticsType agreeing with the runtime type.
            if (elementStatistics.StatisticsType == ElementStatisticsType.Resource)
            {
                double fixedCost = GetParameterValue(elementParameters.CostParameters.FixedCost);
                double unitCost = GetParameterValue(elementParameters.CostParameters.UnitCost);
                ResourceStatistics resourceStatistics = (ResourceStatistics)elementStatistics;
                resourceStatistics.TotalFixedCost = fixedCost * resourceStatistics.NumberStarted;
                resourceStatistics.TotalUnitCost = unitCost * resourceStatistics.TotalTimeBusy;
                resourceStatistics.TotalCost = resourceStatistics.TotalFixedCost + resourceStatistics.TotalUnitCost;
            }

            // Tasks only receive a fixed cost per started token; their unit cost and TotalCost are
            // not set here, and other statistics types are left untouched.
            if (elementStatistics.StatisticsType == ElementStatisticsType.Task)
            {
                double fixedCost = GetParameterValue(elementParameters.CostParameters.FixedCost);                
                TaskStatistics taskStatistics = (TaskStatistics)elementStatistics;
                taskStatistics.TotalFixedCost = fixedCost * taskStatistics.NumberOfTokensStarted;
            }
        }

        #region CostUtilMethods

        /// <summary>
        /// Gets the cost per hour value.
        /// </summary>
        /// <param name="costValuePerScenarioUnit">The cost value per scenario unit.</param>
        /// <param name="scenarioBaseTimeUnit">The scenario model base time unit.</param>
        /// <returns></returns>
        public double GetCostPerHour(double costValuePerScenarioUnit, TimeUnit scenarioBaseTimeUnit)
        {
            // Converts a cost per base unit to a cost per hour by scaling with the number of base
            // units in an hour. For example, 2 per minute gives 120 per hour, and 48 per day gives
            // 2 per hour. Any unit without a case, such as hour, passes through unchanged, and a
            // year is taken as 365 days.
            switch (scenarioBaseTimeUnit)
            {
                case TimeUnit.min:
                    return (costValuePerScenarioUnit * 60);
                case TimeUnit.ms:
                    return (costValuePerScenarioUnit * 60 * 60 * 1000);
                case TimeUnit.s:
                    return (costValuePerScenarioUnit * 60 * 60);
                case TimeUnit.day:
                    return (costValuePerScenarioUnit / 24);
                case TimeUnit.year:
                    return (costValuePerScenarioUnit / 24 / 365);
                default:
                    return costValuePerScenarioUnit;
            }
        }

        /// <summary>
        /// Transform cost per hour to cost per scenario units
        /// </summary>
        /// <param name="costValuePerHour">The cost value per hour.</param>
        /// <param name="scenarioBaseTimeUnit">The scenario base time unit.</param>
        /// <returns></returns>
        public double GetCostPerScenarioUnits(double costValuePerHour, TimeUnit scenarioBaseTimeUnit)
        {
            // This is the inverse of GetCostPerHour for each unit, so converting to hours and back
            // returns the starting value up to floating-point rounding. For example, 120 per hour
            // becomes 2 per minute or 2880 per day.
            switch (scenarioBaseTimeUnit)
            {
                case TimeUnit.min:
                    return (costValuePerHour / 60);
                case TimeUnit.ms:
                    return (costValuePerHour / 60 / 60 / 1000);
                case TimeUnit.s:
                    return (costValuePerHour / 60 / 60);
                case TimeUnit.day:
                    return (costValuePerHour * 24);
                case TimeUnit.year:
                    return (costValuePerHour * 24 * 365);
                default:
                    return costValuePerHour;
            }
        }

        /// <summary>
        /// Updates the cost parameters.
        /// </summary>
        /// <param name="scenario">BPSim scenario model</param>
        /// <param name="timeUnit">The time unit.</param>
        public void UpdateCostParameters(Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario scenario, TimeUnit timeUnit)
        {
            // The current base unit comes from ScenarioParameters, so without them there is no
            // source unit and nothing is converted.
            if (scenario.ScenarioParameters == null)
            {
                return;
            }

            List<ElementParameters> listElementParameters = scenario.ElementParameters.FindAll(elementP => elementP.CostParameters != null && elementP.CostParameters.UnitCost != null
                                                                                                  && elementP.CostParameters.UnitCost != null);

            if (listElementParameters == null)
            {
                return;
            }

            // Only UnitCost is rescaled; FixedCost is multiplied per start above and stays as it
            // is. For example, with base unit min, unit cost 2 and target s, the 2 becomes 120 per
            // hour and then 120 / 3600 ≈ 0.0333 per second.
            foreach (ElementParameters elParameter in listElementParameters)
            {
                // Always get cost values as hour then transform to scenario units
                double costPerHour = GetCostPerHour(GetParameterValue(elParameter.CostParameters.UnitCost), scenario.ScenarioParameters.BaseTimeUnit);
                UpdateCostParameterValue(elParameter.CostParameters.UnitCost, GetCostPerScenarioUnits(costPerHour, timeUnit), timeUnit);
            }
        }

        #endregion

        #region UtilityMethods

        /// <summary>
        /// Gets the first parameter value sintaxCheck if it is a float number or integer number.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private double GetParameterValue(Parameter parameter)
        {
            // Absent parameters or empty item lists count as zero cost, which makes the totals
            // above come out as zero instead of failing.
            if (parameter == null || parameter.Items == null || parameter.Items.Count == 0)
            {
                return 0;
            }

            // Only the first item is read, and any item type other than Numeric or Floating also
            // yields zero.
            if (parameter.Items[0].ParameterValueType == ParameterValueType.Numeric)
            {
                return ((NumericParameter)parameter.Items[0]).Value;
            }
            if (parameter.Items[0].ParameterValueType == ParameterValueType.Floating)
            {
                return ((FloatingParameter)parameter.Items[0]).Value;
            }

            return 0;
        }

        /// <summary>
        /// Updates the first parameter value sintaxCheck if it is float or integer number.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="timeUnit">The time unit.</param>
        private void UpdateCostParameterValue(Parameter parameter, double newValue, TimeUnit timeUnit)
        {
            if (parameter == null || parameter.Items == null || parameter.Items.Count == 0)
            {
                return;
            }

            if (parameter.Items[0].ParameterValueType == ParameterValueType.Numeric)
            {
                NumericParameter numericParameter = (NumericParameter)parameter.Items[0];
                // Convert.ToInt32 rounds the converted value to the nearest whole number (ties to
                // even) before storing it: 0.0333 becomes 0, and a value outside the Int32 range
                // throws OverflowException.
                numericParameter.Value = System.Convert.ToInt32(newValue);
                // The item's TimeUnit is set to the target unit so the stored value and its unit
                // stay consistent.
                numericParameter.TimeUnit = timeUnit;
                return;
            }

            if (parameter.Items[0].ParameterValueType == ParameterValueType.Floating)
            {
                FloatingParameter floatParameter = (FloatingParameter)parameter.Items[0];
                // Floating items keep the exact converted value.
                floatParameter.Value = newValue;
                floatParameter.TimeUnit = timeUnit;
            }
        }

        #endregion
    }
}
