namespace PrireNor.PM.BusinessEntities.BPMN
{
    using System;
    using PrireNor.PM.BusinessEntities.Common;

    /// <summary>
    /// Defines a user task class information
    /// </summary>
    [Serializable]
    public class UserTask : Task, PrireNor.PM.BusinessEntities.Common.ICopiable
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="UserTask"/> class.
        /// </summary>
        public UserTask()
        {               
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the in message ref.
        /// </summary>
        /// <value>The in message ref.</value>
        public Message InMessageRef
        {
            get
            {
                return this.inMessageRef;
            }
            set
            {
                this.inMessageRef = value;
            }
        }

        /// <summary>
        /// Gets or sets the out message ref.
        /// </summary>
        /// <value>The out message ref.</value>
        public Message OutMessageRef
        {
            get
            {
                return this.outMessageRef;
            }
            set
            {
                this.outMessageRef = value;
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
                return TaskType.User;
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
                return ElementType.UserTask;
            }
        }

        /// <summary>
        /// Gets or sets the BACost .
        /// </summary>
        /// <value>The BACost.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BACost
        {
            get
            {
                return this._baCost;
            }
            set
            {
                this._baCost = value;
            }
        }

        /// <summary>
        /// Gets or sets the BAPriority .
        /// </summary>
        /// <value>The BAPriority.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int BAPriority
        {
            get
            {
                return this._baPriority;
            }
            set
            {
                this._baPriority = value;
            }
        }

        /// <summary>
        /// Gets or sets the BA help text.
        /// </summary>
        /// <value>The BA help text.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 250, ApplicationType.PrireNorStudioModeler)]
        public string BAHelpText
        {
            get
            {
                return this._baHelpText;
            }
            set
            {
                this._baHelpText = value;
            }
        }

        /// <summary>
        /// Gets or sets the BA URL Help.
        /// </summary>
        /// <value>The BA URL Help.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 1000, ApplicationType.PrireNorStudioModeler)]
        public string BAUrlHelp
        {
            get
            {
                return this._baUrlHelp;
            }
            set
            {
                this._baUrlHelp = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [BA reassign].
        /// </summary>
        /// <value><c>true</c> if [BA reassign]; otherwise, <c>false</c>.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAReassign
        {
            get
            {
                return this._baReassign;
            }
            set
            {
                this._baReassign = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [BA notify].
        /// </summary>
        /// <value><c>true</c> if [BA notify]; otherwise, <c>false</c>.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BANotify
        {
            get
            {
                return this._baNotify;
            }
            set
            {
                this._baNotify = value;
            }
        }

        /// <summary>
        /// Gets or sets the BA duration.
        /// </summary>
        /// <value>The BA duration.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BADuration
        {
            get
            {
                return this._baDuration;
            }
            set
            {
                this._baDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [BA is singleton].
        /// </summary>
        /// <value><c>true</c> if [BA is singleton]; otherwise, <c>false</c>.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public bool BAIsSingleton
        {
            get
            {
                return this._baIsSingleton;
            }
            set
            {
                this._baIsSingleton = value;
            }
        }

        /// <summary>
        /// Gets or sets the duration of the BA timer event.
        /// </summary>
        /// <value>The duration of the BA timer event.</value>
        [PrireNor.PM.BusinessEntities.Common.Property(false, true, "General", 0, ApplicationType.PrireNorStudioModeler)]
        public int? BATimerEventDuration
        {
            get
            {
                return this._baTimerEventDuration;
            }
            set
            {
                this._baTimerEventDuration = value;
            }
        }
        #endregion

        #region Private Attributes
        private Message inMessageRef;
        private Message outMessageRef;
        private Implementation implementation;
        private int _baCost;
        private int _baPriority;
        private string _baHelpText;
        private string _baUrlHelp;
        private bool _baReassign;
        private bool _baNotify;
        private int? _baDuration;
        private bool _baIsSingleton;
        private int? _baTimerEventDuration;
        #endregion

        #region ICopiable Members

        /// <summary>
        /// Copies values form the instance specified.
        /// </summary>
        /// <param name="obj">The obj.</param>
        public override void CopyFrom(object obj)
        {
            base.CopyFrom(obj);

            UserTask task = obj as UserTask;
            if (task != null)
            {
                // Message references and the implementation are copied by reference, not cloned,
                // so the copy shares these objects with its source.
                this.inMessageRef = task.inMessageRef;
                this.outMessageRef = task.outMessageRef;
                this.implementation = task.implementation;
                this._baCost = task._baCost;
                this._baPriority = task._baPriority;
                this._baHelpText = task._baHelpText;
                this._baUrlHelp = task._baUrlHelp;
                this._baReassign = task._baReassign;
                this._baNotify = task._baNotify;
                this._baDuration = task._baDuration;
                this._baIsSingleton = task._baIsSingleton;
                // The BA fields are copied directly through their private fields, bypassing the
                // property setters.
                this._baTimerEventDuration = task._baTimerEventDuration;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a cloned copy of UserTask.
        /// </summary>
        /// <returns>The cloned UserTask.</returns>
        public override object Clone()
        {
            // Clone builds a new task and copies into it through the whole CopyFrom chain, so the
            // result keeps the same id.
            UserTask eTask = new UserTask();
            eTask.CopyFrom(this);

            return eTask;
        }
        #endregion
    }
}
