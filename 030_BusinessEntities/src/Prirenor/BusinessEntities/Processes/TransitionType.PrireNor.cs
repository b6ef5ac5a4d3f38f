using System;

namespace PrireNor.BusinessEntities.Processes
{   
    /// <summary>
    /// Different types modeler of transition.
    /// 
    /// Normal: Flows in the the lifecycle of the process.
    /// Exception: Using to the exception flows.
    /// </summary>
    public enum TransitionType
    {
        /// <summary>
        /// Numbered from 1, so zero matches no transition type.
        /// </summary>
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
