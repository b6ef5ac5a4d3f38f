/*
 * Copies a gate's outgoing sequence flow and its assignments from another gate; Clone makes an
 * empty Gate and fills it through CopyFrom, after the base copy has run.
 */
using System;
using System.Collections.Generic;
using PrireNor.PM.BusinessEntities.Common;

namespace PrireNor.PM.BusinessEntities.BPMN
{
    [Serializable]
    public class Gate : SupportingElement, ICopiable, ICloneable
    {
        private SequenceFlow _outgoingSequenceFlowRef;

        public Gate()
        {
            this.Assignments = new List<Assignment>();
        }

        public SequenceFlow OutgoingSequenceFlowRef
        {
            get { return _outgoingSequenceFlowRef; }
            set { _outgoingSequenceFlowRef = value; }
        }
        public List<Assignment> Assignments { get; private set; }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            // A source that is not a Gate gets only the base copy, and this gate's own fields stay
            // as they were.
            var node = obj as Gate;
            if (node != null)
            {
                // The flow is shared by reference, while each assignment below is cloned, so the
                // copy owns its own assignment objects.
                this.OutgoingSequenceFlowRef = node.OutgoingSequenceFlowRef;
				// Clearing first means a repeated copy replaces the list instead of appending to
				// it.
				this.Assignments.Clear();
				foreach (var assignment in node.Assignments)
				{
					this.Assignments.Add((Assignment)assignment.Clone());
				}
            }
        }
        public override object Clone()
        {
            var clone = new Gate();
            clone.CopyFrom(this);
            return clone;
        }
    }
}
