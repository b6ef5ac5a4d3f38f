/*
 * Decides, for an editing scope made of a collaboration and an optional subprocess, which element
 * types may be placed, whether a connector may join two elements, and which BPSim simulation
 * parameter groups an element may carry. The scope kind (none, top-level diagram, ordinary
 * subprocess or triggered-by-event subprocess) is derived again on every call from the Diagram and
 * SubProcess properties, and SubProcess wins when both are set. CanDock chooses a private rule
 * method by connector type, and several of these rules share AreInTheSameParticipant, which looks
 * elements up in Diagram by id. GetValidElementParameters and IsValid turn a parameter group into
 * a flag set of ElementParameterDefinitionType, where None means the group does not apply.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.BPMN20.Attributes;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using Prirenor.PM.BusinessEntities.Simulation.BPSim.Constants;
using PrireNor.PM.BusinessEntities.Util;
namespace PrireNor.PM.BusinessLogic.Runtime
{
    /// <summary>
    /// Holds the editing scope as two public settable properties and derives everything else from
    /// them on each call. The virtual members can be overridden by derived contexts.
    /// </summary>
    public class DiagramContext
    {
        #region Enums
        /// <summary>
        /// Scope kind computed by GetContextType. None means neither Diagram nor SubProcess is set,
        /// and IsValid then rejects every element type.
        /// </summary>
        private enum ContextType
        {
            /// <summary>
            /// Neither property is set.
            /// </summary>
            None,
            /// <summary>
            /// Only Diagram is set, so the top-level collaboration is being edited.
            /// </summary>
            Diagram,
            /// <summary>
            /// SubProcess is set and is not triggered by an event.
            /// </summary>
            SubProcess,
            /// <summary>
            /// SubProcess is set and its TriggeredByEvent is true.
            /// </summary>
            EventSubprocess,
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the diagram.
        /// </summary>
        /// <value>The diagram.</value>
        public Collaboration Diagram { get; set; }


        /// <summary>
        /// Gets or sets the sub process.
        /// </summary>
        /// <value>The sub process.</value>
        public SubProcess SubProcess { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates an empty context. GetContextType returns None until Diagram or SubProcess is
        /// assigned.
        /// </summary>
        public DiagramContext() : this(null, null) { }

        /// <summary>
        /// Context for the top-level collaboration with no subprocess.
        /// </summary>
        public DiagramContext(Collaboration diagram) : this(diagram, null)
        {
        }

        /// <summary>
        /// A non-null subProcess decides the scope kind, and it also makes AreInTheSameParticipant
        /// return true for every pair whatever the diagram holds.
        /// </summary>
        public DiagramContext(Collaboration diagram, SubProcess subProcess)
        {
            Diagram = diagram;
            SubProcess = subProcess;
        }

        #endregion


        #region Public methods
        /// <summary>
        /// Docking check used when a boundary event is involved. Associations are judged by
        /// CanDockBoundaryEvent and sequence flows by CanDockBoundaryEventSequenceFlow. Message
        /// flows and every other connector type give false. For sequence flows boundaryEvent is
        /// dereferenced, so it must not be null there.
        /// </summary>
        public bool CanDock(ConnectingObjectType connectingObjectType, BoundaryEvent boundaryEvent, GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            // At least one endpoint must be known. A single null endpoint is passed on, and the
            // rule methods skip every test that needs it.
            if (startElement == null && endElement == null)
            {
                return false;
            }

            switch (connectingObjectType)
            {
                case ConnectingObjectType.Association:
                    return CanDockBoundaryEvent(boundaryEvent, startElement, endElement);
                case ConnectingObjectType.SequenceFlow:
                    return CanDockBoundaryEventSequenceFlow(boundaryEvent, startElement, endElement);
            }
            // Message flows and any other connector type cannot touch a boundary event through
            // this overload.
            return false;
        }
        /// <summary>
        /// General docking check that sends sequence, association and message flows to their rule
        /// methods and refuses every other connector type. Both endpoints null give false here, so
        /// CanDockMessage's own true result for two null ends is not reached through this path.
        /// </summary>
        public virtual bool CanDock(ConnectingObjectType connectingObjectType, GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            if (startElement == null && endElement == null)
            {
                return false;
            }

            switch (connectingObjectType)
            {
                case ConnectingObjectType.SequenceFlow:
                    return CanDockSequenceFlow(startElement, endElement);
                case ConnectingObjectType.Association:
                    return CanDockAssociation(startElement, endElement);
                case ConnectingObjectType.MessageFlow:
                    return CanDockMessage(startElement, endElement);
            }
            return false;
        }

        /// <summary>
        /// Maps a BPSim parameter group to the flag set the element may carry. Each group except
        /// Priority has a singular and a plural enum member, and both are handled alike.
        /// </summary>
        public ElementParameterDefinitionType GetValidElementParameters(ElementParameterType elementParameterType, GraphicalElementBase element)
        {
            switch (elementParameterType)
            {
                case ElementParameterType.Time:
                case ElementParameterType.TimeParameters:
                    return GetValidTimeParameters(element);
                case ElementParameterType.Control:
                case ElementParameterType.ControlParameters:
                    return GetValidControlParameters(element);
                case ElementParameterType.Cost:
                case ElementParameterType.CostParameters:
                    return GetValidCostParameters(element);
                case ElementParameterType.Priority:
                    return GetValidPriorityParameters(element);
                case ElementParameterType.Resource:
                case ElementParameterType.ResourceParameters:
                    return GetValidResourcesParameters(element);
            }

            // Instance and any group not named above have no flag set here. IsValid handles
            // Instance separately.
            return ElementParameterDefinitionType.None;
        }

        /// <summary>
        /// Decides whether an element type may be placed in the current scope. The scope kind comes
        /// from GetContextType, and the descriptor's Options flags add further conditions for some
        /// types. elementType is dereferenced only after the None test, so a null descriptor throws
        /// once a scope is set.
        /// </summary>
        public virtual bool IsValid(ElementDescriptor elementType)
        {
            ContextType contextType = GetContextType();

            // With no diagram and no subprocess nothing can be placed, not even a Collaboration.
            if (contextType == ContextType.None)
            {
                return false;
            }
            switch (elementType.Type)
            {
                case ElementType.Collaboration:
                {
                    return true;
                }
                // Pools, message starts and timer starts belong only at the top level. Inside any
                // subprocess they are refused.
                case ElementType.Participant:
                case ElementType.MessageStart:
                case ElementType.TimerStart:
                {
                    return contextType == ContextType.Diagram;
                }
                // These intermediate events are allowed in every scope other than None, whatever
                // their option flags.
                case ElementType.TimerIntermediate:
                case ElementType.MultipleIntermediate:
                case ElementType.NoneIntermediate:
                case ElementType.LinkIntermediate:
                case ElementType.SignalIntermediate:
                case ElementType.ConditionalIntermediate:
                {
                    return true;
                }
                // Subprocesses may be nested in any scope.
                case ElementType.SubProcess:
                {
                    return true;
                }
                case ElementType.MessageIntermediate:
                {
                    // A message boundary event is never allowed in an event subprocess. Elsewhere
                    // it needs IntermediateEventBoundary clear.
                    if (contextType == ContextType.EventSubprocess)
                    {
                        return false;
                    }
                    // For example, outside an event subprocess, Options set to
                    // IntermediateEventBoundary alone give a nonzero masked value, so the result
                    // is false.
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == 0;
                }
                case ElementType.ErrorIntermediate:
                {
                    // This is the reverse of the message boundary case: inside an event subprocess
                    // these are always allowed whatever the options. Elsewhere IntermediateEventBoundary
                    // must be clear.
                    if (contextType == ContextType.EventSubprocess)
                    {
                        return true;
                    }
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == 0;
                }
                case ElementType.ParallelMultipleIntermediate:
                {
                    // These are only allowed inside an event subprocess, and even there they need
                    // IntermediateEventBoundary clear.
                    if (contextType != ContextType.EventSubprocess)
                    {
                        return false;
                    }
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == 0;
                }
                // Unlike the cases around it, this one never reads the scope kind. Only the
                // descriptor's flags count, so it can pass in the top-level diagram when
                // EventSubProcess is flagged.
                case ElementType.CompensationIntermediate:
                {
                    // Both rules must hold: EventSubProcess set and IntermediateEventBoundary clear.
                    return (elementType.Options & (ElementTypeOptions.EventSubProcess)) == ElementTypeOptions.EventSubProcess &&
                        (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == 0;
                }
                case ElementType.NoneStart:
                case ElementType.MultipleStart:
                {
                    // The element is rejected only when IntermediateEventBoundary is set without
                    // IsNonInterruptingEvent. For example, IntermediateEventBoundary alone gives false,
                    // IntermediateEventBoundary|IsNonInterruptingEvent gives true, and no flags give true.
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) !=
                        ElementTypeOptions.IntermediateEventBoundary ||
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent;
                }
                // Parallel, event-based and inclusive gateways are refused when EventSubProcess is
                // flagged. Otherwise they follow the same boundary and non-interrupting rule as
                // the none and multiple starts. For example,
                // EventSubProcess|IsNonInterruptingEvent gives false at the first test.
                case ElementType.ParallelGateway:
                case ElementType.EventBasedGateway:
                case ElementType.EventBasedGatewayExclusive:
                case ElementType.EventBasedGatewayParallel:
                case ElementType.InclusiveGateway:
                {
                    if ((elementType.Options & ElementTypeOptions.EventSubProcess) ==
                        ElementTypeOptions.EventSubProcess)
                    {
                        return false;
                    }
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) !=
                        ElementTypeOptions.IntermediateEventBoundary ||
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent;
                }
                // The exclusive gateway is refused under TransactionSubProcess rather than
                // EventSubProcess, and then it follows the same boundary and non-interrupting
                // rule. For example, EventSubProcess alone gives true.
                case ElementType.ExclusiveGateway:
                {
                    if ((elementType.Options & ElementTypeOptions.TransactionSubProcess) ==
                        ElementTypeOptions.TransactionSubProcess)
                    {
                        return false;
                    }
                    return (elementType.Options & ElementTypeOptions.IntermediateEventBoundary) !=
                        ElementTypeOptions.IntermediateEventBoundary ||
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent;
                }
                case ElementType.ComplexGateway:
                {
                    // The complex gateway is rejected if either IntermediateEventBoundary or
                    // IsNonInterruptingEvent is set. It is accepted only when both are clear.
                    if ((elementType.Options & ElementTypeOptions.IntermediateEventBoundary) ==
                        ElementTypeOptions.IntermediateEventBoundary ||
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent)
                    {
                        return false;
                    }
                    return true;
                }
                case ElementType.DataInput:
                case ElementType.DataOutput:
                {
                    // Each exclusion returns false at once, so the order of the two flag tests
                    // does not change the result.
                    if ((elementType.Options & ElementTypeOptions.TransactionSubProcess) ==
                        ElementTypeOptions.TransactionSubProcess)
                    {
                        return false;
                    }

                    if ((elementType.Options & ElementTypeOptions.EventSubProcess) ==
                        ElementTypeOptions.EventSubProcess)
                    {
                        return false;
                    }

                    // After TransactionSubProcess and EventSubProcess have been excluded, file elements
                    // need IsNonInterruptingEvent set and IntermediateEventBoundary clear. For example,
                    // IsNonInterruptingEvent alone gives true, and no flags gives false.
                    if ((elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == 0 &&
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent)
                    {
                        return true;
                    }
                    return false;
                }
                // For example, EventSubProcess|IntermediateEventBoundary is refused at the second
                // test, even though EventSubProcess would satisfy the final test.
                case ElementType.ServiceTask:
                {
                    if ((elementType.Options & ElementTypeOptions.TransactionSubProcess) ==
                        ElementTypeOptions.TransactionSubProcess)
                    {
                        return false;
                    }

                    if ((elementType.Options & ElementTypeOptions.IntermediateEventBoundary) ==
                        ElementTypeOptions.IntermediateEventBoundary)
                    {
                        return false;
                    }

                    // A service task needs EventSubProcess or IsNonInterruptingEvent, and it must not
                    // have TransactionSubProcess or IntermediateEventBoundary.
                    if ((elementType.Options & ElementTypeOptions.EventSubProcess) ==
                        ElementTypeOptions.EventSubProcess ||
                        (elementType.Options & ElementTypeOptions.IsNonInterruptingEvent) ==
                        ElementTypeOptions.IsNonInterruptingEvent)
                    {
                        return true;
                    }
                    return false;
                }
                // Plain task kinds and collapsed elements are allowed in every scope other than
                // None.
                case ElementType.AbstractTask:
                case ElementType.BusinessRuleTask:
                case ElementType.ManualTask:
                case ElementType.ScriptTask:
                case ElementType.SendTask:
                case ElementType.ReceiveTask:
                case ElementType.Collapsed:
                {
                    return true;
                }
                // These end events are allowed everywhere, unlike the error and compensation ends
                // below.
                case ElementType.NoneEnd:
                case ElementType.MessageEnd:
                case ElementType.TerminateEnd:
                {
                    return true;
                }
                // Error and compensation ends are refused only inside a triggered-by-event
                // subprocess. Ordinary subprocesses and the diagram accept them.
                case ElementType.ErrorEnd:
                case ElementType.CompensationEnd:
                {
                    if (contextType == ContextType.EventSubprocess)
                    {
                        return false;
                    }
                    return true;
                }
                // Artifacts and data references have no scope rule.
                case ElementType.TextAnnotation:
                case ElementType.Group:
                case ElementType.DataObject:
                case ElementType.DataStoreReference:
                case ElementType.DataObjectReference:
                {
                    return true;
                }
                // Lanes, like participants, may only be placed at the top level.
                case ElementType.Lane:
                {
                    return contextType == ContextType.Diagram;
                }
                case ElementType.CallActivity:
                {
                    return true;
                }
                // Connector element types are always accepted here. Whether a given connector may
                // join two elements is decided by CanDock.
                case ElementType.MessageFlow:
                case ElementType.SequenceFlow:
                case ElementType.Association:
                {
                    return true;
                }
            }
            // Any ElementType not named in the switch is rejected.
            return false;
        }

        /// <summary>
        /// Checks one parameter group for an element. Instance is judged by
        /// ArePropertyParametersValid. Every other group is valid when GetValidElementParameters
        /// returns a non-empty flag set, so any group given flags there is also valid here.
        /// </summary>
        public virtual bool IsValid(ElementParameterType elementParameterType, GraphicalElementBase element)
        {
            if (elementParameterType == ElementParameterType.Instance)
            {
                return ArePropertyParametersValid(element);
            }
            else
            {
                ElementParameterDefinitionType dataType = GetValidElementParameters(elementParameterType, element);
                return dataType != ElementParameterDefinitionType.None;
            }
        }

        /// <summary>
        /// Returns false only for text annotations, groups and lanes, and true for every other
        /// descriptor type. Unlike IsValid it ignores the scope kind and the option flags.
        /// </summary>
        public virtual bool MustShowProperties(ElementDescriptor elementType)
        {
            switch (elementType.Type)
            {
                case ElementType.TextAnnotation:
                case ElementType.Group:
                case ElementType.Lane:
                    {
                        return false;
                    }
            }

            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Instance parameters apply to events, activities and gateways, tested by runtime type in
        /// that order. Any other element falls through to an ElementType test. A null element
        /// passes none of the type tests and is then dereferenced, so element must not be null.
        /// </summary>
        private bool ArePropertyParametersValid(GraphicalElementBase element)
        {
            if (element is Event)
            {
                return true;
            }
            else if (element is Activity)
            {
                return true;
            }
            else if (element is Gateway)
            {
                return true;
            }
            else if (element.ElementType == ElementType.CallActivity ||
                element.ElementType == ElementType.CallActivity)
            {
                //Collaborative subprocess
                return true;
            }
            return false;
        }
        /// <summary>
        /// Time parameters apply to tasks, to subprocesses with no inner flow elements and to call
        /// activities with no called element reference. This is the negation of
        /// HasDetailedDecomposition for those two kinds. Every other element, null included, gives
        /// false.
        /// </summary>
        private bool AreTimeParametersValid(GraphicalElementBase element)
        {
            if (element is Task)
            {
                return true;
            }
            else if (element is SubProcess)
            {
                // For example, an empty subprocess (Count 0) accepts time parameters, while one
                // holding a single task does not.
                return ((SubProcess)element).FlowElements.Count == 0;
            }
            else if (element is CallActivity)
            {
                return ((CallActivity)element).CalledElementRef == null;
            }

            return false;
        }

        /// <summary>
        /// Derives the scope kind from the two properties on every call. SubProcess wins over
        /// Diagram, so a context with both set is a subprocess scope, and TriggeredByEvent then
        /// separates event subprocesses from ordinary ones.
        /// </summary>
        private ContextType GetContextType()
        {
            ContextType contextType = ContextType.None;
            if (SubProcess != null)
            {
                contextType = SubProcess.TriggeredByEvent ? ContextType.EventSubprocess :
                    ContextType.SubProcess;
            }
            else if (Diagram != null)
            {
                contextType = ContextType.Diagram;
            }
            return contextType;
        }
        /// <summary>
        /// Sequence flow rule. The tests run in this order: both known ends share a participant,
        /// neither end is a triggered-by-event subprocess, the start is a flow node but not an end
        /// event, a boundary-event start reaches only activities (and a compensation one reaches
        /// only transaction subprocesses among subprocesses), and the end is a flow node but not a
        /// start event. A null endpoint skips every test that needs it, so a flow with one end
        /// known can pass.
        /// </summary>
        private bool CanDockSequenceFlow(GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            // Participant membership is tested only when both ends are known. A flow across pools
            // is refused here, and CanDockMessage requires the opposite.
            if (startElement != null && endElement != null)
            {
                if (!AreInTheSameParticipant(startElement, endElement))
                {
                    return false;
                }
            }
            if (startElement != null)
            {
                if (startElement.ElementType == ElementType.SubProcess)
                {
                    //I can not create a flow from a triggered-by-event subprocess
                    SubProcess elementAsSubprocess = (SubProcess)startElement;
                    if (elementAsSubprocess.TriggeredByEvent)
                    {
                        return false;
                    }
                }
            }
            if (endElement != null)
            {
                if (endElement.ElementType == ElementType.SubProcess)
                {
                    //I can not create a flow to a triggered-by-event subprocess
                    SubProcess elementAsSubprocess = (SubProcess)endElement;
                    if (elementAsSubprocess.TriggeredByEvent)
                    {
                        return false;
                    }
                }
            }
            if (startElement != null)
            {
                // Anything that is not a FlowNode is refused as a source.
                if (startElement is FlowNode == false)
                {
                    return false;
                }
                else
                {
                    EndEvent endEvent = startElement as EndEvent;
                    if (endEvent != null)
                    {
                        return false;
                    }

                    BoundaryEvent boundaryEvent = startElement as BoundaryEvent;
                    // A boundary-event source may only reach an activity. When endElement is still
                    // null, the boundary event is accepted as a source.
                    if (boundaryEvent != null)
                    {
                        if (endElement != null)
                        {
                            if (endElement is Activity == false)
                            {
                                return false;
                            }
                            else if (boundaryEvent.EventDefinitions.EventDefinitionType == EventDefinitionType.CompensateEventDefinition &&
                               endElement.ElementType == ElementType.SubProcess)
                            {
                                // The cast relies on ElementType SubProcess being carried only by
                                // SubProcess instances. For example, a compensation boundary event
                                // reaching an ordinary subprocess gives false, while one reaching
                                // a task passes.
                                SubProcess elementAsSubprocess = (SubProcess)endElement;
                                if (elementAsSubprocess.SubProcessType != SubProcessType.Transaction)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            if (endElement != null)
            {
                if (endElement is FlowNode == false)
                {
                    return false;
                }
                else
                {
                    // A start event cannot receive a sequence flow. This matches the end-event
                    // test on the source.
                    StartEvent startEvent = endElement as StartEvent;
                    if (startEvent != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sequence flow rule for the boundary-event overload. Known ends must share a participant,
        /// and a compensation boundaryEvent may only reach a transaction subprocess among
        /// subprocesses. When startElement is itself a boundary event, any event other than a start
        /// event and any gateway are accepted at once. Every other case is decided by
        /// CanDockBoundaryEvent.
        /// </summary>
        private bool CanDockBoundaryEventSequenceFlow(BoundaryEvent boundaryEvent, GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            BoundaryEvent startBoundaryEvent = startElement as BoundaryEvent;
            FlowNode endFlowNodeElement = endElement as FlowNode;

            if (startElement != null && endElement != null)
            {
                if (!AreInTheSameParticipant(startElement, endElement))
                {
                    return false;
                }
            }
            // The compensation test reads the definition of boundaryEvent, not of startElement, so
            // it applies whatever element the flow starts from.
            if (boundaryEvent.EventDefinitions.EventDefinitionType == EventDefinitionType.CompensateEventDefinition && endElement != null &&
                endElement.ElementType == ElementType.SubProcess)
            {
                SubProcess elementAsSubprocess = (SubProcess)endElement;
                if (elementAsSubprocess.SubProcessType != SubProcessType.Transaction)
                {
                    return false;
                }
            }
            if (startBoundaryEvent != null)
            {
                Event endEvent = endFlowNodeElement as Event;
                if (endEvent != null)
                {
                    // For example, a boundary event joined to an intermediate catch event or an
                    // end event gives true, and joined to a start event gives false.
                    if (endEvent.EventType == EventType.StartEvent)
                    {
                        //I can not select an start event
                        return false;
                    }
                    return true;
                }
                else if (endFlowNodeElement != null)
                {
                    if (endFlowNodeElement.FlowNodeType == FlowNodeType.Gateway)
                    {
                        return true;
                    }
                }
            }
            // Other pairs, such as a boundary-event start with an activity end or a start that is
            // not a boundary event, fall back to the association rule.
            bool docked = this.CanDockBoundaryEvent(boundaryEvent, startElement, endElement);
            if (!docked)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Association rule when a boundary event is involved. If startElement is a boundary event,
        /// the result is true only when the end is an activity that is not a triggered-by-event
        /// subprocess. Otherwise the result is true when the start is an activity that is not a
        /// triggered-by-event subprocess. When neither branch accepts, the result is false.
        /// </summary>
        private bool CanDockBoundaryEvent(BoundaryEvent boundaryEvent, GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            FlowNode startFlowNodeElement = startElement as FlowNode;
            FlowNode endFlowNodeElement = endElement as FlowNode;
            BoundaryEvent startBoundaryEvent = startElement as BoundaryEvent;
            if (startBoundaryEvent != null)
            {

                //I can only draw flows between activities
                if (endFlowNodeElement != null &&
                    endFlowNodeElement.FlowNodeType == FlowNodeType.Activity)
                {
                    SubProcess endAsSubprocess = endElement as SubProcess;
                    if ((endAsSubprocess != null) && endAsSubprocess.TriggeredByEvent)
                    {
                        //Boundary events can not be flows to TriggeredByEvent subprocesses
                        return false;
                    }
                    return true;
                }
                return false;
            }
            else
            {
                // For a start that is not a boundary event, an activity source is enough and the
                // end is not inspected.
                if (startFlowNodeElement != null &&
                    startFlowNodeElement.FlowNodeType == FlowNodeType.Activity)
                {
                    SubProcess startAsSubprocess = startElement as SubProcess;
                    if ((startAsSubprocess != null) && startAsSubprocess.TriggeredByEvent)
                    {
                        //TriggeredByEvent subprocesses can not be flows from nor to boundary events
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (endFlowNodeElement != null &&
                        endFlowNodeElement.FlowNodeType == FlowNodeType.Activity)
                    {
                        SubProcess endAsSubprocess = endElement as SubProcess;
                        if ((endAsSubprocess != null) && endAsSubprocess.TriggeredByEvent)
                        {
                            //Boundary events can not be flows to TriggeredByEvent subprocesses
                            return false;
                        }
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Association rule without a boundary-event argument. A triggered-by-event subprocess may
        /// never be the source. With one end known, that end must pass
        /// CanConnectElementWithAssociation. With both known, a boundary-event start needs an
        /// activity end that is not a triggered-by-event subprocess. Otherwise one side must be
        /// associable and the other item-aware or an artifact.
        /// </summary>
        private bool CanDockAssociation(GraphicalElementBase startElement, GraphicalElementBase endElement)
        {
            if (startElement != null)
            {
                if (startElement.ElementType == ElementType.SubProcess)
                {
                    //I can not create a flow from a triggered-by-event subprocess
                    SubProcess elementAsSubprocess = (SubProcess)startElement;
                    if (elementAsSubprocess.TriggeredByEvent)
                    {
                        return false;
                    }
                }
            }
            // With only one end chosen, that end alone decides.
            if (startElement == null && endElement != null)
            {
                return CanConnectElementWithAssociation(endElement);
            }

            if (startElement != null && endElement == null)
            {
                return CanConnectElementWithAssociation(startElement);
            }

            if (startElement != null && endElement != null)
            {
                BoundaryEvent startBoundaryEvent = startElement as BoundaryEvent;
                FlowNode endFlowNodeElement = endElement as FlowNode;
                if (startBoundaryEvent != null)
                {
                    if (endFlowNodeElement != null &&
                        endFlowNodeElement.FlowNodeType == FlowNodeType.Activity)
                    {
                        SubProcess endAsSubprocess = endFlowNodeElement as SubProcess;
                        if ((endAsSubprocess != null) && endAsSubprocess.TriggeredByEvent)
                        {
                            //Boundary events can not be flows to TriggeredByEvent subprocesses
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
                // First the start is tried as the associable side, with an end that is item-aware
                // or an artifact. For example, a task start with an artifact end gives true, and a
                // throw event start with an item-aware end gives false.
                bool canConnectStartElementWithAssociation = CanConnectElementWithAssociation(startElement);
                if(!canConnectStartElementWithAssociation)
                {
                    return false;
                }
                else if (canConnectStartElementWithAssociation)
                {
                    if ((endElement is IItemAwareElement || endElement is Artifact))
                    {
                        if (startElement is ThrowEvent)
                        {
                            return false;
                        }
                        // A connector start, such as a sequence flow between activities, may be
                        // joined to an item-aware element but not to an artifact.
                        var connectingObject = startElement as IConnectingObject;
                        if (connectingObject != null)
                        {
                            var isArtifact = endElement as Artifact;
                            if (isArtifact != null)
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
                // If the start-side test did not decide, the roles are swapped, and catch events
                // are refused as ends. A start that failed CanConnectElementWithAssociation has
                // already returned false, so this step runs only when the end was neither
                // item-aware nor an artifact.
                bool canConnectEndElementWithAssociation = CanConnectElementWithAssociation(endElement);
                if (!canConnectEndElementWithAssociation)
                {
                    return false;
                }
                else if (canConnectEndElementWithAssociation)
                {
                    if ((startElement is IItemAwareElement || startElement is Artifact))
                    {
                        var isCatchEvent = endElement as CatchEvent;
                        if (isCatchEvent != null)
                        {
                            return false;
                        }

                        var connectingObject = endElement as IConnectingObject;
                        if (connectingObject != null)
                        {
                            var isArtifact = startElement as Artifact;
                            if (isArtifact != null)
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
                // Both ends are known but neither pairing matched.
                return false;
            }
            else if (startElement == null || endElement == null)
            {
                // Reached only when both ends are null, since the one-null cases returned above.
                // The public CanDock filters that case out before calling.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Message flow rule, the opposite of the sequence flow rule on pools. Known ends must lie
        /// in different participants, each end must be a participant or a flow element, the source
        /// must be able to send a message and the target to receive one.
        /// </summary>
        private bool CanDockMessage(GraphicalElementBase startElement, GraphicalElementBase endElement)
        {

            if (startElement == null && endElement == null)
            {
                return true;
            }
            if (startElement != null && endElement != null)
            {
                // AreInTheSameParticipant returns true whenever SubProcess is set, so every
                // message flow with both ends known is refused in a subprocess scope.
                if (AreInTheSameParticipant(startElement, endElement))
                {
                    return false;
                }
            }
            if (startElement != null)
            {
                // Artifacts and any other element that is neither a participant nor a flow element
                // can never be a message flow end.
                if (startElement is Participant == false && startElement is FlowElement == false)
                {
                    return false;
                }
            }
            if (endElement != null)
            {
                if (endElement is Participant == false && endElement is FlowElement == false)
                {
                    return false;
                }
            }
            if (startElement != null && endElement == null)
            {
                return CanDockStartElementWithMessage(startElement);
            }
            else if (startElement == null && endElement != null)
            {
                return CandDockEndElementWithMessage(endElement);
            }
            else if (startElement != null && endElement != null)
            {
                // Both directional tests must pass. For example, a send task to a receive task
                // passes both, while a receive task as the source fails the first.
                return CanDockStartElementWithMessage(startElement) &&
                    CandDockEndElementWithMessage(endElement);
            }
            return false;
        }
        /// <summary>
        /// Looks up both elements in Diagram by id and compares the participants reported through
        /// the ref argument of BPMN20ModelUtil.GetElement. A participant element counts as its own
        /// container. In a subprocess scope every pair counts as sharing a participant. When either
        /// participant stays null the result is false. The returned elements are dereferenced
        /// without a null test, so both ids are expected to resolve.
        /// </summary>
        private bool AreInTheSameParticipant(GraphicalElementBase source, GraphicalElementBase target)
        {
            if (SubProcess != null)
            {
                return true;
            }
            if (source != null && target != null)
            {
                Participant participant = null;
                Participant targetParticipant = null;
                GraphicalElementBase sourceElement = BPMN20ModelUtil.GetElement(Diagram, source.Id,
                    ref participant);
                GraphicalElementBase targetElement = BPMN20ModelUtil.GetElement(Diagram, target.Id,
                    ref targetParticipant);
                if (participant == null && sourceElement.ElementType == ElementType.Participant)
                {
                    participant = (Participant)sourceElement;
                }
                if (targetParticipant == null && targetElement.ElementType == ElementType.Participant)
                {
                    targetParticipant = (Participant)targetElement;
                }
                if (participant != null && targetParticipant != null)
                {
                    Guid participantId = participant.Id;
                    // Equal Guids give equal strings, so a zero comparison means the same
                    // participant.
                    if (participantId.ToString().CompareTo(targetParticipant.Id.ToString()) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A message can leave an event only if it is an end or intermediate throw event with a
        /// message definition. It can leave any activity or participant except a receive task.
        /// Every other element gives false.
        /// </summary>
        private bool CanDockStartElementWithMessage(GraphicalElementBase startElement)
        {
            Event startEvent = startElement as Event;
            if (startEvent != null)
            {
                if (startEvent.EventType == EventType.EndEvent ||
                    startEvent.EventType == EventType.IntermediateThrow)
                {
                    if (
                        startEvent.EventDefinitions.EventDefinitionType == EventDefinitionType.MessageEventDefinition)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (startElement is Activity || startElement is Participant)
            {
                Task task = startElement as Task;
                if (task != null && task.TaskType == TaskType.Receive)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Target-side counterpart: a message can reach a start or intermediate catch event with a
        /// message definition, or any activity or participant except a send task.
        /// </summary>
        private bool CandDockEndElementWithMessage(GraphicalElementBase endElement)
        {
            Event endEvent = endElement as Event;
            if (endEvent != null)
            {
                if (endEvent.EventType == EventType.StartEvent ||
                    endEvent.EventType == EventType.IntermediateCatch)
                {
                    if (endEvent.EventDefinitions.EventDefinitionType ==
                        EventDefinitionType.MessageEventDefinition)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (endElement is Activity || endElement is Participant)
            {
                Task task = endElement as Task;
                if (task != null && task.TaskType == TaskType.Send)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether one element may be an end of an association. Gateways are refused. A
        /// connector qualifies only as a sequence flow joining two activities. Other flow elements
        /// qualify unless they are triggered-by-event subprocesses. An element that is not a flow
        /// element qualifies only as an artifact other than a group, and null gives false.
        /// </summary>
        private bool CanConnectElementWithAssociation(GraphicalElementBase element)
        {
            FlowElement flowElement = element as FlowElement;
            if (flowElement != null)
            {
                Gateway gatewayElement = flowElement as Gateway;
                if (gatewayElement != null)
                {
                    return false;
                }
                else
                {
                    IConnectingObject connectingObject = flowElement as IConnectingObject;
                    if (connectingObject != null)
                    {
                        // For example, a sequence flow from a task to a subprocess qualifies,
                        // while one from a start event to a task does not because its source is
                        // not an activity.
                        if (connectingObject.ConnectingObjectType == ConnectingObjectType.SequenceFlow)
                        {
                            FlowNode targetFlowNode = connectingObject.Target as FlowNode;
                            FlowNode sourceFlowNode = connectingObject.Source as FlowNode;
                            if (targetFlowNode != null && targetFlowNode.FlowNodeType == FlowNodeType.Activity &&
                                sourceFlowNode != null && sourceFlowNode.FlowNodeType == FlowNodeType.Activity)
                            {
                                return true;
                            }
                        }
                        return false;
                    }
                    else
                    {
                        FlowNode flowNode = element as FlowNode;
                        if (flowNode != null && flowNode.FlowNodeType == FlowNodeType.Activity)
                        {
                            SubProcess subprocess = flowNode as SubProcess;
                            if (subprocess != null)
                            {
                                if (subprocess.TriggeredByEvent == true)
                                {
                                    return false;
                                }
                            }
                        }
                        return true;
                    }

                }
            }
            else
            {
                Artifact artifact = element as Artifact;
                if (artifact != null)
                {
                    if (artifact.ArtifactType == ArtifactType.Group)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Incoming sequence flows of an element. They are searched in the subprocess when one is
        /// set, otherwise in the whole diagram.
        /// </summary>
        private List<IConnectingObject> GetInSequenceFlows(GraphicalElementBase element)
        {
            if (SubProcess != null)
            {
                return BPMN20ModelUtil.GetElementConnectors(SubProcess, element,
                                                                         true, false, true,
                                                                         BusinessEntities.BPMN20.ConnectingObjectType.
                                                                             SequenceFlow);
            }
            return BPMN20ModelUtil.GetElementConnectors(Diagram, element,
                                                                     true, false,
                                                                     BusinessEntities.BPMN20.ConnectingObjectType.
                                                                         SequenceFlow);
        }
        /// <summary>
        /// Outgoing counterpart of GetInSequenceFlows. It uses the same choice of scope, with the
        /// first two flags swapped.
        /// </summary>
        private List<IConnectingObject> GetOutSequenceFlows(GraphicalElementBase element)
        {
            if (SubProcess != null)
            {
                return BPMN20ModelUtil.GetElementConnectors(SubProcess, element,
                                                                         false, true, true,
                                                                         BusinessEntities.BPMN20.ConnectingObjectType.
                                                                             SequenceFlow);
            }
            return BPMN20ModelUtil.GetElementConnectors(Diagram, element,
                                                                     false, true,
                                                                     BusinessEntities.BPMN20.ConnectingObjectType.
                                                                         SequenceFlow);
        }

        /// <summary>
        /// Control parameters by element kind, tested in order: start events, intermediate catch
        /// events, boundary events, activities with no incoming flows, gateways with no incoming
        /// flows, event-based gateways, then sequence flows. The first match returns, and an
        /// element matching none gets None.
        /// </summary>
        private ElementParameterDefinitionType GetValidControlParameters(GraphicalElementBase element)
        {
            bool isIntoEventSubProcess = IsIntoEventSubProcess();
            // A start event always gets TriggerCount and InterTriggerTimer. Inside a
            // triggered-by-event subprocess, Probability and Condition are added.
            if (element is StartEvent)
            {
                if (isIntoEventSubProcess)
                {
                    return ElementParameterDefinitionType.TriggerCount |
                        ElementParameterDefinitionType.InterTriggerTimer |
                        ElementParameterDefinitionType.Probability |
                        ElementParameterDefinitionType.Condition;
                }
                return ElementParameterDefinitionType.TriggerCount |
                    ElementParameterDefinitionType.InterTriggerTimer;
            }

            // Intermediate catch events and boundary events only count triggers.
            IntermediateCatchEvent intermediateCatchEvent = element as IntermediateCatchEvent;
            if (intermediateCatchEvent != null)
            {
                return ElementParameterDefinitionType.TriggerCount;
            }

            BoundaryEvent boundaryEvent = element as BoundaryEvent;
            if (boundaryEvent != null)
            {
                return ElementParameterDefinitionType.TriggerCount;
            }

            Activity activityElement = element as Activity;
            // Only activities with an empty IncomingSequenceFlows list are considered here. Other
            // activities fall through to the later tests.
            if (activityElement != null && ActivityHasNoIncomingSecuenceFlows(activityElement))
            {

                bool isEventSubprocess = IsEventSubProcess(activityElement);
                // Activities with a detailed decomposition fall through to the later tests. An
                // event subprocess without one gets the full trigger and branching set.
                if (!HasDetailedDecomposition(activityElement))
                {
                    if (isEventSubprocess)
                    {
                        return ElementParameterDefinitionType.TriggerCount |
                            ElementParameterDefinitionType.InterTriggerTimer |
                            ElementParameterDefinitionType.Probability |
                            ElementParameterDefinitionType.Condition;
                    }
                    // The model search can report flows that the activity's own list lacks. For
                    // example, an empty IncomingSequenceFlows list with one connector found in the
                    // model gives TriggerCount alone.
                    List<IConnectingObject> inSequenceFlows = GetInSequenceFlows(activityElement);
                    if (inSequenceFlows.Count == 0)
                    {
                        return ElementParameterDefinitionType.TriggerCount |
                            ElementParameterDefinitionType.InterTriggerTimer;
                    }
                    return ElementParameterDefinitionType.TriggerCount;
                }
            }

            Gateway gatewayElement = element as Gateway;
            // Gateways whose GatewayType is EventBased skip this test, and the next one handles
            // event-based gateways.
            if (gatewayElement != null && gatewayElement.GatewayType != GatewayType.EventBased)
            {
                if (GetInSequenceFlows(gatewayElement).Count == 0)
                {
                    return
                        ElementParameterDefinitionType.TriggerCount |
                        ElementParameterDefinitionType.InterTriggerTimer;
                }
            }

            // An event-based gateway with no incoming flows in the scope also gets Probability and
            // Condition. One with incoming flows gets nothing here and falls through.
            EventBasedGateway eventBasedGatewayElement = element as EventBasedGateway;
            if (eventBasedGatewayElement != null)
            {
                if (GetInSequenceFlows(eventBasedGatewayElement).Count == 0)
                {
                    return
                        ElementParameterDefinitionType.TriggerCount |
                        ElementParameterDefinitionType.InterTriggerTimer |
                        ElementParameterDefinitionType.Probability |
                        ElementParameterDefinitionType.Condition;
                }
            }

            SequenceFlow flowElement = element as SequenceFlow;
            // Sequence flows get branching parameters unless their source is an event-based
            // gateway. For example, a flow leaving an exclusive gateway gives
            // Probability|Condition, while one leaving an event-based gateway gives None.
            if (flowElement != null && !(flowElement.Source is EventBasedGateway))
            {
                return ElementParameterDefinitionType.Probability |
                    ElementParameterDefinitionType.Condition;
            }
            return ElementParameterDefinitionType.None;
        }
        /// <summary>
        /// Reads the activity's own incoming list, unlike GetInSequenceFlows, which searches the
        /// diagram or subprocess.
        /// </summary>
        private bool ActivityHasNoIncomingSecuenceFlows(Activity activity)
        {
            return activity.IncomingSequenceFlows.Count == 0;
        }

        /// <summary>
        /// Every activity can carry fixed and unit costs. Every other element gets None.
        /// </summary>
        private ElementParameterDefinitionType GetValidCostParameters(GraphicalElementBase element)
        {
            Activity activityElement = element as Activity;
            if (activityElement != null)
            {
                return
                    ElementParameterDefinitionType.FixedCost |
                    ElementParameterDefinitionType.UnitCost;
            }
            return ElementParameterDefinitionType.None;
        }

        /// <summary>
        /// Priority and Interruptible apply only to activities with no detailed decomposition that
        /// are not event subprocesses.
        /// </summary>
        private ElementParameterDefinitionType GetValidPriorityParameters(GraphicalElementBase element)
        {
            Activity activityElement = element as Activity;
            if (activityElement != null)
            {
                bool isEventSubprocess = IsEventSubProcess(activityElement);
                if (!HasDetailedDecomposition(activityElement) && !isEventSubprocess)
                {
                    return ElementParameterDefinitionType.Priority |
                        ElementParameterDefinitionType.Interruptible;
                }
            }
            return ElementParameterDefinitionType.None;
        }
        /// <summary>
        /// Every activity can request a resource quantity. Every other element gets None.
        /// </summary>
        private ElementParameterDefinitionType GetValidResourcesParameters(GraphicalElementBase element)
        {
            Activity activityElement = element as Activity;
            if (activityElement != null)
            {
                return ElementParameterDefinitionType.Quantity;
            }
            return ElementParameterDefinitionType.None;
        }

        /// <summary>
        /// All time parameters are offered together when AreTimeParametersValid accepts the
        /// element, and none otherwise.
        /// </summary>
        private ElementParameterDefinitionType GetValidTimeParameters(GraphicalElementBase element)
        {
            if (AreTimeParametersValid(element))
            {
                return ElementParameterDefinitionType.WaitTime |
                    ElementParameterDefinitionType.ProcessingTime |
                    ElementParameterDefinitionType.TransferTime |
                    ElementParameterDefinitionType.QueueTime |
                    ElementParameterDefinitionType.SetUpTime |
                    ElementParameterDefinitionType.ProcessingTime |
                    ElementParameterDefinitionType.ValidationTime;
            }
            return ElementParameterDefinitionType.None;
        }
        /// <summary>
        /// Tests the scope itself for a triggered-by-event subprocess, unlike IsEventSubProcess,
        /// which tests a given activity.
        /// </summary>
        private bool IsIntoEventSubProcess()
        {
            return SubProcess != null && SubProcess.TriggeredByEvent;
        }
        /// <summary>
        /// An activity has a detailed decomposition when it is a subprocess with at least one flow
        /// element or a call activity with a called element reference. Every other activity type
        /// gives false. The casts rely on ActivityType matching the runtime type.
        /// </summary>
        private static bool HasDetailedDecomposition(Activity activity)
        {
            if (activity.ActivityType == ActivityType.SubProcess)
            {
                SubProcess subprocess =
                    (SubProcess)activity;
                // For example, a subprocess holding one task gives Count 1 and true, so it gets
                // neither priority nor time parameters.
                return subprocess.FlowElements.Count > 0;
            }
            else if (activity.ActivityType == ActivityType.CallActivity)
            {
                return ((CallActivity)activity).CalledElementRef != null;
            }
            return false;
        }
        /// <summary>
        /// Tests a given activity by its ActivityType. Only subprocesses can return true.
        /// </summary>
        private static bool IsEventSubProcess(Activity activity)
        {
            if (activity.ActivityType == ActivityType.SubProcess)
            {
                SubProcess subprocess =
                    (SubProcess)activity;
                return subprocess.TriggeredByEvent;
            }
            return false;
        }

        /// <summary>
        /// The same test keyed on the runtime type instead of ActivityType, and it accepts any
        /// element. Elements that are not subprocesses, null included, give false.
        /// </summary>
        private static bool IsEventSubProcess(GraphicalElementBase element)
        {
            SubProcess subProcess = element as SubProcess;
            if (subProcess != null)
            {
                return subProcess.TriggeredByEvent;
            }
            return false;
        }

        #endregion
    }
}
