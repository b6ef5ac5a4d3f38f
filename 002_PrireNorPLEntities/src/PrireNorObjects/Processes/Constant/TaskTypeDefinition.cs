/*
 * Names 41 task node types, numbered 1 to 41 with no gaps, so a cast from any other number,
 * including the default 0, gives a value that Enum.IsDefined rejects.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum TaskTypeDefinition
    {
        StartState = 1,
        ManualState = 2,
        AutoState = 3,
        Checkpoint = 4,
        Decision = 5,
        TerminateState = 6,
        SubProcess = 7,
        Split = 8,
        XOrJoin = 9,
        Module = 10,
        Wait = 11,
        Event = 12,
        ConditionalJoin = 13,
        /// <summary>
        /// The enum has no Flags attribute, so OR-ing members gives another member. For example,
        /// SubProcessMultiInstance 14 OR ActivityMultiInstance 20 gives 30, which is LinkEvent.
        /// </summary>
        SubProcessMultiInstance = 14,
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
        DataObject = 41
    }
}
