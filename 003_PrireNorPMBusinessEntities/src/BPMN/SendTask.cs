/*
 * A BPMN 1.x send task that sends the message in MessageRef through an Implementation. It reports
 * itself as a send task for both the task type and the element type. Copying goes through CopyFrom
 * after the base task's fields, and Clone fills a fresh SendTask that way.
 */
namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// Defines a send task class information (BPMN 1.x): the task sends MessageRef through its
    /// implementation.
    /// </summary>
    [Serializable]
    public class SendTask : Task, PrireNor.PM.BusinessEntities.Common.ICopiable
    {
        /// <summary>
        /// Message sent by the task; after CopyFrom each task holds its own clone of it.
        /// </summary>
        private Message messageRef;
        /// <summary>
        /// A plain reference, so tasks copied from one another point at the same Implementation.
        /// </summary>
        private Implementation implementation;

        public Message MessageRef
        {
            get { return this.messageRef; }
            set { this.messageRef = value; }
        }

        public Implementation Implementation
        {
            get { return this.implementation; }
            set { this.implementation = value; }
        }

        public override TaskType TaskType
        {
            get { return TaskType.Send; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.SendTask; }
        }

        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            SendTask task = obj as SendTask;
            if (task != null)
            {
                // As in ReceiveTask: the message is cloned, the implementation shared.
                if (task.messageRef != null)
                {
                    this.messageRef = (Message)task.messageRef.Clone();
                }
                this.implementation = task.implementation;
            }
        }

        public override object Clone()
        {
            SendTask task = new SendTask();
            task.CopyFrom(this);
            return task;
        }
    }
}
