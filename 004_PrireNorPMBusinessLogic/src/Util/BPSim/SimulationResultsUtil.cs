/*
 * Keeps simulation results and scenario element parameters consistent with a diagram and a
 * simulation level. Incoming element, process and resource statistics are filed into
 * SimulationResults, replacing earlier entries for the same element id, and all results can then
 * be stamped with the scenario's base time unit. Scenario parameters are pruned by intersecting
 * two flag masks: the definitions the DiagramContext allows for an element and the definitions the
 * level allows. Groups with no allowed definitions are nulled, other properties are nulled one by
 * one through reflection, and entries left empty are removed. Time and control parameters can be
 * rescaled between time units by going through seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PrireNor.PM.BusinessEntities;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.BusinessEntities.Simulation.Results;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessLogic.Runtime;
using DependencyInjector = PrireNor.Commons.DependencyInjection.DependencyInjector;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Util.BPSim
{
    /// <summary>
    /// The level map gives each SimulationLevel a flag mask of allowed parameter definitions; High
    /// and Custom share the same mask, so they prune identically. A level missing from the map
    /// yields the enum's zero value, so no definitions pass the intersection for it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class SimulationResultsUtil : ISimulationResultsUtil
    {
        // Initialize parameters levels
        private Dictionary<SimulationLevel, ElementParameterDefinitionType> _parametersByLevel = new Dictionary<SimulationLevel, ElementParameterDefinitionType>
            {
                {
                    SimulationLevel.Low,
                    (ElementParameterDefinitionType)1792
                },
                {
                    SimulationLevel.Medium,
                    (ElementParameterDefinitionType)1936
                },
                {
                    SimulationLevel.High,
                    (ElementParameterDefinitionType)495508
                },
                {
                    SimulationLevel.Custom,
                    (ElementParameterDefinitionType)495508
                }
            };

        /// <summary>
        /// Null statistics are ignored, but statistics without an Element throw, because every
        /// filing path keys on Element.Id.
        /// </summary>
        public void AddOrUpdateElementStatistics(SimulationResults simulationResults, ElementStatistics elementStatistics, Collaboration diagram)
        {
            if (elementStatistics == null)
            {
                return;
            }

            if (elementStatistics.Element == null)
            {
                throw new ArgumentException("Element information missing on elementStatistics");
            }

            switch (elementStatistics.StatisticsType)
            {
                // A Process element is filed twice: as a child in its parent participant's or
                // subprocess's element list, and as the ProcessResult keyed by its own id.
                case ElementStatisticsType.Process:
                    if (elementStatistics.Element.ElementType == ElementType.Process)
                    {
                        this.AddProcessElementStatistics(simulationResults, elementStatistics, diagram);
                    }

                    // The cast throws InvalidCastException if statistics tagged as Process are not
                    // ProcessStatistics; the Resource case below has the same rule.
                    this.AddProcessStatistics(simulationResults, (ProcessStatistics)elementStatistics);
                    break;
                case ElementStatisticsType.Resource:
                    this.AddResourceStatistics(simulationResults, (ResourceStatistics)elementStatistics);
                    break;
                default:
                    // Every other statistics type counts as an element inside some process and is
                    // filed under its parent.
                    this.AddProcessElementStatistics(simulationResults, elementStatistics, diagram);
                    break;
            }
        }

        /// <summary>
        /// Gives the level's mask, or the enum's zero value when the level is not in the map.
        /// </summary>
        public ElementParameterDefinitionType GetDefinitionsByLevel(SimulationLevel level)
        {
            ElementParameterDefinitionType definitions;

            _parametersByLevel.TryGetValue(level, out definitions);
            return definitions;
        }

        /// <summary>
        /// Writes the scenario's BaseTimeUnit onto every element result, process result and
        /// resource result, so all statistics are read in one unit. Missing collections are
        /// skipped, not created.
        /// </summary>
        public void GenerateTimeUnitElementStatistics(Scenario scenario, SimulationResults simulationResults)
        {
            if (scenario == null || scenario.ScenarioParameters == null || simulationResults == null)
            {
                return;
            }

            if (simulationResults.ProcessResults != null && simulationResults.ProcessResults.Values != null)
            {
                foreach (ProcessResult processResult in simulationResults.ProcessResults.Values)
                {
                    if (processResult.ElementResults != null)
                    {
                        processResult.ElementResults.ForEach(elementResult => elementResult.TimeUnit = scenario.ScenarioParameters.BaseTimeUnit);
                    }

                    if (processResult.Results != null)
                    {
                        processResult.Results.TimeUnit = scenario.ScenarioParameters.BaseTimeUnit;
                    }
                }
            }

            if (simulationResults.ResourceResults != null)
            {
                simulationResults.ResourceResults.ForEach(resultElement => resultElement.TimeUnit = scenario.ScenarioParameters.BaseTimeUnit);
            }
        }

        /// <summary>
        /// Each entry is checked once per parameter group (Time, Cost, Priority, Resource,
        /// Instance, Control). If a group has no definition allowed for the element at this level,
        /// the whole group is set to null. Otherwise only the disallowed properties inside it are
        /// nulled. Entries are only changed inside the loop, so the list is not modified while it
        /// is enumerated. The removal happens after the loop.
        /// </summary>
        public void RemoveInvalidElementParameters(DiagramModel diagramModel, Collaboration collaboration, Scenario scenario, SimulationLevel simulationLevel)
        {
            // One context is built for the whole collaboration and reused for all lookups below.
            DiagramContext diagramContext = new DiagramContext(collaboration);

            foreach (ElementParameters elementParameters in scenario.ElementParameters)
            {
                // The reference is searched recursively, so elements nested in participants or
                // subprocesses are found too.
                GraphicalElementBase element = BPMN20ModelUtil.GetElementRecursive(collaboration, elementParameters.ElementRef);
                if (element != null)
                {
                    ElementParameterDefinitionType timeParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Time, simulationLevel);
                    if (timeParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.TimeParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.TimeParameters,
                                                      timeParametersType);
                    }

                    ElementParameterDefinitionType costParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Cost, simulationLevel);
                    if (costParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.CostParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.CostParameters,
                                                      costParametersType);
                    }

                    ElementParameterDefinitionType priorityParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Priority, simulationLevel);
                    if (priorityParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.PriorityParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.PriorityParameters,
                                                      priorityParametersType);
                    }

                    ElementParameterDefinitionType resourceParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Resource, simulationLevel);
                    if (resourceParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.ResourceParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.ResourceParameters,
                                                      resourceParametersType);
                    }

                    ElementParameterDefinitionType propertyParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Instance, simulationLevel);
                    if (propertyParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.InstanceParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.InstanceParameters, propertyParametersType);
                    }

                    ElementParameterDefinitionType controlParametersType = this.IsElementParametersValidForElement(element, diagramContext, ElementParameterType.Control, simulationLevel);
                    if (controlParametersType == ElementParameterDefinitionType.None)
                    {
                        elementParameters.ControlParameters = null;
                    }
                    else
                    {
                        this.SetNullInvalidParameters(elementParameters.ControlParameters, controlParametersType);
                    }
                }
                else
                {
                    // A reference that is not a diagram element may be a resource. A reference
                    // that matches neither is left untouched and kept if any group is still set.
                    bool existResource = diagramModel.Resources.Exists(resource => resource.BpmnId.CompareTo(elementParameters.ElementRef) == 0);

                    // At Low and Medium, resource parameters are cleared completely, so the
                    // RemoveAll below drops them. At High and Custom they are kept as they are.
                    if (existResource && (simulationLevel == SimulationLevel.Low || simulationLevel == SimulationLevel.Medium))
                    {
                        elementParameters.ControlParameters = null;
                        elementParameters.PriorityParameters = null;
                        elementParameters.InstanceParameters = null;
                        elementParameters.TimeParameters = null;
                        elementParameters.CostParameters = null;
                        elementParameters.ResourceParameters = null;
                    }
                }
            }

            // Remove elements parameters with not parameters different from ElementParameters
            scenario.ElementParameters.RemoveAll(elementParameter => elementParameter.ControlParameters == null && elementParameter.CostParameters == null &&
                                                                     elementParameter.PriorityParameters == null && (elementParameter.InstanceParameters == null || elementParameter.InstanceParameters.Count == 0) &&
                                                                     elementParameter.ResourceParameters == null && elementParameter.TimeParameters == null);
        }

        /// <summary>
        /// Returns true when at least one of the six groups keeps any definition for the element at
        /// this level. Only when all six intersections are empty is the element excluded.
        /// </summary>
        public bool IsElementValidForSimulationLevel(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel)
        {
            ElementParameterDefinitionType timeParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Time, simulationLevel);
            ElementParameterDefinitionType controlParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Control, simulationLevel);
            ElementParameterDefinitionType costParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Cost, simulationLevel);
            ElementParameterDefinitionType priorityParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Priority, simulationLevel);
            ElementParameterDefinitionType propertyParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Instance, simulationLevel);
            ElementParameterDefinitionType resourceParametersType = this.IsElementParametersValidForElement(element, context, ElementParameterType.Resource, simulationLevel);
            return !(timeParametersType == ElementParameterDefinitionType.None &&
                       controlParametersType == ElementParameterDefinitionType.None &&
                       costParametersType == ElementParameterDefinitionType.None &&
                       priorityParametersType == ElementParameterDefinitionType.None &&
                       propertyParametersType == ElementParameterDefinitionType.None &&
                       resourceParametersType == ElementParameterDefinitionType.None);
        }

        /// <summary>
        /// Same test as above for one group: true if the DiagramContext mask and the level mask
        /// share any flag.
        /// </summary>
        public bool IsValidGroupForElement(GraphicalElementBase element, DiagramContext context, SimulationLevel simulationLevel, ElementParameterType group)
        {
            ElementParameterDefinitionType validElementParameters = this.IsElementParametersValidForElement(element, context, group, simulationLevel);
            return validElementParameters != ElementParameterDefinitionType.None;
        }

        /// <summary>
        /// Converts every ProcessingTime and WaitTime from the scenario's BaseTimeUnit to
        /// newTimeUnit. The source unit is always read from BaseTimeUnit, not from each parameter's
        /// own TimeUnit. So this must run while BaseTimeUnit still holds the old unit; if it is
        /// updated first, the conversion is from the new unit to itself.
        /// </summary>
        public void UpdateTimeParameters(Scenario scenario, TimeUnit newTimeUnit)
        {
            if (scenario.ScenarioParameters == null)
            {
                return;
            }

            List<ElementParameters> elementsWithTimeParameters = scenario.ElementParameters.FindAll(elementP => elementP.TimeParameters != null);
            if (elementsWithTimeParameters == null)
            {
                return;
            }

            foreach (ElementParameters elementParameter in elementsWithTimeParameters)
            {
                if (elementParameter.TimeParameters.ProcessingTime != null)
                {
                    this.UpdateTimeParameterValue(elementParameter.TimeParameters.ProcessingTime, scenario.ScenarioParameters.BaseTimeUnit, newTimeUnit);
                }

                if (elementParameter.TimeParameters.WaitTime != null)
                {
                    this.UpdateTimeParameterValue(elementParameter.TimeParameters.WaitTime, scenario.ScenarioParameters.BaseTimeUnit, newTimeUnit);
                }
            }
        }

        /// <summary>
        /// Rescales each InterTriggerTimer the same way and follows the same ordering rule against
        /// BaseTimeUnit. Entries without control parameters or without a timer are filtered out
        /// before the loop.
        /// </summary>
        public void UpdateControlParameters(Scenario scenario, TimeUnit newTimeUnit)
        {
            if (scenario.ScenarioParameters == null)
            {
                return;
            }

            List<ElementParameters> elementsWithControlParameters = scenario.ElementParameters.FindAll(elementP => elementP.ControlParameters != null && elementP.ControlParameters.InterTriggerTimer != null);
            if (elementsWithControlParameters == null)
            {
                return;
            }

            foreach (ElementParameters elementParameter in elementsWithControlParameters)
            {
                this.UpdateTimeParameterValue(elementParameter.ControlParameters.InterTriggerTimer, scenario.ScenarioParameters.BaseTimeUnit, newTimeUnit);
            }
        }

        /// <summary>
        /// The parent is looked up first as a participant by element id, then as a subprocess.
        /// Statistics for an element with neither are dropped without notice.
        /// </summary>
        private void AddProcessElementStatistics(SimulationResults simulationResults, ElementStatistics elementStatistics, Collaboration diagram)
        {
            GraphicalElementBase parentProcess = BPMN20ModelUtil.GetParentParticipant(diagram, elementStatistics.Element.Id);
            if (parentProcess == null)
            {
                parentProcess = BPMN20ModelUtil.GetParentSubProcess(diagram, elementStatistics.Element);
                if (parentProcess == null)
                {
                    return;
                }
            }

            if (!simulationResults.ProcessResults.ContainsKey(parentProcess.Id))
            {
                // The ProcessResult is created on demand and keyed by the parent's id, not by the
                // element's id.
                simulationResults.ProcessResults.Add(parentProcess.Id, new ProcessResult { Process = parentProcess });
            }

            ProcessResult currentProcessResult = simulationResults.ProcessResults[parentProcess.Id];
            // Matching is by element id, so a second report for the same element replaces the
            // first instead of adding a duplicate.
            ElementStatistics currentElementStatistics = currentProcessResult.ElementResults.Find(er => er.Element.Id == elementStatistics.Element.Id);
            if (currentElementStatistics != null)
            {
                currentProcessResult.ElementResults.Remove(currentElementStatistics);
            }

            // The replacement is appended at the end, so a re-reported element moves to the end of
            // ElementResults.
            currentProcessResult.ElementResults.Add(elementStatistics);
        }

        /// <summary>
        /// Creates or reuses the entry keyed by the process's own id and overwrites both Process
        /// and Results. An entry made earlier as a parent container gets its real statistics here.
        /// </summary>
        private void AddProcessStatistics(SimulationResults simulationResults, ProcessStatistics processStatistics)
        {
            if (!simulationResults.ProcessResults.ContainsKey(processStatistics.Element.Id))
            {
                simulationResults.ProcessResults.Add(processStatistics.Element.Id, new ProcessResult());
            }

            ProcessResult processResult = simulationResults.ProcessResults[processStatistics.Element.Id];
            processResult.Process = processStatistics.Element;
            processResult.Results = processStatistics;
        }

        private void AddResourceStatistics(SimulationResults simulationResults, ResourceStatistics resourceStatistics)
        {
            // In case of resource statistics, only add or update the ResourceResults collection
            ResourceStatistics currentResourceStatistics = simulationResults.ResourceResults.Find(rr => rr.Element.Id == resourceStatistics.Element.Id);
            if (currentResourceStatistics != null)
            {
                // Removing before adding keeps at most one ResourceStatistics per resource id,
                // with the newest one at the end.
                simulationResults.ResourceResults.Remove(currentResourceStatistics);
            }

            simulationResults.ResourceResults.Add(resourceStatistics);
        }

        /// <summary>
        /// Returns 0 for a missing or empty parameter, and also when the first item is neither
        /// Numeric nor Floating. Any items after the first are ignored.
        /// </summary>
        private double GetParameterValue(Parameter parameter)
        {
            if (parameter == null || parameter.Items == null || parameter.Items.Count == 0)
            {
                return 0;
            }

            double parameterValue = 0;

            // Only one value per parameter is supported in the simulation
            if (parameter.Items[0].ParameterValueType == ParameterValueType.Numeric)
            {
                parameterValue = ((NumericParameter)parameter.Items[0]).Value;
            }
            else if (parameter.Items[0].ParameterValueType == ParameterValueType.Floating)
            {
                parameterValue = ((FloatingParameter)parameter.Items[0]).Value;
            }

            return parameterValue;
        }

        /// <summary>
        /// Normalises to seconds. A year is fixed at 365 days, so 2 year becomes 2 × 31,536,000 =
        /// 63,072,000 s. An unlisted unit is treated as seconds and the value passes through
        /// unchanged.
        /// </summary>
        private double GetTimeInSeconds(double timeValue, TimeUnit currentTimeUnit)
        {
            switch (currentTimeUnit)
            {
                case TimeUnit.ms:
                    // Division keeps fractions: 250 ms becomes 0.25 s.
                    return timeValue / 1000;
                case TimeUnit.s:
                    return timeValue;
                case TimeUnit.min:
                    return timeValue * 60;
                case TimeUnit.hour:
                    return timeValue * 60 * 60;
                case TimeUnit.day:
                    return timeValue * 24 * 60 * 60;
                case TimeUnit.year:
                    return timeValue * 365 * 24 * 60 * 60;
                default:
                    return timeValue;
            }
        }

        /// <summary>
        /// Converts through seconds: 90 min becomes 5400 s, and 5400 / 60 / 60 gives 1.5 hour. If
        /// the target unit is unlisted, the result is 0 whatever the input.
        /// </summary>
        public double GetTimePerScenarioUnits(double timeValue, TimeUnit currentTimeUnit, TimeUnit newTimeUnit)
        {
            double valueInSeconds = this.GetTimeInSeconds(timeValue, currentTimeUnit);
            switch (newTimeUnit)
            {
                case TimeUnit.ms:
                    return valueInSeconds * 1000;
                case TimeUnit.s:
                    return valueInSeconds;
                case TimeUnit.min:
                    return valueInSeconds / 60;
                case TimeUnit.hour:
                    return valueInSeconds / 60 / 60;
                case TimeUnit.day:
                    return valueInSeconds / 60 / 60 / 24;
                case TimeUnit.year:
                    return valueInSeconds / 60 / 60 / 24 / 365;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The result is the bitwise AND of the definitions the diagram allows for this element and
        /// group and the level mask. For example, if the context allows a set of flags and the
        /// level mask shares none of them, the result is None and callers null the whole group.
        /// </summary>
        private ElementParameterDefinitionType IsElementParametersValidForElement(GraphicalElementBase element, DiagramContext diagramContext, ElementParameterType elemParamType, SimulationLevel simulationLevel)
        {
            ElementParameterDefinitionType parameterDefinitionsToUse = diagramContext.GetValidElementParameters(elemParamType, element);

            ElementParameterDefinitionType definitionsByLevel = this.GetDefinitionsByLevel(simulationLevel);

            ElementParameterDefinitionType validDefinitions = parameterDefinitionsToUse & definitionsByLevel;

            if (validDefinitions != ElementParameterDefinitionType.None)
            {
                return validDefinitions;
            }
            return ElementParameterDefinitionType.None;
        }

        /// <summary>
        /// For each public property, the property name is parsed as a definition name
        /// (case-sensitive). The property is set to null when that flag is not in validParameters.
        /// The caller has already nulled the whole group when the mask is None.
        /// </summary>
        private void SetNullInvalidParameters(object parameters, ElementParameterDefinitionType validParameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (PropertyInfo property in parameters.GetType().GetProperties())
            {
                var definition = ElementParameterDefinitionType.None;
                // If a name does not parse, definition is left at the enum's zero value. HasFlag
                // with zero is always true, so properties not named after a definition are never
                // cleared.
                Enum.TryParse(property.Name, out definition);
                bool isDefinitionValid = validParameters.HasFlag(definition);

                if (!isDefinitionValid)
                {
                    property.SetValue(parameters, null, null);
                }
            }
        }

        /// <summary>
        /// Only the first item is rewritten, matching GetParameterValue. Items of other value types
        /// are left unchanged.
        /// </summary>
        private void UpdateTimeParameterValue(Parameter parameter, TimeUnit currentTimeUnit, TimeUnit newTimeUnit)
        {
            if (parameter == null || parameter.Items == null || parameter.Items.Count == 0)
            {
                return;
            }

            // Example: 500 ms to s gives 0.5. A Numeric item is stored as a rounded Int32 and a
            // Floating item keeps 0.5.
            double timeValue = this.GetTimePerScenarioUnits(this.GetParameterValue(parameter), currentTimeUnit, newTimeUnit);

            if (parameter.Items[0].ParameterValueType == ParameterValueType.Numeric)
            {
                NumericParameter parameterAsNumber = (NumericParameter)parameter.Items[0];
                // Convert.ToInt32 rounds half to even, so 0.5 becomes 0, 1.5 becomes 2 and 2.5
                // becomes 2. Small values can therefore collapse to 0 when converting to a coarser
                // unit. Results outside the Int32 range throw OverflowException.
                parameterAsNumber.Value = Convert.ToInt32(timeValue);
                // The item's own unit is updated with its value, so the item stays self-describing
                // after conversion.
                parameterAsNumber.TimeUnit = newTimeUnit;
            }
            else if (parameter.Items[0].ParameterValueType == ParameterValueType.Floating)
            {
                FloatingParameter parameterAsFloat = (FloatingParameter)parameter.Items[0];
                parameterAsFloat.Value = timeValue;
                parameterAsFloat.TimeUnit = newTimeUnit;
            }
        }
    }
}
