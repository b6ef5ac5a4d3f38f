/*
 * Transition kinds between workflow nodes; Planed has no initializer, so it follows SignalEvent =
 * 10 and takes 11.
 */
namespace PrireNor.Defs
{
    public enum ETransitionType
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
        SignalEvent = 10,
        // A transition of a plan (017 SubProcessMultiInstanceWorkitemMonitor)
        Planed
    }
}
