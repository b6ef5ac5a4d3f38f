namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Value object that decribes a single work item assignee
    /// </summary>
    public class Assignee
    {
        /// <summary>
        /// Holds the Id User
        /// </summary>
        private int _idUser;

        /// <summary>
        /// Holds the Id Work item
        /// </summary>
        private long _idWorkitem;

        /// <summary>
        /// Holds the User name.
        /// </summary>
        private string _userName;

        /// <summary>
        /// Holds the Full name.
        /// </summary>
        private string _fullName;

        /// <summary>
        /// Holds the Task name.
        /// </summary>
        private string _tskName;

        /// <summary>
        /// Holds the Id Task.
        /// </summary>
        private int _idTask;

        /// <summary>
        /// Holds if is an event or not.
        /// </summary>
        private bool _isEvent;

        /// <summary>
        /// Is delegator or not.
        /// </summary>
        private bool _isDelegator;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assignee" /> class
        /// </summary>
        public Assignee()
        {
        }

        /// <summary>
        /// Gets or sets the IdUser.
        /// </summary>
        /// <value>The IdUser.</value>
        public int IdUser
        {
            // Each property below only wraps its backing field; IdActivity and IdAdhocTask at the
            // end are auto-properties instead.
            get { return this._idUser; }
            set { this._idUser = value; }
        }

        /// <summary>
        /// Gets or sets the IdWorkitem.
        /// </summary>
        /// <value>The IdWorkitem.</value>
        public long IdWorkitem
        {
            get { return this._idWorkitem; }
            set { this._idWorkitem = value; }
        }

        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        /// <value>The UserName.</value>
        public string UserName
        {
            get { return this._userName; }
            set { this._userName = value; }
        }

        /// <summary>
        /// Gets or sets the FullName.
        /// </summary>
        /// <value>The FullName.</value>
        public string FullName
        {
            get { return this._fullName; }
            set { this._fullName = value; }
        }

        /// <summary>
        /// Gets or sets the TaskName.
        /// </summary>
        /// <value>The TaskName.</value>
        public string TaskName
        {
            // The property is named TaskName while its backing field is _tskName.
            get { return this._tskName; }
            set { this._tskName = value; }
        }

        /// <summary>
        /// Gets or sets the IdTask.
        /// </summary>
        /// <value>The IdTask.</value>
        public int IdTask
        {
            get { return this._idTask; }
            set { this._idTask = value; }
        }

        /// <summary>
        /// Gets or sets the IsEvent.
        /// </summary>
        /// <value>The IsEvent.</value>
        public bool IsEvent
        {
            // The two flags are independent booleans; nothing here prevents both from being true.
            get { return this._isEvent; }
            set { this._isEvent = value; }
        }

        /// <summary>
        /// Gets or sets the IsDelegator.
        /// </summary>
        /// <value>The IsDelegator.</value>
        public bool IsDelegator
        {
            get { return this._isDelegator; }
            set { this._isDelegator = value; }
        }

        /// <summary>
        /// Both are Guid.Empty unless they are assigned; they may apply to ad hoc assignments
        /// rather than workflow tasks.
        /// </summary>
        public Guid IdActivity { get; set; }
        public Guid IdAdhocTask { get; set; }
    }
}
