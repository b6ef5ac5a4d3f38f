/*
 * Creates new BPMN 2.0 model objects from type descriptors and enum values, and maps existing
 * objects back to descriptors. Create(ElementDescriptor) switches on the descriptor's Type and
 * uses its Options flags to choose a subprocess variant or the catch, throw or boundary event
 * class. For most event kinds it then calls SetEventDefinitions, which clears the event's
 * definition list and refills it through Create(EventDefinitionType). GetElementType and
 * GetEventElementType run the other way, producing the Type and Options that Create reads. The
 * class keeps no state between calls, and since the constructor is private, callers get the shared
 * instance through GetElementFactory.
 */
using System;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.BusinessLogic
{
    /// <summary>
    /// ElementFactory
    /// </summary>
    public class ElementFactory
    {
        /// <summary>
        /// Shared instance handed out by GetElementFactory. It stays null until the first call to
        /// that method, and the class has no other fields, so every caller gets the same stateless
        /// behaviour.
        /// </summary>
        private static ElementFactory elementFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementFactory"/> class.
        /// </summary>
        private ElementFactory()
        {
        }

        /// <summary>
        /// Creates the element.
        /// </summary>
        /// <param name="elementType">Element type.</param>
        /// <returns>The created element.</returns>
        public GraphicalElementBase Create(ElementDescriptor elementType)
        {
            // Non-event cases assign element directly, while most event cases build into newEvent
            // instead; the two are merged after the switch, so each case sets one or the other,
            // and ParallelMultipleStart sets both to the same object.
            GraphicalElementBase element = null;
            // Typed as Event so SetEventDefinitions can be called on it before it becomes the
            // result; NoneStart and NoneEnd leave it null and go through element.
            Event newEvent = null;

            // The descriptor supplies the kind in Type and refinements in Options, and it must not
            // be null because its members are read at once. Any Type with no case below reaches
            // the default and throws NotImplementedException.
            switch (elementType.Type)
            {
                // AbstractTask yields the plain Task class, not one of the task subtypes below.
                case ElementType.AbstractTask:
                    element = new Task();
                    break;

                // Each task subtype maps one to one onto its class, built with default properties.
                case ElementType.ServiceTask:
                    element = new ServiceTask();
                    break;

                case ElementType.SendTask:
                    element = new SendTask();
                    break;

                case ElementType.ReceiveTask:
                    element = new ReceiveTask();
                    break;

                case ElementType.ScriptTask:
                    element = new ScriptTask();
                    break;

                case ElementType.ManualTask:
                    element = new ManualTask();
                    break;

                case ElementType.UserTask:
                    element = new UserTask();
                    break;

                case ElementType.BusinessRuleTask:
                    element = new BusinessRuleTask();
                    break;

                case ElementType.SubProcess:
                    // The transaction flag is tested before the ad hoc flag, so a descriptor
                    // carrying both yields a Transaction. With neither, for example Options equal
                    // to ElementTypeOptions.None, a plain SubProcess is made. The test (Options &
                    // flag) == flag holds only when every bit of that flag is set.
                    if ((elementType.Options & ElementTypeOptions.TransactionSubProcess) == ElementTypeOptions.TransactionSubProcess)
                    {
                        element = new Transaction();
                    }
                    else
                        if ((elementType.Options & ElementTypeOptions.AdHocSubProcess) == ElementTypeOptions.AdHocSubProcess)
                        {
                            element = new AdHocSubProcess();
                        }
                        else
                        {
                            element = new SubProcess();
                        }

                    break;

                case ElementType.CallActivity:
                    element = new CallActivity();
                    break;

                // A none start event gets whatever definitions the StartEvent constructor gives
                // it, because SetEventDefinitions is not called here, unlike the none intermediate
                // case.
                case ElementType.NoneStart:
                    element = new StartEvent();
                    break;

                // Each typed start event is built into newEvent and given one definition by
                // SetEventDefinitions, which picks its branch from the event's own EventType
                // rather than from this case.
                case ElementType.MessageStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Message);
                    break;

                case ElementType.TimerStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Timer);
                    break;

                case ElementType.EscalationStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Escalation);
                    break;

                case ElementType.ConditionalStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Conditional);
                    break;

                case ElementType.SignalStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Signal);
                    break;

                case ElementType.ErrorStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Error);
                    break;

                case ElementType.CompensationStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Compensation);
                    break;

                // Multiple does not add a single Multiple definition: SetEventDefinitions fills a
                // start event with Message, Timer, Conditional and Signal definitions instead.
                case ElementType.MultipleStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Multiple);
                    break;

                // Gets the same four definitions as MultipleStart, plus the parallel flag. The
                // cast to StartEvent is needed because newEvent is typed as Event, and assigning
                // element here gives the same object the tail of the method would assign anyway.
                case ElementType.ParallelMultipleStart:
                    newEvent = new StartEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Multiple);
                    ((StartEvent)newEvent).IsParallelMultiple = true;
                    element = newEvent;
                    break;

                // All twelve intermediate kinds share one construction path: Options chooses the
                // event class, then the inner switch chooses the definition from Type.
                case ElementType.NoneIntermediate:
                case ElementType.MessageIntermediate:
                case ElementType.TimerIntermediate:
                case ElementType.EscalationIntermediate:
                case ElementType.CompensationIntermediate:
                case ElementType.ConditionalIntermediate:
                case ElementType.ErrorIntermediate:
                case ElementType.CancelIntermediate:
                case ElementType.LinkIntermediate:
                case ElementType.SignalIntermediate:
                case ElementType.MultipleIntermediate:
                case ElementType.ParallelMultipleIntermediate:
                    // The flags are tested in the order catch, throw, boundary, so the first one
                    // present wins. One of the three must be set, because the definition step
                    // below needs an event object to work on.
                    if ((elementType.Options & ElementTypeOptions.IntermediateEventCatch) == ElementTypeOptions.IntermediateEventCatch)
                    {
                        newEvent = new IntermediateCatchEvent();
                    }
                    else
                        if ((elementType.Options & ElementTypeOptions.IntermediateEventThrow) == ElementTypeOptions.IntermediateEventThrow)
                        {
                            newEvent = new IntermediateThrowEvent();
                        }
                        else
                            if ((elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == ElementTypeOptions.IntermediateEventBoundary)
                            {
                                // A BoundaryEvent goes down the Boundary branch of
                                // SetEventDefinitions, which gives it a different multiple set
                                // than catch and throw events get.
                                newEvent = new BoundaryEvent();
                            }

                    // Second dispatch on the same Type. The outer case only chose the class; this
                    // one picks the definition. NoneIntermediate passes None, which simply leaves
                    // the list empty after it is cleared.
                    switch (elementType.Type)
                    {
                        case ElementType.NoneIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.None);
                            break;

                        case ElementType.MessageIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Message);
                            break;

                        case ElementType.TimerIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Timer);
                            break;

                        case ElementType.EscalationIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Escalation);
                            break;

                        case ElementType.CompensationIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Compensation);
                            break;

                        case ElementType.ConditionalIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Conditional);
                            break;

                        case ElementType.ErrorIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Error);
                            break;

                        // Cancel and Link pass straight through to Create(EventDefinitionType),
                        // which returns CancelEventDefinition and LinkEventDefinition objects.
                        case ElementType.CancelIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Cancel);
                            break;

                        case ElementType.LinkIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Link);
                            break;

                        case ElementType.SignalIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Signal);
                            break;

                        case ElementType.MultipleIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Multiple);
                            break;

                        // The multiple definition set is added first. IsParallelMultiple is then
                        // set through a cast that matches the flag that chose the class, catch or
                        // boundary. A throw event gets only the multiple definitions, with no
                        // parallel flag set.
                        case ElementType.ParallelMultipleIntermediate:
                            this.SetEventDefinitions(newEvent, EventDefinitionType.Multiple);
                            if ((elementType.Options & ElementTypeOptions.IntermediateEventCatch) == ElementTypeOptions.IntermediateEventCatch)
                            {
                                ((IntermediateCatchEvent)newEvent).IsParallelMultiple = true;
                            }
                            else
                            {
                                // The boundary test sits in the else branch, so a descriptor
                                // carrying both catch and boundary flags casts to
                                // IntermediateCatchEvent, matching the class the first flag check
                                // created.
                                if ((elementType.Options & ElementTypeOptions.IntermediateEventBoundary) == ElementTypeOptions.IntermediateEventBoundary)
                                {
                                    ((BoundaryEvent)newEvent).IsParallelMultiple = true;
                                }
                            }

                            break;
                    }

                    // Leaves the outer switch; newEvent is copied into element after it.
                    break;

                // As with NoneStart, the none end event skips SetEventDefinitions.
                case ElementType.NoneEnd:
                    element = new EndEvent();
                    break;

                // End events follow the start pattern: newEvent is given one definition chosen by
                // this case's EventDefinitionType.
                case ElementType.MessageEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Message);
                    break;

                case ElementType.CompensationEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Compensation);
                    break;

                case ElementType.ErrorEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Error);
                    break;

                case ElementType.CancelEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Cancel);
                    break;

                case ElementType.EscalationEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Escalation);
                    break;

                case ElementType.SignalEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Signal);
                    break;

                // Terminate exists only as an end kind here, and GetEventElementType throws for it
                // with any other event type.
                case ElementType.TerminateEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Terminate);
                    break;

                // Multiple end gets Message, Error, Compensation and Signal definitions. There is
                // no parallel end case.
                case ElementType.MultipleEnd:
                    newEvent = new EndEvent();
                    this.SetEventDefinitions(newEvent, EventDefinitionType.Multiple);
                    break;

                // Gateways need no setup beyond construction, apart from the two instantiating
                // event-based variants below.
                case ElementType.ExclusiveGateway:
                    element = new ExclusiveGateway();

                    break;

                case ElementType.EventBasedGateway:
                    element = new EventBasedGateway();

                    break;

                // Both instantiating variants set Instantiate to true and differ only in
                // EventGatewayType; the plain EventBasedGateway case above leaves both at their
                // defaults.
                case ElementType.EventBasedGatewayParallel:
                    element = new EventBasedGateway() { Instantiate = true, EventGatewayType = EventBasedGatewayType.Parallel };
                    break;

                case ElementType.EventBasedGatewayExclusive:
                    element = new EventBasedGateway() { Instantiate = true, EventGatewayType = EventBasedGatewayType.Exclusive };
                    break;

                case ElementType.ComplexGateway:
                    element = new ComplexGateway();

                    break;

                case ElementType.ParallelGateway:
                    element = new ParallelGateway();

                    break;

                case ElementType.InclusiveGateway:
                    element = new InclusiveGateway();

                    break;

                case ElementType.Group:
                    element = new Group();

                    break;

                case ElementType.TextAnnotation:
                    element = new TextAnnotation();

                    break;

                case ElementType.ImageArtifact:
                    element = new ImageArtifact();

                    break;

                case ElementType.HeaderArtifact:
                    element = new HeaderArtifact();

                    break;

                case ElementType.FormattedTextArtifact:
                    element = new FormattedTextArtifact();

                    break;

                // CustomArtifactTypeId is nullable on the descriptor. GetValueOrDefault turns a
                // missing id into default(Guid), where reading Value would throw.
                case ElementType.CustomArtifact:
                    element = new CustomArtifact() { CustomArtifactTypeId = elementType.CustomArtifactTypeId.GetValueOrDefault() };

                    break;

                case ElementType.Association:
                    element = new Association();

                    break;

                // Sequence flow, message flow and association are built here as well, matching
                // what both CreateConnector overloads build for the same kinds.
                case ElementType.SequenceFlow:
                    element = new SequenceFlow();

                    break;

                case ElementType.MessageFlow:
                    element = new MessageFlow();
                    break;
                case ElementType.MessageFlowAssociation:
                    element = new MessageFlowAssociation();
                    break;

                case ElementType.DataAssociation:
                    // DataAssociation is abstract in the BPMN 2.0 model: a drawn data connector starts as an
                    // input association.
                    element = new DataInputAssociation();

                    break;

                case ElementType.DataObject:
                    element = new DataObject();

                    break;

                case ElementType.DataObjectReference:
                    element = new DataObjectReference();

                    break;

                case ElementType.DataInput:
                    element = new DataInput();

                    break;

                case ElementType.DataOutput:
                    element = new DataOutput();

                    break;

                // The reference is created together with a fresh DataStore, so each call links its
                // new reference to its own new store from the start.
                case ElementType.DataStoreReference:
                    element = new DataStoreReference();
                    ((DataStoreReference)element).DataStore = new DataStore();

                    break;

                case ElementType.Participant:
                    element = new Participant();

                    break;

                case ElementType.LaneSet:
                    element = new LaneSet();

                    break;

                case ElementType.Lane:
                    element = new Lane();

                    break;

                case ElementType.Milestone:
                    element = new Milestone();

                    break;

                // Choreography and conversation elements need no setup beyond construction.
                case ElementType.CallChoreography:
                    element = new CallChoreography();
                    break;

                case ElementType.CallConversation:
                    element = new CallConversation();
                    break;

                case ElementType.ChoreographyTask:
                    element = new ChoreographyTask();
                    break;

                case ElementType.Conversation:
                    element = new Conversation();
                    break;

                case ElementType.ConversationAssociation:
                    element = new ConversationAssociation();
                    break;

                case ElementType.ConversationLink:
                    element = new ConversationLink();
                    break;

                case ElementType.SubChoreography:
                    element = new SubChoreography();
                    break;

                case ElementType.SubConversation:
                    element = new SubConversation();
                    break;
                // Unlisted types throw rather than return null, unlike CreateArtifact and
                // CreateConnector, which return null for unmatched values.
                default:
                    throw new NotImplementedException();
            }

            // Merges the event path into the result. When newEvent is null, element already holds
            // the object from a non-event case.
            if (newEvent != null)
            {
                element = newEvent;
            }

            return element;
        }

        /// <summary>
        /// Creates the artifact.
        /// </summary>
        /// <param name="artifactType">Type of the artifact.</param>
        /// <param name="customArtifactTypeId">The custom artifact type id.</param>
        /// <returns>An artifact</returns>
        public Artifact CreateArtifact(ArtifactType artifactType, Guid customArtifactTypeId)
        {
            // Stays null for any ArtifactType with no case below, so callers get null rather than
            // an exception.
            Artifact artifact = null;

            switch (artifactType)
            {
                case ArtifactType.Group:
                    artifact = new Group();

                    break;

                case ArtifactType.TextAnnotation:
                    artifact = new TextAnnotation();

                    break;

                case ArtifactType.Image:
                    artifact = new ImageArtifact();

                    break;

                case ArtifactType.Header:
                    artifact = new HeaderArtifact();

                    break;

                case ArtifactType.FormattedText:
                    artifact = new FormattedTextArtifact();

                    break;

                case ArtifactType.Custom:
                    // customArtifactTypeId is read only here; every other artifact type ignores
                    // it.
                    artifact = new CustomArtifact() { CustomArtifactTypeId = customArtifactTypeId };

                    break;
            }

            return artifact;
        }

        /// <summary>
        /// Create a new connector (a sequence flow or a message flow).
        /// </summary>
        /// <param name="connectingObjectType">type of connecting object</param>
        /// <returns>Connecting Object</returns>
        public IConnectingObject CreateConnector(ConnectingObjectType connectingObjectType)
        {
            // Only sequence flow, message flow and association are built; any other value returns
            // null.
            IConnectingObject connectingObject = null;

            switch (connectingObjectType)
            {
                case ConnectingObjectType.SequenceFlow:
                    connectingObject = new SequenceFlow();

                    break;

                case ConnectingObjectType.MessageFlow:
                    connectingObject = new MessageFlow();

                    break;

                case ConnectingObjectType.Association:
                    connectingObject = new Association();

                    break;
            }

            return connectingObject;
        }

        /// <summary>
        /// Create a new connector (a sequence flow or a message flow).
        /// </summary>
        /// <param name="connectingObjectType">type of connecting object</param>
        /// <returns>Connecting Object</returns>
        public IConnectingObject CreateConnector(ElementType connectingObjectType)
        {
            // Overload keyed by ElementType with the same three cases. Other element types, such
            // as MessageFlowAssociation or DataAssociation, return null here even though
            // Create(ElementDescriptor) builds them.
            IConnectingObject connectingObject = null;

            switch (connectingObjectType)
            {
                case ElementType.SequenceFlow:
                    connectingObject = new SequenceFlow();

                    break;

                case ElementType.MessageFlow:
                    connectingObject = new MessageFlow();

                    break;

                case ElementType.Association:
                    connectingObject = new Association();

                    break;
            }

            return connectingObject;
        }

        /// <summary>
        /// Creates an instance of an AbstractEventDefinition.
        /// </summary>
        /// <param name="eventDetailType">eventDetailType</param>
        /// <returns>an instance of an AbstractEventDefinition</returns>
        public EventDefinition Create(EventDefinitionType eventDetailType)
        {
            // Maps one definition kind to a new definition object. Note that Compensation maps to
            // CompensateEventDefinition.
            switch (eventDetailType)
            {
                case EventDefinitionType.Error:
                    return new ErrorEventDefinition();

                case EventDefinitionType.Message:
                    return new MessageEventDefinition();

                case EventDefinitionType.Conditional:
                    return new ConditionalEventDefinition();

                case EventDefinitionType.Timer:
                    return new TimerEventDefinition();

                case EventDefinitionType.Cancel:
                    return new CancelEventDefinition();

                case EventDefinitionType.Link:
                    return new LinkEventDefinition();

                case EventDefinitionType.Terminate:
                    return new TerminateEventDefinition();

                case EventDefinitionType.Compensation:
                    return new CompensateEventDefinition();

                case EventDefinitionType.Signal:
                    return new SignalEventDefinition();

                case EventDefinitionType.Escalation:
                    return new EscalationEventDefinition();

                // None, Multiple and any other value give null. SetEventDefinitions never passes
                // None or Multiple here: it handles them itself by adding nothing or a fixed set
                // of four.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <param name="element">Element</param>
        /// <returns>The element type</returns>
        public ElementDescriptor GetElementType(GraphicalElementBase element)
        {
            // Builds the descriptor that Create(ElementDescriptor) consumes: Type is copied from
            // the element, and Options records variant details. element must not be null.
            var type = new ElementDescriptor();

            type.Type = element.ElementType;

            // The branches are exclusive. Custom artifact, subprocess and data object are
            // recognised by ElementType, and everything else by runtime class.
            if (element.ElementType == ElementType.CustomArtifact)
            {
                type.CustomArtifactTypeId = ((CustomArtifact)element).CustomArtifactTypeId;
            }
            else
                if (element.ElementType == ElementType.SubProcess)
                {
                    // The cast requires an element whose ElementType is SubProcess to be a
                    // SubProcess instance or a subclass of it.
                    var subProcess = (SubProcess)element;

                    // SubProcessType values map one to one onto option flags, so Create can
                    // rebuild a Transaction or AdHocSubProcess from the result.
                    switch (subProcess.SubProcessType)
                    {
                        case SubProcessType.AdHoc:
                            type.Options = ElementTypeOptions.AdHocSubProcess;
                            break;

                        case SubProcessType.None:
                            type.Options = ElementTypeOptions.None;
                            break;

                        case SubProcessType.Transaction:
                            type.Options = ElementTypeOptions.TransactionSubProcess;
                            break;
                    }

                    // This is a plain assignment, not an OR, so an event-triggered subprocess
                    // reports only EventSubProcess and drops its AdHoc or Transaction flag.
                    // Create's subprocess branch has no test for EventSubProcess.
                    if (subProcess.TriggeredByEvent)
                    {
                        type.Options = ElementTypeOptions.EventSubProcess;
                    }
                }
                else
                    if (element.ElementType == ElementType.DataObject)
                    {
                        // Only the collection case sets an option; a single data object keeps the
                        // descriptor's default Options.
                        if (((DataObject)element).IsCollection)
                        {
                            type.Options = ElementTypeOptions.DataObjectCollection;
                        }
                    }
                    else
                    {
                        // Event classes are told apart with as-casts in the order catch, throw,
                        // boundary, start, and they yield the flags Create tests to choose the
                        // intermediate class. For example, a non-interrupting boundary event gives
                        // IntermediateEventBoundary | IsNonInterruptingEvent, and Create then
                        // builds a BoundaryEvent.
                        var intermediateCatchEvent = element as IntermediateCatchEvent;
                        if (intermediateCatchEvent != null)
                        {
                            type.Options = ElementTypeOptions.IntermediateEventCatch;
                        }
                        else
                        {
                            var intermediateThrowEvent = element as IntermediateThrowEvent;
                            if (intermediateThrowEvent != null)
                            {
                                type.Options = ElementTypeOptions.IntermediateEventThrow;
                            }
                            else
                            {
                                var boundaryEvent = element as BoundaryEvent;
                                if (boundaryEvent != null)
                                {
                                    type.Options = ElementTypeOptions.IntermediateEventBoundary;
                                    // IsNonInterruptingEvent is ORed onto the boundary flag so
                                    // both survive. Create's branches do not read
                                    // IsNonInterruptingEvent, so the interrupting state is not
                                    // restored there.
                                    if (!boundaryEvent.IsInterrupting)
                                    {
                                        type.Options |= ElementTypeOptions.IsNonInterruptingEvent;
                                    }
                                }
                                else
                                {
                                    // A start event sets Options only when it is non-interrupting.
                                    // End events, gateways, tasks and interrupting starts keep the
                                    // default Options.
                                    var startEvent = element as StartEvent;
                                    if ((startEvent != null) && (!startEvent.IsInterrupting))
                                    {
                                        type.Options = ElementTypeOptions.IsNonInterruptingEvent;
                                    }
                                }
                            }
                        }
                    }

            return type;
        }

        /// <summary>
        /// Gets the type of the event element.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="eventDefinitionType">Type of the event definition.</param>
        /// <param name="isParallel">is parallel.</param>
        /// <returns>the element type</returns>
        public ElementType GetEventElementType(EventType eventType, EventDefinitionType eventDefinitionType, bool isParallel)
        {
            // Maps an event kind and a definition kind to the ElementType value Create expects.
            // Intermediate, Boundary and IntermediateThrow collapse to the same intermediate
            // value, so the choice between catch, throw and boundary must travel in Options
            // instead.
            switch (eventDefinitionType)
            {
                case EventDefinitionType.None:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.NoneStart;

                        case EventType.End:
                            return ElementType.NoneEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.NoneIntermediate;
                    }

                    // A break means the pair has no element type: control leaves the switch and
                    // reaches the exception at the end. For example, Timer with EventType.End
                    // breaks at the timer case and throws.
                    break;

                case EventDefinitionType.Message:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.MessageStart;

                        case EventType.End:
                            return ElementType.MessageEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.MessageIntermediate;
                    }

                    break;

                case EventDefinitionType.Timer:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.TimerStart;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.TimerIntermediate;
                    }

                    break;

                case EventDefinitionType.Escalation:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.EscalationStart;

                        case EventType.End:
                            return ElementType.EscalationEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.EscalationIntermediate;
                    }

                    break;

                case EventDefinitionType.Conditional:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.ConditionalStart;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.ConditionalIntermediate;
                    }

                    break;

                // Link is accepted only for Intermediate and IntermediateThrow; a link boundary,
                // start or end event throws.
                case EventDefinitionType.Link:
                    switch (eventType)
                    {
                        case EventType.Intermediate:
                        case EventType.IntermediateThrow:
                            return ElementType.LinkIntermediate;
                    }

                    break;

                case EventDefinitionType.Error:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.ErrorStart;

                        case EventType.End:
                            return ElementType.ErrorEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.ErrorIntermediate;
                    }

                    break;

                // Cancel has no start form, so EventType.Start throws.
                case EventDefinitionType.Cancel:
                    switch (eventType)
                    {
                        case EventType.End:
                            return ElementType.CancelEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.CancelIntermediate;
                    }

                    break;

                case EventDefinitionType.Compensation:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.CompensationStart;

                        case EventType.End:
                            return ElementType.CompensationEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.CompensationIntermediate;
                    }

                    break;

                case EventDefinitionType.Signal:
                    switch (eventType)
                    {
                        case EventType.Start:
                            return ElementType.SignalStart;

                        case EventType.End:
                            return ElementType.SignalEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            return ElementType.SignalIntermediate;
                    }

                    break;

                // Terminate throws directly for every event type except End, with the same message
                // the final throw uses.
                case EventDefinitionType.Terminate:
                    switch (eventType)
                    {
                        case EventType.End:
                            return ElementType.TerminateEnd;

                        case EventType.Start:
                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            throw new ApplicationException("Not supported event definition for an end event.");
                    }

                    break;

                // isParallel is read only for Multiple. For example, (Boundary, Multiple, true)
                // gives ParallelMultipleIntermediate and (Start, Multiple, false) gives
                // MultipleStart, while Multiple with End ignores the flag.
                case EventDefinitionType.Multiple:
                    switch (eventType)
                    {
                        case EventType.Start:
                            if (isParallel)
                            {
                                return ElementType.ParallelMultipleStart;
                            }

                            return ElementType.MultipleStart;

                        case EventType.End:
                            return ElementType.MultipleEnd;

                        case EventType.Intermediate:
                        case EventType.Boundary:
                        case EventType.IntermediateThrow:
                            if (isParallel)
                            {
                                return ElementType.ParallelMultipleIntermediate;
                            }

                            return ElementType.MultipleIntermediate;
                    }

                    break;
            }

            // Reached by every unmapped pair, including an EventDefinitionType with no case. The
            // message text is the same whatever the event type.
            throw new ApplicationException("Not supported event definition for an end event.");
        }

        /// <summary>
        /// Sets the event definitions.
        /// </summary>
        /// <param name="bpmnEvent">Bpmn Event</param>
        /// <param name="eventDetailType">Event detail type</param>
        public void SetEventDefinitions(Event bpmnEvent, EventDefinitionType eventDetailType)
        {
            // Dispatches on the event's own EventType, then casts to the matching class to reach
            // its EventDefinitions list; an EventType matching no case leaves the event untouched.
            // Each branch clears the list first, so calling again replaces the definitions rather
            // than adding to them.
            switch (bpmnEvent.EventType)
            {
                case EventType.Start:
                    var starEvent = (StartEvent)bpmnEvent;
                    starEvent.EventDefinitions.Clear();
                    // With None, the list stays empty after the Clear.
                    if (eventDetailType != EventDefinitionType.None)
                    {
                        // Any kind other than Multiple adds the single object returned by
                        // Create(EventDefinitionType).
                        if (eventDetailType != EventDefinitionType.Multiple)
                        {
                            starEvent.EventDefinitions.Add(this.Create(eventDetailType));
                        }
                        else
                        {
                            //Define multiple with the other possibilities,
                            //but then the diagram interchange includes only the plain one,
                            //so this creates in BPMN 2.0 in profile with everything inside it.
                            starEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Message));
                            starEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Timer));
                            starEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Conditional));
                            starEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Signal));
                        }
                    }
                    break;

                // For Multiple, boundary events get Message, Timer, Compensation and Conditional,
                // a set distinct from the start, end and intermediate sets.
                case EventType.Boundary:
                    var boundaryEvent = (BoundaryEvent)bpmnEvent;
                    boundaryEvent.EventDefinitions.Clear();
                    if (eventDetailType != EventDefinitionType.None)
                    {
                        if (eventDetailType != EventDefinitionType.Multiple)
                        {
                            boundaryEvent.EventDefinitions.Add(this.Create(eventDetailType));
                        }
                        else
                        {
                            //Define multiple with the other possibilities,
                            //but then the diagram interchange includes only the plain one,
                            //so this creates in BPMN 2.0 in profile with everything inside it.
                            boundaryEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Message));
                            boundaryEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Timer));
                            boundaryEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Compensation));
                            boundaryEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Conditional));
                        }
                    }
                    break;

                // The end branch follows the same clear-then-fill steps; its multiple set is
                // Message, Error, Compensation and Signal.
                case EventType.End:
                    var endEvent = (EndEvent)bpmnEvent;
                    endEvent.EventDefinitions.Clear();
                    if (eventDetailType != EventDefinitionType.None)
                    {
                        if (eventDetailType != EventDefinitionType.Multiple)
                        {
                            endEvent.EventDefinitions.Add(this.Create(eventDetailType));
                        }
                        else
                        {
                            //Define multiple with the other possibilities,
                            //but then the diagram interchange includes only the plain one,
                            //so this creates in BPMN 2.0 in profile with everything inside it.
                            endEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Message));
                            endEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Error));
                            endEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Compensation));
                            endEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Signal));
                        }
                    }
                    break;

                // Here EventType.Intermediate denotes the catch event, and the cast to
                // IntermediateCatchEvent needs an event of that class. Its multiple set matches
                // the end and throw sets.
                case EventType.Intermediate:
                    var intermediateCatchEvent = (IntermediateCatchEvent)bpmnEvent;
                    intermediateCatchEvent.EventDefinitions.Clear();
                    if (eventDetailType != EventDefinitionType.None)
                    {
                        if (eventDetailType != EventDefinitionType.Multiple)
                        {
                            intermediateCatchEvent.EventDefinitions.Add(this.Create(eventDetailType));
                        }
                        else
                        {
                            //Define multiple with the other possibilities,
                            //but then the diagram interchange includes only the plain one,
                            //so this creates in BPMN 2.0 in profile with everything inside it.
                            intermediateCatchEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Message));
                            intermediateCatchEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Error));
                            intermediateCatchEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Compensation));
                            intermediateCatchEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Signal));
                        }
                    }
                    break;

                // The throw branch repeats the catch branch with IntermediateThrowEvent. Across
                // the five branches, only the cast and the multiple set differ.
                case EventType.IntermediateThrow:
                    var intermediateThrowEvent = (IntermediateThrowEvent)bpmnEvent;
                    intermediateThrowEvent.EventDefinitions.Clear();
                    if (eventDetailType != EventDefinitionType.None)
                    {
                        if (eventDetailType != EventDefinitionType.Multiple)
                        {
                            intermediateThrowEvent.EventDefinitions.Add(this.Create(eventDetailType));
                        }
                        else
                        {
                            //Define multiple with the other possibilities,
                            //but then the diagram interchange includes only the plain one,
                            //so this creates in BPMN 2.0 in profile with everything inside it.
                            intermediateThrowEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Message));
                            intermediateThrowEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Error));
                            intermediateThrowEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Compensation));
                            intermediateThrowEvent.EventDefinitions.Add(this.Create(EventDefinitionType.Signal));
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the element factory.
        /// </summary>
        /// <returns>The shared element factory.</returns>
        public static ElementFactory GetElementFactory()
        {
            // Creates the shared instance on the first call and returns the same object
            // afterwards. Because the factory holds no state, any instance gives the same results.
            if (elementFactory == null)
            {
                elementFactory = new ElementFactory();
            }

            return elementFactory;
        }
    }
}
