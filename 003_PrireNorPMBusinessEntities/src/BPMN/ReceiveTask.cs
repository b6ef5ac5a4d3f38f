namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// Defines a receive task class information
    /// </summary>
    [Serializable]
    public class ReceiveTask : Task, PrireNor.PM.BusinessEntities.Common.ICopiable
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ReceiveTask"/> class.
        /// </summary>
        public ReceiveTask()
        {               
        }
        #endregion

        #region Public Properties
       
        /// <summary>
        /// Gets or sets the message ref.
        /// </summary>
        /// <value>The message ref.</value>
        public Message MessageRef
        {
            get
            {
                return this.messageRef;
            }
            set
            {
                this.messageRef = value;
            }
        }

        /// <summary>
        /// Gets or sets the instantiate value.
        /// </summary>
        /// <value>The instantiate value.</value>
        public bool Instantiate
        {
            get
            {
                return this.instantiate;
            }
            set
            {
                this.instantiate = value;
            }
        }

        /// <summary>
        /// Gets or sets the implementation.
        /// </summary>
        /// <value>The implementation.</value>
        public Implementation Implementation
        {
            get
            {
                return this.implementation;
            }
            set
            {
                this.implementation = value;
            }
        }

        /// <summary>
        /// Gets the type of the task.
        /// </summary>
        /// <value>The type of the task.</value>
        public override TaskType TaskType
        {
            get
            {
                return TaskType.Receive;
            }
        }

        /// <summary>
        /// Gets the type of the element.
        /// </summary>
        /// <value>The type of the element.</value>
        public override ElementType ElementType
        {
            get
            {
                return ElementType.ReceiveTask;
            }
        }
        #endregion

        #region Private Attributes
        private Message messageRef;
        private bool instantiate;
        private Implementation implementation;
        #endregion
        #region ICopiable Members

        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            ReceiveTask task = obj as ReceiveTask;
            if (task != null)
            {
                // When the source has no message, the current messageRef is kept rather than
                // cleared. The message is cloned, while the implementation is shared by reference.
                if (task.messageRef != null)
                {
                    this.messageRef = (Message)task.messageRef.Clone();
                }
                this.instantiate = task.instantiate;
                this.implementation = task.implementation;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a cloned copy of ReceiveTask.
        /// </summary>
        /// <returns>The cloned ReceiveTask.</returns>
        public override object Clone()
        {
            // Clone goes through CopyFrom, so the copy has the same id as the original.
            ReceiveTask eTask = new ReceiveTask();
            eTask.CopyFrom(this);

            return eTask;
        }
        #endregion
    }
}
