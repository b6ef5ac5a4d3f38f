using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN20
{
    /// <summary>
    /// Contains the element types.
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Diagram element (root BPMN element).
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Diagrams)]
        Collaboration,
        /// <summary>
        /// Pool.
        /// </summary>
        Process,
        /// <summary>
        /// Pool.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Swimlanes)]
        Participant,
        /// <summary>
        /// Lane Set
        /// </summary>
        LaneSet,
        /// <summary>
        /// Lane.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Swimlanes)]
        Lane,
        /// <summary>
        /// Milestone.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Swimlanes)]
        Milestone,
        /// <summary>
        /// Abstract Task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        AbstractTask,
        /// <summary>
        /// Script Task
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        ScriptTask,
        /// <summary>
        /// Send Task
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        SendTask,
        /// <summary>
        /// Receive Task
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        ReceiveTask,
        /// <summary>
        /// Service Task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        ServiceTask,
        /// <summary>
        /// Manual Task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        ManualTask,
        /// <summary>
        /// User Task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        UserTask,
        /// <summary>
        /// Business rule task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Tasks)]
        BusinessRuleTask,
        /// <summary>
        /// Sub-Process.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Subprocesses)]
        SubProcess,
        /// <summary>
        /// Reference (Call Activity) Task.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Subprocesses)]
        CallActivity,
        /// <summary>
        /// None start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        NoneStart,
        /// <summary>
        /// Message start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        MessageStart,
        /// <summary>
        /// Timer start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        TimerStart,
        /// <summary>
        /// Escalation start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        EscalationStart,
        /// <summary>
        /// Conditional start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        ConditionalStart,
        /// <summary>
        /// Error start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        ErrorStart,
        /// <summary>
        /// Compensation start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        CompensationStart,
        /// <summary>
        /// Signal start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        SignalStart,
        /// <summary>
        /// Multiple start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        MultipleStart,
        /// <summary>
        /// Parallel start.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.StartEvents)]
        ParallelMultipleStart,
        /// <summary>
        /// None intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        NoneIntermediate,
        /// <summary>
        /// Message intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        MessageIntermediate,
        /// <summary>
        /// Timer intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        TimerIntermediate,
        /// <summary>
        /// Escalation intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        EscalationIntermediate,
        /// <summary>
        /// Conditional intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        ConditionalIntermediate,
        /// <summary>
        /// Link intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        LinkIntermediate,
        /// <summary>
        /// Error intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        ErrorIntermediate,
        /// <summary>
        /// Cancel intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        CancelIntermediate,
        /// <summary>
        /// Compensation intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        CompensationIntermediate,
        /// <summary>
        /// Signal intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        SignalIntermediate,
        /// <summary>
        /// Multiple intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        MultipleIntermediate,
        /// <summary>
        /// Parallel multiple intermediate.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.IntermediateEvents)]
        ParallelMultipleIntermediate,
        /// <summary>
        /// None end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        NoneEnd,
        /// <summary>
        /// Message end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        MessageEnd,
        /// <summary>
        /// Escalation end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        EscalationEnd,
        /// <summary>
        /// Error end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        ErrorEnd,
        /// <summary>
        /// Cancel end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        CancelEnd,
        /// <summary>
        /// Compensation end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        CompensationEnd,
        /// <summary>
        /// Signal end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        SignalEnd,
        /// <summary>
        /// Multiple end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        MultipleEnd,
        /// <summary>
        /// Terminate end.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.EndEvents)]
        TerminateEnd,
        /// <summary>
        /// Data Based (XOR) Gateway.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        ExclusiveGateway,
        /// <summary>
        /// Event Based (OR) Gateway.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        EventBasedGateway,
        /// <summary>
        /// Event Based (XOR) Gateway.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        EventBasedGatewayExclusive,
        /// <summary>
        /// Event Based Gateway that instantiates a process.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        EventBasedGatewayParallel,
        /// <summary>
        /// Complex Gateway
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        ComplexGateway,
        /// <summary>
        /// Parallel Gateway
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        ParallelGateway,
        /// <summary>
        /// Inclusive (OR) Gateway.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Gateways)]
        InclusiveGateway,
        /// <summary>
        /// BPMN Artifact Group.
        /// </summary>
        Group,
        /// <summary>
        /// BPMN Artifact Text Annotation.
        /// </summary>
        TextAnnotation,
        /// <summary>
        /// BPMN Image Artifact.
        /// </summary>
        ImageArtifact,
        /// <summary>
        /// BPMN Header Artifact.
        /// </summary>
        HeaderArtifact,
        /// <summary>
        /// BPMN Formatted Text Artifact.
        /// </summary>
        FormattedTextArtifact,
        /// <summary>
        /// BPMN Custom Artifact.
        /// </summary>
        CustomArtifact,
        /// <summary>
        /// Association.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Connectors)]
        Association,
        /// <summary>
        /// Sequence Flow.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Connectors)]
        SequenceFlow,
        /// <summary>
        /// Message Flow.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Connectors)]
        MessageFlow,
        /// <summary>
        /// Data Association.
        /// </summary>        
        DataAssociation,
        /// <summary>
        /// BPMN Data Object.
        /// </summary>
        [Common.ElementType(ElementTypeCategory.Data)]
        DataObject,
        /// <summary>
        /// BPMN Data Object Reference.
        /// </summary>        
        DataObjectReference,
        /// <summary>
        /// BPMN Data Input.
        /// </summary>        
        DataInput,
        /// <summary>
        /// BPMN Data Output.
        /// </summary>        
        DataOutput,
        /// <summary>
        /// BPMN Data Store Reference.
        /// </summary>        
        [Common.ElementType(ElementTypeCategory.Data)]
        DataStoreReference,
        /// <summary>
        /// BPMN Choreography.
        /// </summary>
        Choreography,
        /// <summary>
        /// BPMN GlobalConversation.
        /// </summary>
        GlobalConversation,
        /// <summary>
        /// BPMN CallConversation.
        /// </summary>
        CallConversation,
        /// <summary>
        /// BPMN Conversation.
        /// </summary>
        Conversation,
        /// <summary>
        /// BPMN SubConversation.
        /// </summary>
        SubConversation,
        /// <summary>
        /// BPMN ConversationAssociation.
        /// </summary>
        ConversationAssociation,
        /// <summary>
        /// BPMN ParticipantAssociation.
        /// </summary>
        ParticipantAssociation,
        /// <summary>
        /// BPMN MessageFlowAssociation.
        /// </summary>
        MessageFlowAssociation,
        /// <summary>
        /// BPMN ConversationLink.
        /// </summary>
        ConversationLink,
        /// <summary>
        /// BPMN CallChoreography.
        /// </summary>
        CallChoreography,
        /// <summary>
        /// BPMN ChoreographyTask.
        /// </summary>
        ChoreographyTask,
        /// <summary>
        /// BPMN SubChoreography.
        /// </summary>
        SubChoreography,
        /// <summary>
        /// Other.
        /// </summary>
        Other,
        BoundaryEvent,
        Collapsed,
        CustomArtifactType,
        DataStorereference,
        EndEvent,
        ExpandedSubprocess,
        FormattedTextAnnotation,
        IntermediateEvent,
        LinkIntermediateEvent,
        StartEvent,

        // Added: the element kinds the properties panel and documentation form of PrireNor.PM.UI.Controls name.
        Unknown,
        Activity,
        SubProcessCollapsed,
        DefaultProcess,
        Assignment,
        Performer,
        AdHoc,
        AdHocSubProcess,
        InputOutputSpecification,

        // Added: kinds of another version that the modeler window (PrireNor.PM.UI) names and no member above stands for.
        Artifact, Attachment, CancelStartEvent, CatchOptionalEvent, Connection, DiagramFigure, DiagramText, Document,
        Gateway, GenericEvent, Label, LibraryItem, MessageTask, MessageVisibleKind, NonInterruptingCatchingIntermediateCatchEvent,
        NonInterruptingCatchingIntermediateThrowEvent, NonInterruptingCatchingStartEvent, ProcessGroup, Role, SequenceEvent,
        TopLevelSubProcessCollapsed, TopLevelSubProcessExpanded,

        // The stencil and the XPDL 2.2 reader name the header artifact Header: the same kind as HeaderArtifact.
        Header = HeaderArtifact,
    }
}
