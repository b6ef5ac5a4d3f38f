/*
 * Describes one task of a case: work item and task ids, a color state, a name, an optional date,
 * assignees, an optional task type and a work item state name. Four constructors take growing sets
 * of these values and explicitly null most of the nullable ones they don't take. The two
 * constructors that take assignees never set WorkItemState, so it stays null there.
 */
using System;
using System.Collections;
using PrireNor.Defs;


namespace PrireNor.Web.Services.Rest.ProcessesHandler.Model.ValueObject
{
    /// <summary>
    /// Class that represents the tasks information
    /// </summary>
    public class TasksInfoVO
    {
        private long _idWorkItem;
        private int _idTask;
        private string _colorState;
        private string _taskName;
        private DateTime? _dateTime;
        /// <summary>
        /// ArrayList is untyped, so this class does not fix the element type of the assignees and
        /// readers must cast each item.
        /// </summary>
        private ArrayList _assignees;
        /// <summary>
        /// Nullable so that "no task type" can be told apart from every ETaskType value. Only the
        /// last constructor sets it.
        /// </summary>
        private ETaskType? _taskType;

        /// <summary>
        /// Workitem
        /// </summary>
        public long IdWorkitem
        {
            get
            {
                return _idWorkItem;
            }
            set
            {
                _idWorkItem = value;
            }
        }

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

        public string ColorState
        {
            get
            {
                return _colorState;
            }
            set
            {
                _colorState = value;
            }
        }

        public string TaskName
        {
            get
            {
                return _taskName;
            }
            set
            {
                _taskName = value;
            }
        }

        /// <summary>
        /// Specific date time
        /// </summary>
        public DateTime? DateTime
        {
            get
            {
                return _dateTime;
            }
            set
            {
                _dateTime = value;
            }
        }

        /// <summary>
        /// Assignees people referenced to the task
        /// </summary>
        public ArrayList Assignees
        {
            get
            {
                return _assignees;
            }
            set
            {
                _assignees = value;
            }
        }

        /// <summary>
        /// Type of task
        /// </summary>
        public ETaskType? TaskType
        {
            get
            {
                return _taskType;
            }
            set
            {
                _taskType = value;
            }
        }

        /// <summary>
        /// Work Item State Name
        /// </summary>
        public string WorkItemState { get; set; }

        public TasksInfoVO()
        { }

        /// <summary>
        /// workitemState is optional, so a call with four arguments binds here and leaves
        /// WorkItemState null.
        /// </summary>
        public TasksInfoVO(long idWorkitem, int idTask, string colorState, string taskName, string workitemState = null)
        {
            IdWorkitem = idWorkitem;
            IdTask = idTask;
            ColorState = colorState;
            TaskName = taskName;
            DateTime = null;
            Assignees = null;
            TaskType = null;
            WorkItemState = workitemState;
        }

        /// <summary>
        /// With six arguments, a string last argument picks this overload and an ArrayList picks
        /// the next one. A bare null literal in that position is ambiguous between the two and
        /// won't compile.
        /// </summary>
        public TasksInfoVO(long idWorkitem, int idTask, string colorState, string taskName, DateTime? dateTime, string workitemState)
        {
            IdWorkitem = idWorkitem;
            IdTask = idTask;
            ColorState = colorState;
            TaskName = taskName;
            DateTime = dateTime;
            Assignees = null;
            TaskType = null;
            WorkItemState = workitemState;
        }

        /// <summary>
        /// WorkItemState is not set here, so it stays null.
        /// </summary>
        public TasksInfoVO(long idWorkitem, int idTask, string colorState, string taskName, DateTime? dateTime, ArrayList assignees)
        {
            IdWorkitem = idWorkitem;
            IdTask = idTask;
            ColorState = colorState;
            TaskName = taskName;
            DateTime = dateTime;
            Assignees = assignees;
            TaskType = null;
        }

        public TasksInfoVO(long idWorkitem, int idTask, string colorState, string taskName, DateTime? dateTime, ArrayList assignees, ETaskType taskType)
        {
            IdWorkitem = idWorkitem;
            IdTask = idTask;
            ColorState = colorState;
            TaskName = taskName;
            DateTime = dateTime;
            Assignees = assignees;
            // The non-nullable taskType argument is converted to the nullable property, so
            // TaskType always has a value after this constructor.
            TaskType = taskType;
        }

    }
}
