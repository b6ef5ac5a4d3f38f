using System;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;


namespace PrireNor.BusinessEntities.Processes {
    /// <summary>
    /// Information about task events
    /// </summary>
    [Table(Name = "TASKEVENT")]
    public class TaskEvent {
        /// <summary>
        /// Zero until LINQ to SQL inserts the row; the database assigns the key because Id is
        /// marked IsDbGenerated.
        /// </summary>
        private int _id = default(int);
        private int _idTask = default(int);
        /// <summary>
        /// A null here is written as NULL, so an event need not reference a rule.
        /// </summary>
        private int? _idRule = null;
        /// <summary>
        /// Null means the event has no delay time set. Any non-null value, including zero, is
        /// stored as given.
        /// </summary>
        private int? _time = null;
        private TaskEventType? _taskEventType = null;
        private int _order = default(int);
        /// <summary>
        /// Every new instance gets a fresh Guid. For loaded rows, the mapped Guid property replaces
        /// it with the stored value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private Guid? _idPolicy = null;
        private Guid? _idPolicyVersion = null;
        private MetadataDeploymentState _deploymentState = default(MetadataDeploymentState);
        /// <summary>
        /// New events start enabled. A loaded row takes whatever tskEvEnabled holds in the
        /// database.
        /// </summary>
        private bool _tskEvEnabled = true;
        private int? _idInterfaceInstance = null;
        private int? _idLetterBinding = null;
        private int? _idMessageTemplateBinding = null;
        private Guid? _idDocumentTemplate = null;

        /// <summary>
        /// The unique id of this task event
        /// </summary>
        [Column(Name = "idTaskEvent", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The id of the task for which this task event is defined
        /// </summary>
        [Column(Name = "idTask")]
        public int IdTask {
            get { return _idTask; }
            set { _idTask = value; }
        }

        /// <summary>
        /// The id of the rule to be executed
        /// </summary>
        [Column(Name = "idRule")]
        public int? IdRule {
            get { return _idRule; }
            set { _idRule = value; }
        }

        /// <summary>
        /// Given we'd like to define to different actions, we've introduced 
        /// a delay time. The task logic itself will be executed at Begin 
        /// in spite of the task event.
        /// </summary>
        [Column(Name = "tskEvTime")]
        public int? Time {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// The type of the task event
        /// </summary>
        [Column(Name = "idTaskEventType")]
        public TaskEventType? TaskEventType {
            get { return _taskEventType; }
            set { _taskEventType = value; }
        }

        /// <summary>
        /// Enumerates a task for this case
        /// </summary>
        [Column(Name = "tskEvOrder")]
        public int Order {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Unique id for metadata comparison
        /// </summary>
        [Column(Name = "guidTaskEvent")]
        public Guid Guid {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Id policy for notification subscription
        /// </summary>
        [Column(Name = "idBAPolicy")]
        public Guid? IdPolicy {
            get { return _idPolicy; }
            set { _idPolicy = value; }
        }

        /// <summary>
        /// Id policy version for notification subscription
        /// </summary>
        [Column(Name = "idBAPolicyVersion")]
        public Guid? IdPolicyVersion {
            get { return _idPolicyVersion; }
            set { _idPolicyVersion = value; }
        }

        /// <summary>
        /// Deploy informacion
        /// </summary>
        [Column(Name = "dplyTaskEvent")]
        public MetadataDeploymentState DeploymentState {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Indicates whether this task event is enabled
        /// </summary>
        [Column(Name = "tskEvEnabled")]
        public bool Enabled {
            get { return _tskEvEnabled; }
            set { _tskEvEnabled = value; }
        }

        /// <summary>
        /// Interface Instance for Rest or Soap service call
        /// </summary>
        [Column(Name = "idInterfaceInstance")]
        public int? IdInterfaceInstance {
            get { return _idInterfaceInstance; }
            set { _idInterfaceInstance = value; }
        }

        /// <summary>
        /// Letter Binding for Letter type task events
        /// </summary>
        [Column(Name = "idBizLetterBinding")]
        public int? IdLetterBinding {
            get { return _idLetterBinding; }
            set { _idLetterBinding = value; }
        }

        /// <summary>
        /// Message Template Binding for Letter type task events
        /// </summary>
        [Column(Name = "idMessageTemplateBinding")]
        public int? IdMessageTemplateBinding {
            get { return _idMessageTemplateBinding; }
            set { _idMessageTemplateBinding = value; }
        }

        /// <summary>
        /// Document Template Binding
        /// </summary>
        [Column(Name = "idDocumentTemplateBinding")]
        public Guid? IdDocumentTemplateBinding {
            get { return _idDocumentTemplate; }
            set { _idDocumentTemplate = value; }
        }

        /// <summary>
        /// The Task for this Task Event
        /// </summary>
        private Task _task = default(Task);
        /// <summary>
        /// Joins this event's IdTask to Task.Id. The reference stays null unless the data context
        /// loads or assigns it.
        /// </summary>
        [Association(ThisKey = "IdTask", OtherKey = "Id")]
        public Task Task {
            get { return _task; }
            set { _task = value; }
        }
    }
}
