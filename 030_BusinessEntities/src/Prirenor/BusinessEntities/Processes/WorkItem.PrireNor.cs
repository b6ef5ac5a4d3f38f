using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// That object has relationship with table WorkItem
    /// </summary>
    [TableAttribute(Name = "WORKITEM")]
    public class WorkItem
    {
        //---------------------------
        // Private Varables
        //---------------------------
        private int _id;
        /// <summary>
        /// WorkItem has no association properties for the case or the parent item, so navigating to
        /// them means querying by these ids.
        /// </summary>
        private int _idCase;
        private int _idTask;
        private int _idWorkItemState;
        private DateTime _entryDate;
        /// <summary>
        /// Duration and ExtDuration are non-nullable ints, so both default to 0 on a new item.
        /// </summary>
        private int _duration;
        private DateTime? _estimatedSolutionDate;
        private int? _idParentWorkItem;
        /// <summary>
        /// Both counts are nullable; this class does not keep the current count at or below the
        /// count to wait for.
        /// </summary>
        private int? _subProcessMICurrentCount;
        private int? _subProcessMICountToWaitFor;
        /// <summary>
        /// Id of another WorkItem, with no association declared here to load it.
        /// </summary>
        private int? _idDeferredByWorkItem;
        private int _extDuration;
        private DateTime? _extEstimatedSolutionDate;
        /// <summary>
        /// Nullable int rather than bool, so values other than 0 and 1 can be stored; this class
        /// sets no meaning for them.
        /// </summary>
        private int? _closed;
        /// <summary>
        /// This class does not tie SolutionDate to Closed; each is stored as given.
        /// </summary>
        private DateTime? _solutionDate;
        private int? _idWorkItemScope;
        /// <summary>
        /// Assigned on construction; a loaded row replaces it with the stored guidWorkitem value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private Task _task;
        
         //---------------------------
        // Constructors
        //---------------------------
        public WorkItem()
        {
        }

        //---------------------------
        // Public Properties (Mapped to WorkItem table)
        //---------------------------

        /// <summary>
        /// Gets or sets the WorkItem ID
        /// </summary>
        [ColumnAttribute(Name = "idWorkItem", IsPrimaryKey = true)]
        public int Id
        {
            // The primary key is not marked IsDbGenerated, unlike Workflow and WorkflowClass, so
            // callers must set Id before inserting a row.
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdCase
        /// </summary>
        [ColumnAttribute(Name = "idCase")]
        public int IdCase
        {
            get
            {
                return _idCase;
            }
            set
            {
                _idCase = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdTask
        /// </summary>
        [ColumnAttribute(Name = "idTask")]
        public int IdTask
        {
            get
            {
                return _idTask;
            }
            set
            {
                _idTask = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdWorkItemState
        /// </summary>
        [ColumnAttribute(Name = "idWorkItemState")]
        public int IdWorkItemState
        {
            get
            {
                return _idWorkItemState;
            }
            set
            {
                _idWorkItemState = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem EntryDate
        /// </summary>
        [ColumnAttribute(Name = "wiEntryDate")]
        public DateTime EntryDate
        {
            get
            {
                return _entryDate;
            }
            set
            {
                _entryDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem Duration
        /// </summary>
        [ColumnAttribute(Name = "wiDuration")]
        public int Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem EstimatedSolutionDate
        /// </summary>
        [ColumnAttribute(Name = "wiEstimatedSolutionDate")]
        public DateTime? EstimatedSolutionDate
        {
            get
            {
                return _estimatedSolutionDate;
            }
            set
            {
                _estimatedSolutionDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdParentWorkItem
        /// </summary>
        [ColumnAttribute(Name = "idParentWorkItem")]
        public int? IdParentWorkItem
        {
            get
            {
                return _idParentWorkItem;
            }
            set
            {
                _idParentWorkItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem SubProcessMICurrentCount
        /// </summary>
        [ColumnAttribute(Name = "wiSubProcMICurrCount")]
        public int? SubProcessMICurrentCount
        {
            get
            {
                return _subProcessMICurrentCount;
            }
            set
            {
                _subProcessMICurrentCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem SubProcMICountToWaitFor
        /// </summary>
        [ColumnAttribute(Name = "wiSubProcMICountToWaitFor")]
        public int? SubProcMICountToWaitFor
        {
            get
            {
                return _subProcessMICountToWaitFor;
            }
            set
            {
                _subProcessMICountToWaitFor = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdDeferredByWorkItem
        /// </summary>
        [ColumnAttribute(Name = "idDeferredByWorkItem")]
        public int? IdDeferredByWorkItem
        {
            get
            {
                return _idDeferredByWorkItem;
            }
            set
            {
                _idDeferredByWorkItem = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem ExtDuration
        /// </summary>
        [ColumnAttribute(Name = "wiExtDuration")]
        public int ExtDuration
        {
            get
            {
                return _extDuration;
            }
            set
            {
                _extDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem ExtEstimatedSolutionDate
        /// </summary>
        [ColumnAttribute(Name = "wiExtEstimatedSolutionDate")]
        public DateTime? ExtEstimatedSolutionDate
        {
            get
            {
                return _extEstimatedSolutionDate;
            }
            set
            {
                _extEstimatedSolutionDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem Closed
        /// </summary>
        [ColumnAttribute(Name = "wiClosed")]
        public int? Closed
        {
            get
            {
                return _closed;
            }
            set
            {
                _closed = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem SolutionDate
        /// </summary>
        [ColumnAttribute(Name = "wiSolutionDate")]
        public DateTime? SolutionDate
        {
            get
            {
                return _solutionDate;
            }
            set
            {
                _solutionDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem IdWorkItemScope
        /// </summary>
        [ColumnAttribute(Name = "idWorkItemScope")]
        public int? IdWorkItemScope
        {
            get
            {
                return _idWorkItemScope;
            }
            set
            {
                _idWorkItemScope = value;
            }
        }

        /// <summary>
        /// Gets or sets the WorkItem Guid
        /// </summary>
        [ColumnAttribute(Name = "guidWorkitem")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Relationship with Task by IdTask column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdTask", OtherKey = "Id")]
        public Task Task
        {
            // Setting Task does not update IdTask; IdTask is the value saved to the row.
            get
            {
                return _task;
            }
            set
            {
                _task = value;
            }
        }
    }
}
