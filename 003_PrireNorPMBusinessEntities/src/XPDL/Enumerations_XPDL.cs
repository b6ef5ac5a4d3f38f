/*
 * Defines the enumerations for XPDL process data: activity modes and status, events, gateways,
 * loops, participants, pools and more. No member has an explicit value, so each takes its position
 * counting from 0, and the default of every enum is its first member. Many enums hold the same
 * word in several spellings or cases as separate members. Inserting a member shifts every later
 * value, which changes anything stored as an integer.
 */
namespace PrireNor.PM.BusinessEntities.XPDL
{
    public enum ActivityFinishMode
    {
        Automatic,

        Manual
    }

    /// <summary>
    /// The values are Sequential = 0, Parallel = 1 and Prallel = 2. Parallel and Prallel are
    /// separate values, so code that tests for one does not match the other.
    /// </summary>
    public enum ActivitySetAdHocOrdering
    {
        Sequential,

        Parallel,
        Prallel,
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

        Completed,
        /// <summary>
        /// Numbering continues after Completed = 7, giving Closed = 8 through Undefinied = 16.
        /// </summary>
        Closed,
        Open,
        Pending,
        Return,
        Skipped,
        Suspend,
        Suspended,
        Terminated,
        Undefinied,
    }

    public enum ArtifactType
    {
        DataObject,

        Group,

        Annotation,
        TextAnnotation,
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

    public enum PrireNorArtifactType
    {
        Custom,

        FormattedText,

        Header,

        Image,
        /// <summary>
        /// Each spelling is its own value, for example Image = 3, IMAGE = 10 and ImageArtifact =
        /// 11. A case-sensitive Enum.Parse maps a name to exactly one of them, so comparisons must
        /// list every spelling that should count.
        /// </summary>
        CUSTOMARTIFACT,
        CustomArtifact,
        FORMATTEDTEXTARTIFACT,
        FormattedTextArtifact,
        HEADERARTIFACT,
        HeaderArtifact,
        IMAGE,
        ImageArtifact,
    }

    public enum BlockActivityView
    {
        COLLAPSED,

        EXPANDED,
        /// <summary>
        /// The values are COLLAPSED = 0, EXPANDED = 1, Embedded = 2, Collapsed = 3, Expanded = 4
        /// and HORIZONTAL = 5. Upper- and mixed-case forms never compare equal.
        /// </summary>
        Embedded,
        Collapsed,
        Expanded,
        HORIZONTAL,
    }

    public enum ConditionType
    {
        CONDITION,

        OTHERWISE,

        EXCEPTION,

        DEFAULTEXCEPTION,
        Default,
        Expression,
        Otherwise,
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
        /// <summary>
        /// TRUE is 0 and FALSE is 1, so default(DataFieldIsArray) and (DataFieldIsArray)0 are both
        /// TRUE.
        /// </summary>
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

        Unspecified,
        Assignment,
        Call,
        Web,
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

        Unspecified,
        Assignment,
        Call,
        Web,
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

        Rule,
        Escalation,
        PARALLELMULTIPLE,
        Parallel,
        UndefinedTrigger,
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
        MULTIINSTANCE,
        NONE,
        STANDARD,
    }

    public enum LoopMultiInstanceMI_FlowCondition
    {
        None,

        One,

        All,

        Complex,
        ALL,
        COMPLEX,
        NONE,
        ONE,
        /// <summary>
        /// The values are None = 0 through ALL = 4, COMPLEX = 5, NONE = 6, ONE = 7 and Some = 8.
        /// Some has no upper-case twin.
        /// </summary>
        Some,
    }

    public enum LoopMultiInstanceMI_Ordering
    {
        Sequential,

        Parallel,
        PARALLEL,
        SEQUENTIAL,
    }

    public enum LoopStandardTestTime
    {
        Before,

        After,
        /// <summary>
        /// The values are Before = 0, After = 1, AFTER = 2, BEFORE = 3, after = 4 and before = 5. A
        /// case-sensitive Enum.Parse of "BEFORE" yields 3, not 0.
        /// </summary>
        AFTER,
        BEFORE,
        after,
        before,
    }

    public enum ParticipantTypeType
    {
        RESOURCE_SET,

        RESOURCE,

        ROLE,

        ORGANIZATIONAL_UNIT,

        HUMAN,

        SYSTEM,
        ORGANIZATIONALUNIT,
        Organization,
        USER,
    }

    public enum PoolOrientation
    {
        HORIZONTAL,

        VERTICAL,
        /// <summary>
        /// HORIZONTAL = 0 is the default, and Horizontal = 2 is a different value.
        /// </summary>
        Horizontal,
    }

    public enum ProcessHeaderDurationUnit
    {
        /// <summary>
        /// M = 1 and m = 4 differ only by case, so case-sensitive lookups keep them apart.
        /// </summary>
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

    /// <summary>
    /// The eight members match the first eight ActivityStatus members in order (None = 0 to
    /// Completed = 7).
    /// </summary>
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

        Event,
        DataBased,
        EventBased,
    }

    public enum RouteGatewayType
    {
        XOR,

        OR,

        Complex,

        AND,

        Exclusive,

        Inclusive,

        Parallel,

        EventBasedXOR,
        DataBased,
        Event,
        EventBased,
        Exclusive_Data,
        /// <summary>
        /// Inclusive = 5 and INCLUSIVE = 12 are distinct. Exclusive_Data = 11 is a name of its own.
        /// </summary>
        INCLUSIVE,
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

        /// <summary>
        /// The order differs from JoinType: there Inclusive = 6 and Parallel = 7, here Parallel = 6
        /// and Inclusive = 7. A numeric cast from JoinType.Inclusive therefore lands on
        /// SplitType.Parallel.
        /// </summary>
        Parallel,

        Inclusive
    }

    /// <summary>
    /// Start, intermediate and end event implementations list the same six names in the same order,
    /// so WebService = 0 through Web = 5 line up numerically across all three.
    /// </summary>
    public enum StartEventImplementation
    {
        WebService,

        Other,

        Unspecified,
        Assignment,
        Call,
        Web,
    }

    public enum StartEventTrigger
    {
        None,

        Message,

        Timer,

        Conditional,

        Signal,

        Multiple,

        Rule,

        Link,
        Auxiliar,
        Compensation,
        Error,
        Escalation,
        ParallelMultiple,
        ResultSignal,
        UndefinedTrigger,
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

        Unspecified,
        /// <summary>
        /// WebService, Other and Unspecified (0 to 2) match TaskSend-, TaskService- and
        /// TaskUserImplementation. NOT_SPECIFIED = 3, OTHER = 4 and WEB_SERVICE = 5 exist only
        /// here.
        /// </summary>
        NOT_SPECIFIED,
        OTHER,
        WEB_SERVICE,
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

        THROW,
        Catch,
        Throw,
    }

    public enum TriggerResultMessageCatchThrow
    {
        CATCH,

        THROW,
        Catch,
        Throw,
    }

    public enum TriggerResultSignalCatchThrow
    {
        CATCH,

        THROW,
        /// <summary>
        /// CATCH = 0, THROW = 1 and Throw = 2. Unlike the link and message enums, there is no
        /// mixed-case Catch.
        /// </summary>
        Throw,
    }

    public enum WebServiceOperationPartnerRoleType
    {
        MyRole,

        PartnerRole
    }
}
