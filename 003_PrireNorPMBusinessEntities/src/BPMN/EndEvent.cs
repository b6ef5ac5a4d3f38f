/*
 * Defines an end event whose element type depends on its result details. Result is created in the
 * constructor and is never replaced, because its setter is private. ElementType reads the detail
 * type from Result to choose a specific end kind, for example Error gives ErrorEnd. CopyFrom
 * rebuilds Result from clones of the source's details after the base copy. Clone uses CopyFrom, so
 * copying and cloning stay consistent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class EndEvent: Event
    {
        public EndEvent()
        {
            // Result must exist before ElementType or CopyFrom is used, because both read it
            // without a null check.
            this.Result = new EventDetailCollection();
        }

        #region IBusinessEntity
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="ReadOnly")]
        public override ElementType ElementType
        {
            get
            {
                // Each known detail type maps to the matching end type. Any value not listed falls
                // to the default and gives NoneEnd, the same result as an event with no detail.
                switch (this.Result.EventDetailType)
                {
                    case EventDetailType.None:
                        return ElementType.NoneEnd;
                    case EventDetailType.Message:
                        return ElementType.MessageEnd;
                    case EventDetailType.Error:
                        return ElementType.ErrorEnd;
                    case EventDetailType.Cancel:
                        return ElementType.CancelEnd;
                    case EventDetailType.Compensate:
                        return ElementType.CompensateEnd;
                    case EventDetailType.Signal:
                        return ElementType.SignalEnd;
                    case EventDetailType.Terminate:
                        return ElementType.TerminateEnd;
                    case EventDetailType.Multiple:
                        return ElementType.MultipleEnd;
                    default:
                        return ElementType.NoneEnd;
                }
            }
        }
        #endregion

        #region IEvent
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="ReadOnly")]
        public override EventType EventType
        {
            get
            {
                // The event kind is fixed as End whatever the result details are; only ElementType
                // varies.
                return EventType.End;
            }
        }
        #endregion IEvent

        #region Existing Members
        [Property(false, false, "General", 3)]
        public EventDetailCollection Result { get; private set; }

        #endregion
        #region IGraphicalElement
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification="ReadOnly")]
        public override GraphicalProperties DefaultGraphicalProperties
        {
            get
            {
                // Only the colours are overridden (dark red border, pale red fill); size and other
                // defaults come from the base.
                GraphicalProperties temp = base.DefaultGraphicalProperties;
                temp.BorderColor = Color.FromArgb(153, 0, 0);
                temp.BackgroundColor = Color.FromArgb(238, 170, 170);

                return temp;
            }
        }

        #endregion IGraphicalElement

        #region ICopiable Members

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            EndEvent eventobj = obj as EndEvent;

            if (eventobj != null)
            {
                // The list is cleared before adding, so copying replaces the details instead of
                // appending them; each detail is cloned so the two events do not share detail
                // objects.
                this.Result.Clear();
                foreach (EventDetail eventDetail in eventobj.Result)
                {
                    this.Result.Add((EventDetail) eventDetail.Clone());
                }
             }
        }

        public override object Clone()
        {
            EndEvent newEndEvent = new EndEvent();
            newEndEvent.CopyFrom(this);
            return newEndEvent;
        }
        #endregion ICopiable Members
    }
}
