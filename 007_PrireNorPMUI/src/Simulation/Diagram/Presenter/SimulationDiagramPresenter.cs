using System.Collections.Generic;

using PrireNor.Commons.DependencyInjection;
using PrireNor.PM.UI.Controls.Common.MVP;
using PrireNor.PM.UI.Simulation.Diagram.PresentationModel;
using PrireNor.PM.UI.Simulation.Diagram.View;

using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.PM.BusinessEntities.Common;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.Interfaces;
using PrireNor.PM.BusinessLogic.Util.BPSim;
using Prirenor.Injection.Attributes;
using SimulationLevel = Prirenor.PM.BusinessEntities.Simulation.BPSim.SimulationLevel;

namespace PrireNor.PM.UI.Simulation.Diagram.Presenter
{
    /// <summary>
    /// Provides handy events of the presenter diagram in order to do simulation.
    /// </summary>
    internal class SimulationDiagramPresenter: AbstractPresenter<ISimulationDiagramViewInternal, SimulationDiagramPresentationModel, SimulationDiagramPresentationModelInternal, ISimulationDiagramPresenter, SimulationDiagramPresenter>, ISimulationDiagramPresenter
    {
        private ISimulationPreferences _simulationPreferences;
        private ISimulationUtilFacade _simulationUtilFacade;
        public SimulationDiagramPresenter(
            [Assisted]ISimulationDiagramViewInternal view,
            ISimulationPreferences simulationPreferences,
            ISimulationUtilFacade simulationUtilFacade)
            :base(view)
        {
            _simulationPreferences = simulationPreferences;
            _simulationUtilFacade = simulationUtilFacade;
        }

        protected override void DisposePresenter()
        {
            base.DisposePresenter();
        }

        #region iPresenter implementation
        public override void Initialize()
        {
            _presentationModel = new SimulationDiagramPresentationModelInternal();
        }

        public override void Refresh()
        {
            // The model must be regenerated before it is handed to the view, since RefreshView
            // reads these element states.
            GenerateElementsModel();
            _view.PresentationModelInternal = _presentationModel;

            _view.RefreshView();
        }
        #endregion

        /// <summary>
        /// Determines that a sequence flow is available
        /// </summary>
        /// <param name="sequenceFlow">Sequence flow</param>
        /// <returns>Returns if the sequence flow is enabled</returns>
        private bool IsEnableSequenceFlow(SequenceFlow sequenceFlow)
        {
            if (sequenceFlow.Source is BoundaryEvent)
            {
                // At the Start level, flows from boundary events are never editable.
                if (_simulationPreferences.SimulationLevel != SimulationLevel.Start)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Generates the elements model to the model.
        /// </summary>
        private void GenerateElementsModel()
        {
            // States are rebuilt from scratch on each refresh, so stale entries from a previous
            // level or context never survive.
            _presentationModel.ElementsState.Clear();

            // When a sub-process is in context, only its own flow elements get states; otherwise
            // every participant's process in the diagram is walked.
            if(_presentationModel.PublicModel.DiagramContext.SubProcess == null)
                this.GenerateElementsModel(_presentationModel.PublicModel.DiagramContext.Diagram);
            else
                this.GenerateElementsModel(_presentationModel.PublicModel.DiagramContext.SubProcess);
        }

        private void GenerateElementsModel(Collaboration diagram)
        {
            foreach (Participant participant in diagram.Participants)
            {
                ElementCollection<FlowElement> listElement = participant.Process.FlowElements;

                listElement.ForEach(e => { GenerateElementModel(e); });
            }

        }

        private void GenerateElementsModel(SubProcess subProcess)
        {
            subProcess.FlowElements.ForEach(e => { this.GenerateElementModel(e); });
        }

        ///<summary>
        /// Generates the element model to the model.
        ///</summary>
        private void GenerateElementModel(GraphicalElementBase element)
        {
            DiagramElementModel elementModel = new DiagramElementModel();

            // Determines the elements that are disallowed
            elementModel.IsEnabled = _simulationUtilFacade.IsElementValidForSimulationLevel(element, _presentationModel.PublicModel.DiagramContext, _simulationPreferences.SimulationLevel);

            // Determines that a flow node available for probailiy
            FlowNode flowNode = element as FlowNode;
            // Probability is only consulted when the simulation level has disallowed the node; an
            // enabled node keeps its hand cursor unchanged.
            if (flowNode != null && elementModel.IsEnabled == false) 
            {
                bool enabled = IsEnabledForProbability(flowNode);

                elementModel.IsEnabled = enabled;
                elementModel.HasHandCursor = enabled;
            }

            // Determines that a boundary event and association is enbled for the simulation level
            BoundaryEvent boundaryEvent = element as BoundaryEvent;
            if (boundaryEvent != null && _simulationPreferences.SimulationLevel != SimulationLevel.Start)
            {
                // Connectors are looked up in the whole diagram, even when a sub-process is being
                // shown, because associations may sit outside the sub-process.
                List<IConnectingObject> associations = BPMN20ModelUtil.GetElementConnectors(_presentationModel.PublicModel.DiagramContext.Diagram, boundaryEvent, false, true, ConnectingObjectType.Association);

                // Only a single attached Association is enabled; zero or several connectors leave
                // every association without a state entry.
                if (associations.Count == 1 && associations[0] is Association)
                {
                    DiagramElementModel associationModel =  new DiagramElementModel();
                    associationModel.IsEnabled = true;
                    associationModel.HasHandCursor = true;

                    // The association is registered under its own Id here, before the boundary
                    // event itself is added below, so an association reached from two boundary
                    // events would be added twice.
                    _presentationModel.ElementsState.Add(associations[0].Id, associationModel);
                }
            }

            // Determines that a sequence flow is valid to simulator
            SequenceFlow sequenceFlow = element as SequenceFlow;
            // For a sequence flow, the result overrides both the level check and the probability
            // check, so only flows leaving a boundary event outside the Start level stay enabled.
            if (sequenceFlow != null)
            {
                bool isEnable = this.IsEnableSequenceFlow(sequenceFlow);

                elementModel.IsEnabled = isEnable;
                elementModel.HasHandCursor = isEnable;
            }

            // Determines that a sub process element contains elements inside them
            SubProcess subProcess = element as SubProcess;
            // A sub-process with content is always enabled so it can be opened, overriding the
            // level and probability checks above; an empty one keeps the earlier result.
            if (subProcess != null && subProcess.FlowElements.Count > 0)
            {
                elementModel.IsEnabled = true;
                elementModel.HasHandCursor = true;
            }

            // Every element gets one entry keyed by its Id; Dictionary-style Add would throw if an
            // Id were already present, such as an association added earlier for a boundary event.
            _presentationModel.ElementsState.Add(element.Id, elementModel);
        }

        ///<summary>
        /// Determines that a flow node has current probability definition to be edit.
        ///</summary>
        ///<param name="element">Flow node</param>
        ///<returns>Determines that a flow node has current probability definition to be edit.</returns>
        public bool IsEnabledForProbability(GraphicalElementBase element)
        {
            return _simulationUtilFacade.IsElementEnabledForProbability(element);
        }
    }
}
