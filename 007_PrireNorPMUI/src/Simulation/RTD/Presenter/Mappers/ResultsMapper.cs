/*
 * Converts simulation results into display models for the real-time dashboard: a resource usage
 * list sorted by name, and per-element result values keyed by element ID. Which statistics appear
 * depends on the simulation level, whose property names come from IResultPropertiesUtil. The
 * values are read by reflection from each statistics object by property name and stored as
 * strings. UpdateResourceStatistics merges a single new resource reading into an existing model.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Simulation.Common.UILogic;
using PrireNor.PM.UI.Simulation.RTD.PresentationModel;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter.Mappers
{
    /// <summary>
    /// Considerations: Adding or Removing properties for displaying in the diagram simulation player steps
    /// * BaseElement.cs -> method GetSimulationResultOverallValue -> get Simulation results data for displaying in the simulation diagram player
    /// 
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ResultsMapper : IResultsMapper
    {
        /// <summary>
        /// Helper classed that indicates the texts for every Results Property
        /// </summary>
        private readonly IResultPropertiesUtil _resultPropsUtil;

        /// <summary>
        /// The helper supplies both the statistic properties to show for a simulation level and
        /// their display texts.
        /// </summary>
        public ResultsMapper(IResultPropertiesUtil resultPropsUtil)
        {
            _resultPropsUtil = resultPropsUtil;
        }

        /// <summary>
        /// Builds a fresh model with every resource reading and every process and element result;
        /// the two parts are filled independently of each other.
        /// </summary>
        public RTDResultsModel ToPresentationModel(SimulationResults simulationResults, SimulationLevel simulationLevel)
        {
            var rtdModel = new RTDResultsModel();
            GenerateResourceResultsValues(rtdModel, simulationResults);
            GenerateProcessResultsValues(rtdModel, simulationResults, simulationLevel);

            return rtdModel;
        }

        /// <summary>
        /// Covers a single element only, using the property list for the given level.
        /// </summary>
        public ElementResultsValues ToPresentationModel(ElementStatistics elementStatistics, SimulationLevel simulationLevel)
        {
            return GetElementResultValues(elementStatistics, _resultPropsUtil.GetResultPropertyNames(simulationLevel));
        }

        /// <summary>
        /// Matches resources by display name with a case-sensitive, culture-aware comparison.
        /// </summary>
        public void UpdateResourceStatistics(RTDResultsModel resultsModel, ResourceStatistics resourceStatistics)
        {
            var resValue = GetResourceValue(resourceStatistics);
            var existingResource =
                resultsModel.ResourceValues.Find(rv => string.Compare(rv.ResourceName, resValue.ResourceName) == 0);
            if (existingResource != null)
            {
                // A known resource only has its usage replaced, so its position in the list does
                // not change.
                existingResource.ResourceUsage = resValue.ResourceUsage;
            }
            else
            {
                resultsModel.ResourceValues.Add(resValue);
                // A new resource is appended and the list re-sorted, so it stays in the name order
                // set by GenerateResourceResultsValues.
                resultsModel.ResourceValues.Sort((ResourceValue o1, ResourceValue o2) => String.Compare(o1.ResourceName, o2.ResourceName));
            }
        }

        public ElementResultsValues GetElementResultValues(ElementStatistics elementStatistics, List<string> propertyNames)
        {
            // ElementTypeDisplayName is the helper's text for the name of StatisticsType.
            var elementResultValues = new ElementResultsValues
            {
                ElementId = elementStatistics.Element.Id,
                ElementDisplayName = elementStatistics.ElementDisplayName,
                ElementType = elementStatistics.StatisticsType,
                ElementTypeDisplayName =  _resultPropsUtil.GetPropertyText(elementStatistics.StatisticsType.ToString())
            };

            AddStatistics(elementResultValues, elementStatistics, propertyNames);

            return elementResultValues;
        }

        private void AddStatistics(ElementResultsValues elementResults, ElementStatistics elementStatistics, List<string> propertyNames)
        {
            // Values is cleared first so that only the requested properties remain.
            elementResults.Values.Clear();
            var statisticsType = elementStatistics.GetType();

            foreach (string propertyName in propertyNames)
            {
                // Each name is looked up as a public property on the runtime type of the
                // statistics object; names it lacks are skipped silently.
                var propertyInfo = statisticsType.GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    // The value is stored as its ToString text, so numbers follow the current
                    // culture's formatting; a null property value throws here.
                    var resultValue = propertyInfo.GetValue(elementStatistics, null).ToString();
                    elementResults.Values.Add(propertyInfo.Name, resultValue);
                }
            }
        }
      
        private void GenerateProcessResultsValues(RTDResultsModel rtdModel, SimulationResults simulationResults, SimulationLevel simulationLevel)
        {
            var propertyNames = _resultPropsUtil.GetResultPropertyNames(simulationLevel);
            foreach(KeyValuePair<Guid, ProcessResult> processRes in simulationResults.ProcessResults)
            {
                ProcessResult processResult = processRes.Value;
                // The process-wide entry, keyed by process ID, is added only once; the element
                // entries below are added without checking for an existing key.
                if (!rtdModel.ResultValues.ContainsKey(processRes.Key))
                {
                    rtdModel.ResultValues.Add(processRes.Key, GetElementResultValues(processResult.Results, propertyNames));
                }
                foreach(ElementStatistics elementResult in processResult.ElementResults)
                {
                    rtdModel.ResultValues.Add(elementResult.Element.Id, GetElementResultValues(elementResult, propertyNames));
                }
            }
        }

        private void GenerateResourceResultsValues(RTDResultsModel rtdModel, SimulationResults simulationResults)
        {
            // Adds one entry per resource statistic, then sorts them by name with a culture-aware
            // comparison.
            simulationResults.ResourceResults.ForEach((ResourceStatistics rr) =>
            {
                rtdModel.ResourceValues.Add(GetResourceValue(rr));
            });
            rtdModel.ResourceValues.Sort((ResourceValue o1, ResourceValue o2) => String.Compare(o1.ResourceName, o2.ResourceName));
        }

        private ResourceValue GetResourceValue(ResourceStatistics resourceStatistics)
        {
            // Utilisation is scaled by 100, e.g. 0.375 becomes 37.5.
            var resourceValue = new ResourceValue
            {
                ResourceName = resourceStatistics.ElementDisplayName,
                ResourceUsage =  resourceStatistics.DegreeOfUtilisation * 100
            };

            return resourceValue;
        }
    }
}
