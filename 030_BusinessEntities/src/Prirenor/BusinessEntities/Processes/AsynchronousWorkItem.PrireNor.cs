namespace PrireNor.BusinessEntities.Processes
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Defines the <see cref="AsynchronousWorkItem"/> class
    /// </summary>
    [Table(Name = "ASYNCHWORKITEM")]
    public class AsynchronousWorkItem
    {
        #region Private variables

        /// <summary>
        /// Variable for the id
        /// </summary>
        private int _id;

        /// <summary>
        /// Variable for the id work item
        /// </summary>
        private int _idWorkItem;

        /// <summary>
        /// Variable for the current of retries
        /// </summary>
        private int _currentRetries;

        /// <summary>
        /// Variable for enable
        /// </summary>
        private bool _enabled;

        /// <summary>
        /// Variable for the creation date
        /// </summary>
        private DateTime _creationDate;

        /// <summary>
        /// Variable for the last process date
        /// </summary>
        private DateTime? _lastProcessDate;

        /// <summary>
        /// Variable for the state
        /// </summary>
        private int _state;

        /// <summary>
        /// Variable for the processing
        /// </summary>
        private bool _isProcessing;

        /// <summary>
        /// Variable for the id case
        /// </summary>
        private int _idCase;

        /// <summary>
        /// Variable for the id task
        /// </summary>
        private int _idTask;

        /// <summary>
        /// Variable for the id work item scope
        /// </summary>
        private int? _idWorkItemScope;
        #endregion

        #region Private variables - Subprocess elements

        /// <summary>
        /// The IsAsynchrounousSubProcess is asynchroun subprocess
        /// </summary>
        private bool _isAsynchrounousSubProcess;

        /// <summary>
        /// The SubProcessContext is a subprocess context
        /// </summary>
        private byte[] _subProcessContext;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [Column(Name = "idAsynchWorkitem", IsPrimaryKey = true)]
        public int Id
        {
            // The key is not marked as database generated, so LINQ to SQL sends whatever value is
            // set here on insert; callers must assign it before saving.
            get
            {
                return this._id;
            }

            // Changing the key of a tracked instance after it is attached is rejected by LINQ to
            // SQL, so set it only on new objects.
            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Gets or sets the IdWorkItem value.
        /// </summary>
        [Column(Name = "idWorkitem")]
        public int IdWorkItem
        {
            get
            {
                return this._idWorkItem;
            }

            set
            {
                this._idWorkItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the CurrentRetries value.
        /// </summary>
        [Column(Name = "awCurrentRetries")]
        public int CurrentRetries
        {
            get
            {
                return this._currentRetries;
            }

            set
            {
                // The counter is stored as given; no upper limit or reset is applied by this
                // class.
                this._currentRetries = value;
            }
        }

        /// <summary>
        /// Gets or sets the Enabled value.
        /// </summary>
        [Column(Name = "awEnabled")]
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                this._enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the CreationDate value.
        /// </summary>
        [Column(Name = "awCreationDate")]
        public DateTime CreationDate
        {
            get
            {
                // Not nullable, so an unset value persists as DateTime.MinValue, which lies
                // outside the SQL Server datetime range and fails on insert.
                return this._creationDate;
            }

            set
            {
                this._creationDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the LastProcessDate value.
        /// </summary>
        [Column(Name = "awLastProcessDate")]
        public DateTime? LastProcessDate
        {
            get
            {
                // Null means the item has not been processed yet; the column must allow nulls for
                // this mapping to load.
                return this._lastProcessDate;
            }

            set
            {
                this._lastProcessDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the State value.
        /// </summary>
        [Column(Name = "awState")]
        public int State
        {
            get
            {
                return this._state;
            }

            set
            {
                // Stored as a raw integer with no enum mapping, so any value passes through
                // unchecked.
                this._state = value;
            }
        }

        /// <summary>
        /// Gets or sets the IsProcessing value.
        /// </summary>
        [Column(Name = "awProcessing")]
        public bool IsProcessing
        {
            get
            {
                return this._isProcessing;
            }

            set
            {
                // Persisted flag only; this class takes no lock, so concurrent runners must
                // coordinate through the database row.
                this._isProcessing = value;
            }
        }

        /// <summary>
        /// Gets or sets the IdCase value.
        /// </summary>
        [Column(Name = "idCase")]
        public int IdCase
        {
            get
            {
                return this._idCase;
            }

            set
            {
                this._idCase = value;
            }
        }

        /// <summary>
        /// Gets or sets the IdTask value.
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask
        {
            get
            {
                return this._idTask;
            }

            set
            {
                this._idTask = value;
            }
        }

        /// <summary>
        /// Gets or sets the IdWorkItemScope value.
        /// </summary>
        [Column(Name = "idWorkItemScope")]
        public int? IdWorkItemScope
        {
            get
            {
                // Nullable, so an item without an enclosing scope maps to a database null rather
                // than zero.
                return this._idWorkItemScope;
            }

            set
            {
                this._idWorkItemScope = value;
            }
        }

        #endregion

        #region Public properties - Subprocess elements

        /// <summary>
        /// Gets or sets the IsAsynchrounousSubProcess value
        /// </summary>
        [Column(Name = "bAsynchSubProcess")]
        public bool IsAsynchrounousSubProcess
        {
            get
            {
                return this._isAsynchrounousSubProcess;
            }

            set
            {
                this._isAsynchrounousSubProcess = value;
            }
        }

        /// <summary>
        /// Gets or sets the SubProcessContext value
        /// </summary>
        [Column(Name = "awSubProcessContext")]
        public byte[] SubProcessContext
        {
            get
            {
                return this._subProcessContext;
            }

            set
            {
                // The array is stored and returned by reference, so changing its contents after
                // assignment changes what is saved.
                this._subProcessContext = value;
            }
        }

        #endregion
    }
}
