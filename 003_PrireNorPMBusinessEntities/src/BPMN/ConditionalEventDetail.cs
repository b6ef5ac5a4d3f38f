/*
 * Defines the event detail of a conditional event and the condition it refers to, both copyable
 * field by field. CopyFrom runs the base copy first, then takes its own fields, cloning nested
 * objects, but only when the source is of the same type. Clone creates an empty instance and fills
 * it through CopyFrom.
 */
using System;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// Event detail for conditional (rule) events: the condition that triggers the event.
    /// </summary>
    [Serializable]
    public class ConditionalEventDetail : EventDetail, ICopiable, ICloneable
    {
        public ConditionalEventDetail()
            : base()
        {
        }

        /// <summary>
        /// Fixed per type and read-only, so CopyFrom has nothing to copy for it.
        /// </summary>
        public override EventDetailType EventDetailType
        {
            get { return EventDetailType.Conditional; }
        }

        public Condition ConditionRef { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            // If obj is another kind of object, the as cast yields null and only the base fields
            // are copied.
            ConditionalEventDetail eventDetail = obj as ConditionalEventDetail;
            if (eventDetail != null)
            {
                this.ConditionRef = eventDetail.ConditionRef == null ? null : (Condition)eventDetail.ConditionRef.Clone();
            }
        }

        public override object Clone()
        {
            ConditionalEventDetail newEventDetail = new ConditionalEventDetail();
            newEventDetail.CopyFrom(this);
            return newEventDetail;
        }
    }

    /// <summary>
    /// A named condition with its expression (BPMN 1.x supporting element).
    /// </summary>
    [Serializable]
    public class Condition : SupportingElement, ICopiable, ICloneable
    {
        public Expression ConditionExpression { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Condition condition = obj as Condition;
            if (condition != null)
            {
                // A null expression stays null; otherwise this condition gets its own clone.
                this.ConditionExpression = condition.ConditionExpression == null ? null : (Expression)condition.ConditionExpression.Clone();
            }
        }

        public override object Clone()
        {
            Condition condition = new Condition();
            condition.CopyFrom(this);
            return condition;
        }
    }
}
