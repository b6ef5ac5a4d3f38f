/*
 * Pairs a target property with a source expression and an assign time; CopyFrom copies these onto
 * an existing instance and Clone builds a fresh one through it.
 */
using System;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    /// <summary>
    /// BPMN 1.x assignment: sets a property from an expression at a given time.
    /// </summary>
    [Serializable]
    public class Assignment : SupportingElement
    {
        public Property To { get; set; }

        public Expression From { get; set; }

        public AssignTime AssignTime { get; set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);
            Assignment assignment = obj as Assignment;
            if (assignment != null)
            {
                // To and From are replaced by their own Clone results rather than shared, and a
                // null in the source leaves null here.
                this.To = assignment.To == null ? null : (Property)assignment.To.Clone();
                this.From = assignment.From == null ? null : (Expression)assignment.From.Clone();
                this.AssignTime = assignment.AssignTime;
            }
        }

        public override object Clone()
        {
            Assignment assignment = new Assignment();
            assignment.CopyFrom(this);
            return assignment;
        }
    }
}
