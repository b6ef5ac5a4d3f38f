/*
 * Node kinds of a workflow definition, from start and user tasks through joins, splits, gateways
 * and events to kinds named by other modules. Every member has an explicit value and no value
 * repeats, so a stored number maps back to exactly one name.
 */
namespace PrireNor.Defs
{
    public enum ETaskType
    {
        /// <summary>
        /// No member is 0, so default(ETaskType) and an uninitialized field hold a value that names
        /// no task type.
        /// </summary>
        Start = 1,
        UserInteraction = 2,
        Automatic = 3,
        AndJoin = 4,
        Decision = 5,
        Terminate = 6,
        SubProcess = 7,
        Split = 8,
        XOrJoin = 9,
        Module = 10,
        Wait = 11,
        Event = 12,
        ConditionalJoin = 13,
        SubProcessMultiInstance = 14,

        /// <summary>
        /// AndSplit continues straight after SubProcessMultiInstance = 14, so 1 to 43 have no gaps.
        /// </summary>
        AndSplit = 15,
        XOrSplit = 16,
        TokenCollector = 17,
        Synchronizator = 18,
        Option = 19,
        ActivityMultiInstance = 20,
        Singleton = 21,
        Annotation = 22,
        ComplexGateway = 23,
        CancellationException = 24,
        ErrorEndEvent = 25,
        CompensationEndEvent = 26,
        CompensationIntEvent = 27,
        Group = 28,
        StartTimer = 29,
        LinkEvent = 30,
        MessageStartEvent = 31,
        MessageIntEvent = 32,
        MessageEndEvent = 33,
        SignalStartEvent = 34,
        SignalIntEvent = 35,
        SignalEndEvent = 36,
        SendTask = 37,
        ReceiveTask = 38,
        ManualTask = 39,
        ScriptTask = 40,
        DataObject = 41,
        ConditionalEvent = 42,
        ConditionalTask = 43,
        /// <summary>
        /// Values 44 to 49 are unassigned; PlanActivity jumps to 50 and the members after it run on
        /// from 51 up to Emulated at 75.
        /// </summary>
        PlanActivity = 50,
        // Task types 017 (the workflow engine) names
        AdhocTask = 51,
        AutomaticSubProcessMultipleInstance = 52,
        MultipleIntermediateEvent = 53,
        MultipleEndEvent = 54,
        Form = 55,
        Notification = 56,
        CaseMoveTask = 57,
        ExternalEvent = 58,
        ASSIGNED_USER = 59,
        PALII_DRIVEN = 60,
        PERSON_DATA = 61,
        // Task types the query engine (096) lists by number
        ATTTask = 62,
        EscalationTask = 63,
        InterNode = 64,
        PDConnectorTask = 65,
        RetractTask = 66,
        // The legacy forms renderer (049) names these
        Others = 67,
        ttFreeRouting = 68,
        // Task types the web services (072) name
        AttachedEvent = 69,
        Exception = 70,
        Plain = 71,
        IntermediateEvent = 72,
        SubProcessAttachedEvent = 73,
        AdhocStaticSubprocess = 74,
        // A task type the work portal's query forms (042 QueryFormsManager) skip
        Emulated = 75
    }
}
