using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.Commons.DependencyInjection;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.BusinessLogic.Simulation
{

    /// <summary>
    /// Registered as a singleton, so the class keeps no per-call state; all data comes in through
    /// the arguments.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class SimulationInitializer : ISimulationInitializer
    {

        /// <summary>
        /// Method that generate a default instances value in a StartEvent.
        /// </summary>
        /// <param name="collaboration">Model that have the model that represent the Bussiness Procces.</param>
        /// <param name="activeScenario">Scenario that have the elementParameters that is required to it.</param>
        public void GenerateDefaultTriggerCountInStartEvent(Collaboration collaboration, Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario)
        {
            // Elements inside subprocesses are left out, so a start event nested in a subprocess
            // is never picked here.
            List<GraphicalElementBase> elements = BPMN20ModelUtil.GetElementsWithoutSubprocesElements(collaboration, false);

            // FindLast means that with several common start events only the last one in element
            // order gets the default.
            StartEvent startEvent = elements.FindLast(element => element is StartEvent && element.ElementType == ElementType.NoneStart) as StartEvent;
            if (startEvent != null)
            {
                // Matching on BpmnId with ordinal CompareTo is case-sensitive, so ids that differ
                // only in case count as different elements.
                bool existsElementParameter = activeScenario.ElementParameters.Exists(elemParameter => elemParameter.ElementRef.CompareTo(startEvent.BpmnId) == 0);
                ElementParameters startEventControlParameters = null;
                if (!existsElementParameter)
                {
                    // A new entry is built only in memory here and is added to the scenario at the
                    // end, and only when no entry for this start event existed.
                    startEventControlParameters = new ElementParameters();
                    startEventControlParameters.ControlParameters = new ControlParameters();
                    startEventControlParameters.ElementRef = startEvent.BpmnId;
                }
                else
                {
                    startEventControlParameters = activeScenario.ElementParameters.Find(elemParameter => elemParameter.ElementRef.CompareTo(startEvent.BpmnId) == 0);
                }
                // An existing entry may have no control parameters, so they are created before
                // TriggerCount is written into them.
                if (startEventControlParameters.ControlParameters == null)
                {
                    startEventControlParameters.ControlParameters = new ControlParameters();
                }

                // The default is applied only when neither a trigger count nor an inter-trigger
                // timer is set, so a start event driven by a timer keeps running by time and is
                // not capped at 1000 arrivals.
                if (!this.ExistTriggerCountInStartEvent(activeScenario, startEvent.BpmnId) && !ExistInterTriggerTimerInStartEvent(activeScenario, startEvent.BpmnId))
                {
                    startEventControlParameters.ControlParameters.TriggerCount = new Parameter();
                    NumericParameter triggerCount = new NumericParameter();
                    // Default of 1000 arrivals; ValueSpecified must be true or the value is
                    // treated as unset.
                    triggerCount.Value = 1000;
                    triggerCount.ValueSpecified = true;
                    startEventControlParameters.ControlParameters.TriggerCount.Items = new List<ParameterValue> { triggerCount };
                }

                // When there was no trigger count and no timer, the new entry is still added,
                // holding empty control parameters.
                if (!existsElementParameter)
                {
                    activeScenario.ElementParameters.Add(startEventControlParameters);
                }
            }
        }

        
        /// <summary>
        /// Method that indicates whether the instances value in a StartEvent is greater than zero or not.
        /// </summary>
        /// <param name="collaboration">Model that has the model that represent the Bussiness Procces.</param>
        /// <param name="activeScenario">Scenario that has the elementParameters that is required to it.</param>
        /// <returns>Bool that indicates if instance count is greater than 0.</returns>
        public bool ExistTriggerCountInStartEvent(Collaboration collaboration, Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario)
        {
            List<GraphicalElementBase> elements = BPMN20ModelUtil.GetElementsWithoutSubprocesElements(collaboration, false);

            StartEvent startEvent = elements.FindLast(element => element is StartEvent && element.ElementType == ElementType.NoneStart) as StartEvent;
            if (startEvent != null)
            {
                // Only the presence of items is checked, not their value, so a trigger count of 0
                // still returns true.
                var elementParameter = activeScenario.ElementParameters.Find(elemParameter => elemParameter.ElementRef.CompareTo(startEvent.BpmnId) == 0);
                if (elementParameter == null)
                {
                    return false;
                }
                if (elementParameter.ControlParameters != null && elementParameter.ControlParameters.TriggerCount != null &&
                    elementParameter.ControlParameters.TriggerCount.Items != null && elementParameter.ControlParameters.TriggerCount.Items.Count > 0)
                {
                    return true;
                }
            }

            // Also returned when the model has no common start event outside subprocesses.
            return false;
        }

        /// <summary>
        /// Method that indicates whether a triggerCount value exists in a specific startEvent.
        /// </summary>
        /// <param name="activeScenario">Scenario that have the elementParameters that is required to it.</param>
        /// <param name="startEventBpmnId">Identifier of the startEvent used to get the trigger count.</param>
        /// <returns>Boolean that indicates whether the instances value in a StartEvent is greater than zero or not.</returns>
        private bool ExistTriggerCountInStartEvent(Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario, string startEventBpmnId)
        {
            var elementParameter = activeScenario.ElementParameters.Find(elemParameter => elemParameter.ElementRef.CompareTo(startEventBpmnId) == 0);
            if (elementParameter == null)
            {
                return false;
            }
            if (elementParameter.ControlParameters != null && elementParameter.ControlParameters.TriggerCount != null &&
                elementParameter.ControlParameters.TriggerCount.Items != null && elementParameter.ControlParameters.TriggerCount.Items.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to return the existence of value InterTriggerTimer in startEvent
        /// </summary>
        /// <param name="activeScenario">Scenario that have the elementParameters that is required to it.</param>
        /// <param name="startEventBpmnId">Identifier of the startEvent that want to know if exists value InterTriggerTimer.</param>
        /// <returns>Boolean that indicates whether the value InterTriggerTimer is greater than zero or not.</returns>
        private bool ExistInterTriggerTimerInStartEvent(Prirenor.PM.BusinessEntities.Simulation.BPSim.Scenario activeScenario, string startEventBpmnId)
        {
            var elementParameter = activeScenario.ElementParameters.Find(elemParameter => elemParameter.ElementRef.CompareTo(startEventBpmnId) == 0);
            if (elementParameter == null)
            {
                return false;
            }
            if (elementParameter.ControlParameters != null && elementParameter.ControlParameters.InterTriggerTimer != null &&
                elementParameter.ControlParameters.InterTriggerTimer.Items != null && elementParameter.ControlParameters.InterTriggerTimer.Items.Count > 0)
            {
                return true;
            }

            return false;
        }
    }
}
