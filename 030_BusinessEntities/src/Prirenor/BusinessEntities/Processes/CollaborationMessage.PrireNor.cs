namespace PrireNor.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Defines the <see cref="CollaborationMessage"/> class.
    /// </summary>
    public class CollaborationMessage
    {
        #region Private variables

        /// <summary>
        /// Id variable
        /// </summary>
        private int _id;

        /// <summary>
        /// Points variable
        /// </summary>
        private List<PointF> _points;

        /// <summary>
        /// taskFrom's Id variable
        /// </summary>
        private int _taskFromId;

        /// <summary>
        /// taskTo's Id variable
        /// </summary>
        private int _taskToId;
        #endregion

        /// <summary>
        /// Transition ID
        /// </summary>
         private int _transitionToId;

        /// <summary>
        /// _guid variable.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaborationMessage"/> class. 
        /// </summary>
        public CollaborationMessage()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaborationMessage"/> class.
        /// </summary>
        public CollaborationMessage(int taskFromId, int taskToId)
        {
            // Only the two task keys are set; Id and TransitionToId stay zero until assigned.
            this._taskFromId = taskFromId;
            this._taskToId = taskToId;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        public int Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }
        /// <summary>
        /// Gets or sets the Guid value.
        /// </summary>
        public Guid Guid
        {
            // Each instance gets a new Guid at construction; this class is not table mapped, so
            // nothing restores a stored value.
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the Points
        /// </summary>
        public List<PointF> Points
        {
            get
            {
                // Created lazily so the getter never returns null, even after null is assigned.
                if (this._points == null)
                {
                    this._points = new List<PointF>();
                }

                return this._points;
            }

            set
            {
                this._points = value;
            }
    }
        /// <summary>
        /// Gets or sets the TaskFromId value.
        /// </summary>
        public int TaskFromId
        {
            get
            {
                return this._taskFromId;
            }

            set
            {
                this._taskFromId = value;
            }
        }

        /// <summary>
        /// Gets or sets the TaskToId value.
        /// </summary>
        public int TaskToId
        {
            get
            {
                return this._taskToId;
            }

            set
            {
                this._taskToId = value;
            }
        }

        /// <summary>
         /// Gets or sets the TransitionTo value.
        /// </summary>
         public int TransitionToId
         {
             // Zero until assigned; the two-argument constructor leaves it unset.
             get { return this._transitionToId; }
             set { this._transitionToId = value; }
         }

        #endregion
    }
}
