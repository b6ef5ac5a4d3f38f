/*
 * Task kinds numbered from 1 in declared order, since only Start has an explicit value. For
 * example, UserInteraction is 2, Decision is 5 and SubProcess is 7.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum TaskType
    {
        Start = 1,
        UserInteraction,
        Automatic,
        AndJoin,
        Decision,
        Terminate,
        SubProcess,
        Split,
        XOrJoin,
        Module,
        Wait,
        Event,
        ConditionalJoin,
        SubProcessMultiInstance,
        AndSplit,
        XOrSplit,
        TokenCollector,
        Synchronizator,
        Option,
        ActivityMultiInstance,
        Singleton,
        Annotation,
        ComplexGateway,
        CancellationException,
        ErrorEndEvent,
        CompensationEndEvent,
        CompensationIntEvent,
        Group,
        StartTimer,
        LinkEvent,
        MessageStartEvent,
        MessageIntEvent,
        MessageEndEvent,
        SignalStartEvent,
        SignalIntEvent,
        SignalEndEvent,
        SendTask,
        ReceiveTask,
        ManualTask,
        ScriptTask,
        DataObject,
        ConditionalIntEvent,
        /// <summary>
        /// ConditionalTask is 43, so the three members below it are 44, 45 and 46.
        /// </summary>
        ConditionalTask,

        // Kinds the event and gateway mappers write;
        // they take the next numbers after ConditionalTask.
        EndNone,
        /// <summary>
        /// IntermediateTimer sits between EndNone (44) and ORJOINTaskType (46), so its value is 45.
        /// Inserting a member above any of these shifts all their values.
        /// </summary>
        IntermediateTimer,
        ORJOINTaskType
    }
}
