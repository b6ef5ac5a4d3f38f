namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    using System;

    /// <summary>
    /// Value object that decribes a single AsynchronousActivity
    /// </summary>
    public class AsynchronousActivity
    {
        /// <summary>
        /// Holds the Id Asynchronous working item
        /// </summary>
        private long _idAsynchWorkItem;

        /// <summary>
        /// Holds the RadNumber.
        /// </summary>
        private string _radNumber;

        /// <summary>
        /// Holds the Id Case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Holds the Id WorkItem
        /// </summary>
        private long _idWorkItem;

        /// <summary>
        /// Holds the task display name.
        /// </summary>
        private string _tskDisplayName;

        /// <summary>
        /// Holds the workflow class display name.
        /// </summary>
        private string _wfClsDisplayName;

        /// <summary>
        /// Holds the task name.
        /// </summary>
        private string _tskName;

        /// <summary>
        /// Holds the Attempts.
        /// </summary>
        private int _awCurrentRetries;

        /// <summary>
        /// Holds the creation Date.
        /// </summary>
        private DateTime _CreationDate;

        /// <summary>
        /// Holds the last process date.
        /// </summary>
        private DateTime? _lastProcessDate;

        /// <summary>
        /// Holds the Id WfClass
        /// </summary>
        private int _idWfClass;

        /// <summary>
        /// Holds the Id Application
        /// </summary>
        private int _idApplication;

        /// <summary>
        /// Holds the Id Task.
        /// </summary>
        private int _idTask;

        /// <summary>
        /// Holds the Count.
        /// </summary>
        private int _count;

        /// <summary>
        /// Initializes a new instance of the <see cref="AsynchronousActivity" /> class
        /// </summary>
        public AsynchronousActivity()
        {
        }

        /// <summary>
        /// Gets or sets the WorkItem.
        /// </summary>
        /// <value>The WorkItem.</value>
        public long WorkItem
        {
            // Each property below only wraps its backing field, with no validation or conversion.
            get { return this._idWorkItem; }
            set { this._idWorkItem = value; }
        }

        /// <summary>
        /// Gets or sets the RadNumber.
        /// </summary>
        /// <value>The RadNumber.</value>
        public string RadNumber
        {
            get { return this._radNumber; }
            set { this._radNumber = value; }
        }

        /// <summary>
        /// Gets or sets the Case.
        /// </summary>
        /// <value>The Case.</value>
        public int Case
        {
            get { return this._idCase; }
            set { this._idCase = value; }
        }

        /// <summary>
        /// Gets or sets the workflow class display name.
        /// </summary>
        /// <value>The workflow class display name.</value>
        public string WfClsDisplayName
        {
            get { return this._wfClsDisplayName; }
            set { this._wfClsDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the TskDisplayName.
        /// </summary>
        /// <value>The TskDisplayName.</value>
        public string TskDisplayName
        {
            get { return this._tskDisplayName; }
            set { this._tskDisplayName = value; }
        }

        /// <summary>
        /// Gets or sets the TskName.
        /// </summary>
        /// <value>The TskName.</value>
        public string TskName
        {
            get { return this._tskName; }
            set { this._tskName = value; }
        }

        /// <summary>
        /// Gets or sets LastProcessDate.
        /// </summary>
        /// <value>The LastProcessDate.</value>
        public DateTime? LastProcessDate
        {
            // Nullable so that an activity never processed can report no date, unlike
            // CreationDate, which always holds a value.
            get { return this._lastProcessDate; }
            set { this._lastProcessDate = value; }
        }

        /// <summary>
        /// Gets or sets CreationDate.
        /// </summary>
        /// <value>The CreationDate.</value>
        public DateTime CreationDate
        {
            get { return this._CreationDate; }
            set { this._CreationDate = value; }
        }

        /// <summary>
        /// Gets or sets the RetriesActive.
        /// </summary>
        /// <value>The RetriesActive.</value>
        public int AwCurrentRetries
        {
            // The backing field holds the attempt count, even though the summary says
            // RetriesActive.
            get { return this._awCurrentRetries; }
            set { this._awCurrentRetries = value; }
        }

        /// <summary>
        /// Gets or sets the AsynchWorkItem.
        /// </summary>
        /// <value>The AsynchWorkItem.</value>
        public long AsynchWorkItem
        {
            // Identifies the asynchronous work item record, which is separate from WorkItem above.
            get { return this._idAsynchWorkItem; }
            set { this._idAsynchWorkItem = value; }
        }

        /// <summary>
        /// Gets or sets the Application.
        /// </summary>
        /// <value>The Application.</value>
        public int Application
        {
            get { return this._idApplication; }
            set { this._idApplication = value; }
        }

        /// <summary>
        /// Gets or sets the WfClass.
        /// </summary>
        /// <value>The WfClass.</value>
        public int WfClass
        {
            get { return this._idWfClass; }
            set { this._idWfClass = value; }
        }

        /// <summary>
        /// Gets or sets the Task.
        /// </summary>
        /// <value>The Task.</value>
        public int Task
        {
            get { return this._idTask; }
            set { this._idTask = value; }
        }

        /// <summary>
        /// Gets or sets the Count.
        /// </summary>
        /// <value>The Count.</value>
        public int Count
        {
            // A plain stored number; nothing here computes it from the other fields.
            get { return this._count; }
            set { this._count = value; }
        }
    }
}
