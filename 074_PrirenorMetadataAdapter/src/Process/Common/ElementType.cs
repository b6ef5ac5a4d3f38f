/*
 * Enumerates BPMN element kinds, covering tasks, start, intermediate and end events, gateways,
 * subprocess, call activity, sequence flow and data object.
 */
namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Define all native bpmn element types
    /// </summary>
    internal enum ElementType
    {
        /// <summary>
        /// No member has an explicit value, so members number from 0 in declared order.
        /// AbstractTask is 0 and DataObject is 35. Inserting or reordering a member shifts every
        /// later value.
        /// </summary>
        AbstractTask,
        UserTask,
        ServiceTask,
        SendTask,
        ScriptTask,
        ReceiveTask,
        ManualTask,
        BotTask,
        NoneStart,
        TimerStart,
        MessageStart,
        SignalStart,
        NoneIntermediate,
        TimerIntermediate,
        MessageIntermediate,
        SignalIntermediate,
        LinkIntermediate,
        ConditionalIntermediate,
        ErrorIntermediate,
        CompensationIntermediate,
        CancelIntermediate,
        NoneEnd,
        MessageEnd,
        SignalEnd,
        ErrorEnd,
        CancelEnd,
        TerminateEnd,
        ExclusiveGateway,
        ParallelGateway,
        EventBasedGateway,
        ComplexGateway,
        InclusiveGateway,
        SubProcess,
        CallActivity,
        SequenceFlow,
        DataObject
    }
}
