using System;
using System.Collections.Generic;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x trigger/result of an event. It is a BPMN element: the 2.1 adapter reads and writes a
    /// timer trigger's extended attributes in place of its event's.
    /// </summary>
    [Serializable]
    public abstract class EventDetail : BPMNElement
    {
        protected EventDetail()
            : base()
        {
        }

        public abstract EventDetailType EventDetailType { get; }

        /// <summary>
        /// A detail is none of the diagram's element kinds (its kind depends on the event that owns it).
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.Other; }
        }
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
