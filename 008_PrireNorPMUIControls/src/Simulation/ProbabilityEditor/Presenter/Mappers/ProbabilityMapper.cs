/*
 * Builds the probability editor's rows for the outgoing sequence flows of a selected flow node. It
 * also writes edited whole-percent values back into the scenario's element parameters. A flow is
 * linked to its parameters when ElementRef equals the flow's BpmnId. A stored probability is a
 * fraction in the first FloatingParameter item and is shown as a rounded percent string. When
 * stored values are missing or do not total 100, an even split is built instead.
 * GetProbabilitiesFromView then saves that split over the old values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessLogic.Runtime;
using PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.PresentationModel;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Controls.Simulation.ProbabilityEditor.Presenter.Mappers
{
    /// <summary>
    /// Registered as the default singleton for IProbabilityMapper; the class keeps no fields, so
    /// one shared instance carries no state between calls.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class ProbabilityMapper : IProbabilityMapper
    {
        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <param name="selectedElement"></param>
        /// <param name="diagramContext"></param>
        /// <param name="scenario"></param>
        /// <returns></returns>
        public ProbabilityEditorModel GetViewModel(GraphicalElementBase selectedElement, DiagramContext diagramContext, Scenario scenario)
        {
            // Starting with an empty list means a selection that is not a FlowNode, or a node with
            // no outgoing flows, yields an empty row list rather than null.
            var probabilityEditorModel = new ProbabilityEditorModel {
                SequenceFlows = new List<SequenceFlowProbabilityModel>()
            };

            if (selectedElement is FlowNode) {
                //Go through the elements sequence flow and verify theirs  
                var elementOutgoingSequenceFlows = new ElementCollection<SequenceFlow>(((FlowNode)selectedElement).OutgoingSequenceFlows);
                // Holds at most one entry per outgoing flow, in flow order. So its count can be
                // compared with the flow count to tell none, partial or full configuration.
                var foundElementParameter = FindAllSequenceFlowReferences(elementOutgoingSequenceFlows, scenario.ElementParameters);

                // With no outgoing flows both counts are 0, so this branch runs and produces an
                // empty list without dividing by zero.
                if (foundElementParameter.Count == 0) {
                    //There is no previous configuration
                    probabilityEditorModel.SequenceFlows = GetCalculatedSequenceFlowsModel(elementOutgoingSequenceFlows);
                }
                else if (foundElementParameter.Count == elementOutgoingSequenceFlows.Count) {
                    //There are a full configuration, verify if sum is correct
                    if (GetProbabilitySumatory(foundElementParameter) != 100) {
                        // Example: stored 0.3, 0.3, 0.3 sum to 90. The rows become 33, 33, 34, and
                        // the next call overwrites the scenario's stored fractions with 0.33,
                        // 0.33, 0.34.
                        probabilityEditorModel.SequenceFlows = GetCalculatedSequenceFlowsModel(elementOutgoingSequenceFlows);
                        GetProbabilitiesFromView(scenario, probabilityEditorModel.SequenceFlows);
                    }
                    else {
                        //Probability is correct
                        probabilityEditorModel.SequenceFlows = GetSequenceFlowsModel(elementOutgoingSequenceFlows, foundElementParameter);
                    }
                }
                else if (foundElementParameter.Count < elementOutgoingSequenceFlows.Count) {
                    //Not all the elements exists, fill the missing probability
                    probabilityEditorModel.SequenceFlows = GetCalculatedSequenceFlowsModel(elementOutgoingSequenceFlows);
                    // Flows with no parameters get new ElementParameters added to the scenario.
                    // Flows that already had values get the even split instead.
                    GetProbabilitiesFromView(scenario, probabilityEditorModel.SequenceFlows);
                }
            }

            return probabilityEditorModel;
        }

        /// <summary>
        /// Each row's Probability must be integer percent text, because int.Parse throws on
        /// anything else, including an empty string. "25" is stored as 0.25. Rows are matched
        /// against all of the scenario's parameters by ElementRef.
        /// </summary>
        public void GetProbabilitiesFromView(Scenario scenario, List<SequenceFlowProbabilityModel> sequenceFlowsProbabilities)
        {
            const int HUNDRED_PERCENT = 100;

            foreach (var sequenceFlowProbability in sequenceFlowsProbabilities) {
                //Set the values
                var value = int.Parse(sequenceFlowProbability.Probability) / (double)HUNDRED_PERCENT;

                // Get the element parameters
                var elementProbabilityParameter = scenario.ElementParameters.Find(ep => ep.ElementRef.CompareTo(sequenceFlowProbability.Id) == 0);

                // A missing parameter set is created and appended. An existing one has any null or
                // empty level filled in, so Items[0] exists before the write below.
                if (elementProbabilityParameter == null) {
                    elementProbabilityParameter = CreateProbabilityElementParameters(sequenceFlowProbability);
                    scenario.ElementParameters.Add(elementProbabilityParameter);
                }
                else {
                    if (elementProbabilityParameter.ControlParameters == null)
                        elementProbabilityParameter.ControlParameters = new ControlParameters();
                    if (elementProbabilityParameter.ControlParameters.Probability == null)
                        elementProbabilityParameter.ControlParameters.Probability = new Parameter();
                    if (elementProbabilityParameter.ControlParameters.Probability.Items.Count == 0)
                        elementProbabilityParameter.ControlParameters.Probability.Items.Add(new FloatingParameter());
                }

                // If Items[0] already holds something other than a FloatingParameter, the cast
                // gives null and that flow's value is left unchanged.
                var floatingParameter = elementProbabilityParameter.ControlParameters.Probability.Items[0] as FloatingParameter;
                if (floatingParameter != null) {
                    // The Specified flag is set together with the value so that the value counts
                    // as present.
                    floatingParameter.ValueSpecified = true;
                    floatingParameter.Value = value;
                }
            }
        }

        /// <summary>
        /// The new FloatingParameter's Value is left at its default here. GetProbabilitiesFromView
        /// assigns the percent right after adding this set.
        /// </summary>
        private static ElementParameters CreateProbabilityElementParameters(SequenceFlowProbabilityModel sequenceFlowProbability)
        {
            var elementProbabilityParameter = new ElementParameters {
                ElementRef = sequenceFlowProbability.Id,
                ControlParameters = new ControlParameters {
                    Probability = new Parameter()
                }
            };
            elementProbabilityParameter.ControlParameters.Probability.Items.Add(new FloatingParameter());
            return elementProbabilityParameter;
        }

        /// <summary>
        /// Keeps stored percentages and divides what is left of 100 across flows with no
        /// parameters. Rows with stored values come first and the rest follow, so row order can
        /// differ from flow order.
        /// </summary>
        private List<SequenceFlowProbabilityModel> GetModelAndFillNotFoundWithMissingProbability(ElementCollection<SequenceFlow> elementOutgoingSequenceFlows, List<ElementParameters> foundElementParameter)
        {
            var totalProbability = 0;
            var sequenceFlowsProbabilities = new List<SequenceFlowProbabilityModel>();
            var sequenceFlowMissingProbabilities = new List<SequenceFlowProbabilityModel>();

            foreach (var sequenceFlow in elementOutgoingSequenceFlows) {
                var sequenceFlowProbability = new SequenceFlowProbabilityModel();
                sequenceFlowProbability.Id = sequenceFlow.BpmnId;
                sequenceFlowProbability.DisplayText = GetDisplayText(sequenceFlow);

                var findElementParameter = foundElementParameter.Find(ep => ep.ElementRef.Equals(sequenceFlow.BpmnId));

                if (findElementParameter != null) {
                    sequenceFlowProbability.Probability = GetSequenceFlowProbability(sequenceFlow.BpmnId, findElementParameter);
                    totalProbability += Convert.ToInt32(sequenceFlowProbability.Probability);
                    sequenceFlowsProbabilities.Add(sequenceFlowProbability);
                }
                else {
                    sequenceFlowMissingProbabilities.Add(sequenceFlowProbability);
                }
            }

            // Example: A is stored at 50 and B and C are missing. The remainder of 50 splits into
            // B=25 and C=25, with the last flow taking any leftover from integer division.
            var totalMissingProbability = 100 - totalProbability;
            var count = 1;

            foreach (var sequenceFlowMissingProbability in sequenceFlowMissingProbabilities) {
                sequenceFlowMissingProbability.Probability = GetCalculatedSequenceFlowProbability(totalMissingProbability, sequenceFlowMissingProbabilities.Count, count);
                sequenceFlowsProbabilities.Add(sequenceFlowMissingProbability);
                count = count + 1;
            }

            return sequenceFlowsProbabilities;
        }

        /// <summary>
        /// Each fraction is rounded to a whole percent before adding, so 0.333 counts as 33.
        /// Entries without a FloatingParameter in Items[0] add nothing.
        /// </summary>
        private int GetProbabilitySumatory(List<ElementParameters> foundElementParameter)
        {
            var sumatory = 0;

            foreach (var elementParameter in foundElementParameter) {
                if (elementParameter != null
                    && elementParameter.ControlParameters != null
                    && elementParameter.ControlParameters.Probability != null
                    && elementParameter.ControlParameters.Probability.Items.Count > 0
                    && elementParameter.ControlParameters.Probability.Items[0] is FloatingParameter) {
                        sumatory += (int)Math.Round((elementParameter.ControlParameters.Probability.Items[0] as FloatingParameter).Value * 100);
                }
            }

            return sumatory;
        }

        /// <summary>
        /// Unlike the remainder-filling variant, flows without parameters show "0" and rows keep
        /// the outgoing-flow order.
        /// </summary>
        private List<SequenceFlowProbabilityModel> GetModelAndFillNotFoundWithZero(ElementCollection<SequenceFlow> elementOutgoingSequenceFlows, List<ElementParameters> foundElementParameter)
        {
            var sequenceFlowsProbabilities = new List<SequenceFlowProbabilityModel>();

            foreach (var sequenceFlow in elementOutgoingSequenceFlows) {
                var sequenceFlowProbability = new SequenceFlowProbabilityModel();
                sequenceFlowProbability.Id = sequenceFlow.BpmnId;
                sequenceFlowProbability.DisplayText = GetDisplayText(sequenceFlow);

                var findElementParameter = foundElementParameter.Find(ep => ep.ElementRef.Equals(sequenceFlow.BpmnId));

                if (findElementParameter != null)
                    sequenceFlowProbability.Probability = GetSequenceFlowProbability(sequenceFlow.BpmnId, findElementParameter);
                else
                    sequenceFlowProbability.Probability = "0";

                sequenceFlowsProbabilities.Add(sequenceFlowProbability);
            }

            return sequenceFlowsProbabilities;
        }

        /// <summary>
        /// The position counter is 1-based, so the last flow is recognised and receives the
        /// rounding remainder.
        /// </summary>
        private List<SequenceFlowProbabilityModel> GetCalculatedSequenceFlowsModel(ElementCollection<SequenceFlow> elementOutgoingSequenceFlows)
        {
            var count = 1;
            var sequenceFlowsProbabilities = new List<SequenceFlowProbabilityModel>();

            foreach (var sequenceFlow in elementOutgoingSequenceFlows) {
                var sequenceFlowProbability = new SequenceFlowProbabilityModel();
                sequenceFlowProbability.Id = sequenceFlow.BpmnId;
                sequenceFlowProbability.DisplayText = GetDisplayText(sequenceFlow);
                // With three flows the values are 33, 33 and 100 − 66 = 34, so the total is always
                // exactly 100.
                sequenceFlowProbability.Probability = GetCalculatedSequenceFlowProbability(100, elementOutgoingSequenceFlows.Count, count);

                sequenceFlowsProbabilities.Add(sequenceFlowProbability);
                count = count + 1;
            }

            return sequenceFlowsProbabilities;
        }

        /// <summary>
        /// An unnamed flow is labelled with its target element's display name.
        /// </summary>
        private string GetDisplayText(SequenceFlow sequenceFlow)
        {
            var displayText = string.Empty;

            if (string.IsNullOrEmpty(sequenceFlow.DisplayName))
                displayText = sequenceFlow.Target.DisplayName;
            else
                displayText = sequenceFlow.DisplayName;

            return displayText;
        }

        /// <summary>
        /// Uses integer division. Every caller invokes this inside a loop over a non-empty list, so
        /// totalCount is at least 1. Example (100, 3, 3): the base share is 33 and the last
        /// position gets 100 − 33×2 = 34.
        /// </summary>
        private string GetCalculatedSequenceFlowProbability(int totalProbability, int totalCount, int currentCount)
        {
            var calculatedValue = totalProbability / totalCount;

            if (totalCount == currentCount)
                calculatedValue = totalProbability - (calculatedValue * (currentCount - 1));

            return calculatedValue.ToString();
        }

        /// <summary>
        /// Intended for full coverage. A flow with no matching parameter still gets a row, with an
        /// empty Probability string.
        /// </summary>
        private List<SequenceFlowProbabilityModel> GetSequenceFlowsModel(ElementCollection<SequenceFlow> elementOutgoingSequenceFlows, List<ElementParameters> scenarioElementsParameters)
        {
            var sequenceFlowsProbabilities = new List<SequenceFlowProbabilityModel>();

            foreach (var sequenceFlow in elementOutgoingSequenceFlows) {
                var sequenceFlowParameters = scenarioElementsParameters.Find(ep => ep.ElementRef.Equals(sequenceFlow.BpmnId));

                var sequenceFlowProbability = new SequenceFlowProbabilityModel {
                    Id = sequenceFlow.BpmnId,
                    DisplayText = GetDisplayText(sequenceFlow),
                    Probability = GetSequenceFlowProbability(sequenceFlow.BpmnId, sequenceFlowParameters)
                };
                sequenceFlowsProbabilities.Add(sequenceFlowProbability);
            }

            return sequenceFlowsProbabilities;
        }

        private List<ElementParameters> FindAllSequenceFlowReferences(ElementCollection<SequenceFlow> elementOutgoingSequenceFlows, List<ElementParameters> scenarioElementsParameters)
        {
            var foundElementParameter = new List<ElementParameters>();

            foreach (var sequenceFlow in elementOutgoingSequenceFlows) {
                var sequenceFlowParameter = scenarioElementsParameters.Find(ep => ep.ElementRef.Equals(sequenceFlow.BpmnId));

                if (sequenceFlowParameter != null)
                    foundElementParameter.Add(sequenceFlowParameter);
            }

            return foundElementParameter;
        }

        /// <summary>
        /// Returns the probability found on the element parameters
        /// </summary>
        /// <param name="elementBpmnId"></param>
        /// <param name="sequenceFlowParameters"></param>
        /// <returns></returns>
        private string GetSequenceFlowProbability(string elementBpmnId, ElementParameters sequenceFlowParameters)
        {
            var probability = string.Empty;

            // Every level is null-checked, so any missing piece gives an empty string rather than
            // an exception.
            if (sequenceFlowParameters != null
                && sequenceFlowParameters.ControlParameters != null
                && sequenceFlowParameters.ControlParameters.Probability != null
                && sequenceFlowParameters.ControlParameters.Probability.Items.Count > 0
                && sequenceFlowParameters.ControlParameters.Probability.Items[0] is FloatingParameter)
                probability = ConvertProbabilityValue((sequenceFlowParameters.ControlParameters.Probability.Items[0] as FloatingParameter).Value);

            return probability;
        }

        private string ConvertProbabilityValue(double probability)
        {
            // Math.Round's default rounds midpoints to even, so 0.125 becomes 12.5 and then "12",
            // while 0.335 gives about 33.5 and then "34".
            return ((int)Math.Round(probability * 100)).ToString();
        }
    }
}
