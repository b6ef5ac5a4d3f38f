namespace PrireNor.PM.BusinessEntities.XPDL
{
    /// <summary>
    /// Names follow the exchange format. Values are implicit from 0, so reordering breaks any value
    /// stored as a number.
    /// </summary>
    public enum ActivityFinishMode
    {
        Automatic,

        Manual
    }

    public enum ActivitySetAdHocOrdering
    {
        Sequential,

        Parallel
    }

    public enum ActivityStartMode
    {
        Automatic,
        Manual
    }

    public enum ActivityStatus
    {
        None,

        Ready,

        Active,

        Cancelled,

        Aborting,

        Aborted,

        Completing,

        Completed
    }

    public enum ArtifactType
    {
        DataObject,

        Group,

        Annotation
    }

    public enum AssignmentAssignTime
    {
        Start,

        End
    }

    public enum AssociationDirection
    {
        None,

        To,

        From,

        Both
    }

    /// <summary>
    /// Member names are upper case to match the serialized format text.
    /// </summary>
    public enum BasicTypeType
    {
        STRING,

        FLOAT,

        INTEGER,

        REFERENCE,

        DATETIME,

        BOOLEAN,

        PERFORMER,

        DATE,

        TIME,
    }

    /// <summary>
    /// Artifact kinds specific to this tool, separate from ArtifactType.
    /// </summary>
    public enum PrireNorArtifactType
    {
        Custom,

        FormattedText,

        Header,

        Image
    }

    public enum BlockActivityView
    {
        COLLAPSED,

        EXPANDED
    }

    public enum ConditionType
    {
        CONDITION,

        OTHERWISE,

        EXCEPTION,

        DEFAULTEXCEPTION
    }

    public enum ConformanceClassBPMNModelPortabilityConformance
    {
        NONE,

        SIMPLE,

        STANDARD,

        COMPLETE
    }

    public enum ConformanceClassGraphConformance
    {
        FULL_BLOCKED,

        LOOP_BLOCKED,

        NON_BLOCKED
    }

    public enum DataFieldIsArray
    {
        TRUE,

        FALSE
    }

    public enum DataMappingDirection
    {
        IN,
        OUT,
        INOUT
    }

    public enum DeadlineExecution
    {
        ASYNCHR,

        SYNCHR
    }

    public enum EndEventImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum EndEventResult
    {
        None,
        Message,
        Error,
        Cancel,
        Compensation,
        Signal,
        Terminate,
        Multiple,
        Link,
        Escalation
    }

    public enum EndPointEndPointType
    {
        WSDL,

        Service,
    }

    public enum FormalParameterMode
    {
        IN,
        OUT,
        INOUT
    }

    public enum IconSHAPE
    {
        RoundRectangle,

        Rectangle,

        Ellipse,

        Diamond,

        UpTriangle,

        DownTriangle
    }

    public enum IntermediateEventImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum IntermediateEventTrigger
    {
        None,

        Message,

        Timer,

        Error,

        Compensation,

        Conditional,

        Link,

        Cancel,

        Signal,

        Multiple,

        Rule
    }

    public enum ItemChoiceType
    {
        TimeCycle,

        TimeDate,
    }

    public enum JoinExclusiveType
    {
        Data,

        Event,
    }

    /// <summary>
    /// The same names as SplitType, but in a different order: Inclusive and Parallel swap places.
    /// Convert between the two by name, not by numeric value.
    /// </summary>
    public enum JoinType
    {
        AND,

        XOR,

        XOREVENT,

        OR,

        Complex,

        Exclusive,

        Inclusive,

        Parallel
    }

    public enum LoopLoopType
    {
        Standard,

        MultiInstance,
    }

    public enum LoopMultiInstanceMI_FlowCondition
    {
        None,

        One,

        All,

        Complex,
    }

    public enum LoopMultiInstanceMI_Ordering
    {
        Sequential,

        Parallel,
    }

    public enum LoopStandardTestTime
    {
        Before,

        After
    }

    public enum ParticipantTypeType
    {
        RESOURCE_SET,

        RESOURCE,

        ROLE,

        ORGANIZATIONAL_UNIT,

        HUMAN,

        SYSTEM,
    }

    public enum PoolOrientation
    {
        HORIZONTAL,

        VERTICAL
    }

    /// <summary>
    /// M is months and m is minutes. The names differ only by case, so case-insensitive parsing
    /// would confuse them.
    /// </summary>
    public enum ProcessHeaderDurationUnit
    {
        Y,

        M,

        D,

        h,

        m,

        s
    }

    public enum ProcessTypeAccessLevel
    {
        PUBLIC,

        PRIVATE
    }

    public enum ProcessTypeAdHocOrdering
    {
        Sequential,

        Parallel
    }

    public enum ProcessTypeProcessType
    {
        None,

        Private,

        Abstract,

        Collaboration,
    }

    public enum ProcessTypeStatus
    {
        None,

        Ready,

        Active,

        Cancelled,

        Aborting,

        Aborted,

        Completing,

        Completed
    }

    public enum RedefinableHeaderPublicationStatus
    {
        UNDER_REVISION,

        RELEASED,

        UNDER_TEST
    }

    public enum RouteExclusiveType
    {
        Data,

        Event
    }

    /// <summary>
    /// The order differs from JoinType and SplitType, so a numeric cast between them changes the
    /// meaning.
    /// </summary>
    public enum RouteGatewayType
    {
        XOR,

        OR,

        Complex,

        AND,

        Exclusive,

        Inclusive,

        Parallel,

        EventBasedXOR
    }

    public enum RouteXORType
    {
        Data,

        Event
    }

    public enum SimulationInformationInstantiation
    {
        ONCE,

        MULTIPLE
    }

    public enum SplitExclusiveType
    {
        Data,

        Event
    }

    public enum SplitType
    {
        AND,

        XOR,

        XOREVENT,

        OR,

        Complex,

        Exclusive,

        Parallel,

        Inclusive
    }

    public enum StartEventImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    /// <summary>
    /// Link comes last here but earlier in IntermediateEventTrigger, so convert between the two by
    /// name.
    /// </summary>
    public enum StartEventTrigger
    {
        None,

        Message,

        Timer,

        Conditional,

        Signal,

        Multiple,

        Rule,

        Link
    }

    public enum SubFlowExecution
    {
        ASYNCHR,

        SYNCHR
    }

    public enum SubFlowView
    {
        COLLAPSED,

        EXPANDED
    }

    public enum TaskReceiveImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum TaskSendImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum TaskServiceImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum TaskUserImplementation
    {
        WebService,

        Other,

        Unspecified
    }

    public enum TransactionTransactionMethod
    {
        Compensate,

        Store,

        Image
    }

    public enum TriggerResultLinkCatchThrow
    {
        CATCH,

        THROW
    }

    public enum TriggerResultMessageCatchThrow
    {
        CATCH,

        THROW
    }

    public enum TriggerResultSignalCatchThrow
    {
        CATCH,

        THROW
    }

    public enum WebServiceOperationPartnerRoleType
    {
        MyRole,

        PartnerRole
    }
}
