using System;

namespace Prirenor.Metadata.Scheduler.DataTrigger
{
    /// <summary>
    /// An action of a data trigger: the rule or process (ActionId) it runs. Written from 047's callers
    /// (DataTriggerProcessor, DefaultDataTriggerProcessor).
    /// </summary>
    public class Action
    {
        public Guid ActionId { get; set; }

        public ActionType ActionType { get; set; }
    }
}
