namespace Prirenor.BusinessEntities.Processes
{
    /// <summary>
    /// Establishes the type of activity in a process action.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Start Task: This is the task which starts executing the process
        /// </summary>
        Start = 1,

        /// <summary>
        /// UserInteraction: It is an activity in which a
        /// user interact with the system 
        /// </summary>
        UserInteraction = 2,

        /// <summary>
        /// Automatic: It is an activity doing action or business process
        /// that do not generate a step in the instance of the process.
        /// </summary>
        Automatic = 3,

        /// <summary>
        /// And Join: it represents the separation of all tasks.
        /// </summary>
        AndJoin = 4,

        /// <summary>
        /// Decision: It represents a gateway decision to perform
        /// </summary>
        Decision = 5,

        /// <summary>
        /// Terminate the current process.
        /// </summary>
        Terminate = 6,

        /// <summary>
        /// This Task represents a sub-process in the case to use within
        /// another process.
        /// </summary>
        SubProcess = 7,

        /// <summary>
        /// Split: it represents the editing separation for a task
        /// </summary>
        Split = 8,

        /// <summary>
        /// XOrJoin: It represents the join of the XOR only when a just a token arrives.
        /// </summary>
        XOrJoin = 9,

        /// <summary>
        /// Represents a module or library of sub-process
        /// </summary>
        Module = 10,

        /// <summary>
        /// Represents a task that it is in wait for an incoming message or token.
        /// </summary>
        Wait = 11,

        /// <summary>
        /// Represent a task event in the process.
        /// </summary>
        Event = 12,

        /// <summary>
        /// Conditional Join: wait for execute the next task once it has been met
        /// certain condition
        /// </summary>
        ConditionalJoin = 13,

        /// <summary>
        /// Multi instance sub-process OR-join.
        /// </summary>
        SubProcessMultiInstance = 14,

        /// <summary>
        /// And Split
        /// </summary>
        AndSplit = 15,

        /// <summary>
        /// XOR Split
        /// </summary>
        XOrSplit = 16,

        /// <summary>
        /// Token Collector
        /// </summary>
        TokenCollector = 17,


        /// <summary>
        /// Synchronizator
        /// </summary>
        Synchronizator = 18,

        /// <summary>
        /// Option
        /// </summary>
        Option = 19,

        /// <summary>
        /// Multi instance Activity OR-join
        /// </summary>
        ActivityMultiInstance = 20,


        /// <summary>
        /// represents an singleton activity without outgoing path
        /// </summary>
        Singleton = 21,

        /// <summary>
        /// Annotation activity
        /// </summary>
        Annotation = 22,

        /// <summary>
        /// Complex gateway activity
        /// </summary>
        /// <remarks>
        /// Mapped from the BPMN element <bpmn:complexGateway>
        /// </remarks>
        ComplexGateway = 23,

        /// <summary>
        /// Members 24 to 43 are stored task codes even where they have no summary. Renumbering any
        /// of them changes the meaning of saved tasks.
        /// </summary>
        CancellationException = 24,

        ErrorEndEvent = 25,


        /// <summary>
        /// Compensation, group, start timer and link event kinds take 26 to 30.
        /// </summary>
        CompensationEndEvent = 26,
        CompensationIntEvent = 27,
        Group = 28,
        StartTimer = 29,
        LinkEvent = 30,

        /// <summary>
        /// Message events take 31 to 33, in the order start, intermediate, end.
        /// </summary>
        MessageStartEvent = 31,
        MessageIntEvent = 32,
        MessageEndEvent = 33,

        /// <summary>
        /// Signal events take 34 to 36, in the same start, intermediate, end order as the message
        /// events.
        /// </summary>
        SignalStartEvent = 34,
        SignalIntEvent = 35,
        SignalEndEvent = 36,

        /// <summary>
        /// Composer - send task
        /// </summary>
        /// <remarks>
        /// Mapped from the BPMN element <bpmn:sendTask>
        /// </remarks>
        SendTask = 37,

        /// <summary>
        /// Composer - receive task
        /// </summary>
        /// <remarks>
        /// Mapped from the BPMN element <bpmn:receiveTask> 
        /// </remarks>
        ReceiveTask = 38,

        /// <summary>
        /// Composer - manual task
        /// </summary>
        /// <remarks>
        /// Mapped from the BPMN element <bpmn:manualTask> 
        /// </remarks>
        ManualTask = 39,

        /// <summary>
        /// Define the script task
        /// </summary>
        ScriptTask = 40,

        /// <summary>
        /// Data object for diagram
        /// </summary>
        DataObject = 41,


        /// <summary>
        /// Conditional intermediate event. It is separate from ConditionalJoin (13) and
        /// ConditionalTask (43).
        /// </summary>
        ConditionalIntEvent = 42,

        /// <summary>
        /// Conditional task, wait until condition is true
        /// </summary>
        ConditionalTask = 43,

        // Task kinds the data services query by number. 44 to 48 (older enum) and 50 (PlanActivity) are taken.
        AnyActivity = 51,
        GateXor = 52,
        TimerEvent = 53,
        ExternalWebService = 54,
        Task = 55,
        ExternalStartEvent = 56,
        EventOnlyReceive = 57,

        // Task kinds the analysis client facade (087) keys its dictionaries on
        // (they follow the other TaskType enum's 63). TaskTypeMapper's events, activities, gateways and artifacts:
        ThrowMessage = 64, ErrorEvent = 65, Fail = 66, Finalization = 67, InterruptingEscalationCatch = 68, InterruptingMailReceiveEvent = 69,
        InterruptingMessageReceiveEvent = 70, InterruptingTimerEvent = 71, NoneInterruptingEscalationCatch = 72,
        NoneInterruptingEvent = 73, NoneInterruptingMailReceiveEvent = 74, NoneInterruptingMessageReceiveEvent = 75,
        NoneInterruptingTimerEvent = 76, Message = 77, Timer = 78, Failure = 79, Pending = 80, PendingManual = 81,
        PendingPhysicalMail = 82, PendingUser = 83, Code = 84, Email = 85, UserTask = 86, Manual = 87, PendingCode = 88,
        ComplexBranch = 89, ComplexMerge = 90, EvaluateRule = 91, ExclusiveDataBasedGateway = 92, ExclusiveEventBasedGateway = 93,
        InclusiveBranch = 94, InclusiveMerge = 95, ParallelBranch = 96, ParallelMerge = 97, Switch = 98, Text = 99,
        TextObject = 100, Flowchart = 101, ProcessCompleter = 102, FrozenActivity = 103,
        // The BPMN kinds 087's process viewer draws (its event, gateway, activity and artifact solver factories):
        None = 104, NoneIntermedialEvent = 105, NoneEndEvent = 106, TimerIntermediateEvent = 107, MessageEvent = 108,
        MessageIntermedialEvent = 109, SignalEvent = 110, SignalIntermediateEvent = 111, LinkIntermediateEvent = 112,
        TerminateEndEvent = 113, CancelEndEvent = 114, CompensationIntermediateThrowCatchEvent = 115, CompensationIntermediateCatchEvent = 116,
        ConditionalIntermediateEvent = 117, ExclusiveGateway = 118, ExclusiveDecisionGateway = 119, EventBasedStartGateway = 120,
        EventBasedGateway = 121, InclusiveGateway = 122, ComplexDecisionGateway = 123, ParallelGateway = 124, ParallelStartGateway = 125,
        EndScopeGateway = 126, Empty = 127, NoneTask = 128, ServiceTask = 129, Singletontask = 130, Parallelsingletontask = 131,
        ReusableSubprocess = 132, Embebedsubprocess = 133, MultiinstanceSubprocess = 134, PrirenorGroup = 135,
        Collapsed = 136,
        // Kinds 087's task reports give a type model:
        Activity = 137, ReusableProcess = 138
    }
}
