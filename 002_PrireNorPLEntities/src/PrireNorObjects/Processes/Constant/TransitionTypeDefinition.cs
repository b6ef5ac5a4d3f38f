/*
 * Names ten transition types, numbered 1 to 10 without gaps; the default 0 matches none of them.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum TransitionTypeDefinition
    {
        Normal = 1,
        Exception = 2,
        Compensation = 3,
        Cancel = 4,
        Error = 5,
        Relation = 6,
        Timer_Event = 7,
        Event = 8,
        MessageEvent = 9,
        SignalEvent = 10
    }
}
