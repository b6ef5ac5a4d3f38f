/*
 * Process transition kinds with fixed codes 1 to 10. No member has the value 0, so the type's
 * default value matches no name.
 */
namespace Prirenor.Metadata.Adapter.Process
{
    internal enum ProcessTransitionType
    {
        Normal = 1,
        Exception = 2,
        Compensation = 3,
        Cancellation = 4,
        SubprocessException = 5,
        Relation = 6,
        TimerEvent = 7,
        Event = 8,
        MessageEvent = 9,
        SignalEvent = 10
    }
}
