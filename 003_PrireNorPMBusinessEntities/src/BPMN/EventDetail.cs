using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x trigger/result of an event.
    /// </summary>
    [Serializable]
    public abstract class EventDetail : SupportingElement
    {
        protected EventDetail()
            : base()
        {
        }

        public abstract EventDetailType EventDetailType { get; }
    }

    /// <summary>
    /// The triggers (or results) of an event: none, one, or several (multiple).
    /// </summary>
    [Serializable]
    public class EventDetailCollection : List<EventDetail>
    {
        public EventDetailType EventDetailType
        {
            get
            {
                if (this.Count == 0)
                {
                    return EventDetailType.None;
                }
                if (this.Count > 1)
                {
                    return EventDetailType.Multiple;
                }
                return this[0].EventDetailType;
            }
        }
    }
}
