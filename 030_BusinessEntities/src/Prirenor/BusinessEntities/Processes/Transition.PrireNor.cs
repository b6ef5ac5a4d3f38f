/*
 * Maps one row of the TRANSITION table for LINQ to SQL: a transition in a workflow diagram that
 * links an origin task to a destination task, with its layout, type, deployment state and an
 * optional error code. The scalar properties are field-backed columns. The reference properties
 * and the two lists are association members keyed on those id columns, or on IdTransition in the
 * child tables. TransitionPoint and TransitionCondition rows point back here through their own
 * IdTransition, which is what Points and TransitionConditions match against. No setter validates
 * its value or keeps an id and its referenced object in step.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Xml.Serialization;


namespace PrireNor.BusinessEntities.Processes {
    /// <summary>
    /// Tansition table mapping
    /// </summary>
    [Table(Name = "TRANSITION")]
    public class Transition {
        /// <summary>
        /// Stays 0 on a new, unsaved Transition, because Id is mapped as IsDbGenerated and only the
        /// database assigns the key.
        /// </summary>
        private int _id = default(int);
        /// <summary>
        /// Starts null even though trName is mapped with CanBeNull = false, so a Name must be set
        /// before a new Transition is written.
        /// </summary>
        private string _name = default(string);
        private string _displayName = default(string);
        private string _description = default(string);
        /// <summary>
        /// The three ids are nullable, so a transition may lack an origin task, a destination task
        /// or a workflow. A null key leaves the matching association with no related row.
        /// </summary>
        private int? _idTaskFrom = default(int?);
        private int? _idTaskTo = default(int?);
        private int? _idWorkflow = default(int?);
        /// <summary>
        /// The initializer gives each new instance a fresh Guid, so two separately created
        /// transitions never share one unless it is assigned. A row loaded from the table gets its
        /// stored guidTransition value instead.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        /// <summary>
        /// Position and size of the transition on the diagram (DiagramXPos, DiagramYPos,
        /// DiagramWidth, DiagramHeight). Null means the value is not set, which is not the same as
        /// zero.
        /// </summary>
        private int? _x = null;
        private int? _y = null;
        private int? _width = null;
        private int? _height = null;
        /// <summary>
        /// Holds three states: true, false, or null when the column is empty. A check such as
        /// IsDefault == true treats null like false.
        /// </summary>
        private bool? _isDefault = null;
        /// <summary>
        /// Non-nullable, so a new transition carries the enum's zero value until a type is
        /// assigned.
        /// </summary>
        private TransitionType _transitionType = default(TransitionType);
        private MetadataDeploymentState _deploymentState = default(MetadataDeploymentState);
        /// <summary>
        /// Nullable like the layout fields, so null means no port was recorded.
        /// </summary>
        private int? _startPort = null;
        private int? _endPort = null;
        private int? _idErrorCode = null;

        /// <summary>
        /// Unique identifier
        /// </summary>
        [Column(Name = "idTransition", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Transition name
        /// </summary>
        [Column(Name = "trName", CanBeNull = false)]
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Transition display name
        /// </summary>
        [Column(Name = "trDisplayName")]
        public string DisplayName {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Transition description
        /// </summary>
        [Column(Name = "trDescription")]
        public string Description {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Origin task identifier
        /// </summary>
        [Column(Name = "idTaskFrom")]
        public int? IdTaskFrom {
            get { return _idTaskFrom; }
            set { _idTaskFrom = value; }
        }

        /// <summary>
        /// Destination task identifier
        /// </summary>
        [Column(Name = "idTaskTo")]
        public int? IdTaskTo {
            get { return _idTaskTo; }
            set { _idTaskTo = value; }
        }

        /// <summary>
        /// Workflow identifier
        /// </summary>
        [Column(Name = "idWorkflow")]
        public int? IdWorkflow {
            get { return _idWorkflow; }
            set { _idWorkflow = value; }
        }

        /// <summary>
        /// Global identifier
        /// </summary>
        [Column(Name = "guidTransition")]
        public Guid Guid {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// PosX
        /// </summary>
        [Column(Name = "DiagramXPos")]
        public int? X {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// PosY
        /// </summary>
        [Column(Name = "DiagramYPos")]
        public int? Y {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Width
        /// </summary>
        [Column(Name = "DiagramWidth")]
        public int? Width {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Height
        /// </summary>
        [Column(Name = "DiagramHeight")]
        public int? Height {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Indicates whether this transition is the default one or not
        /// </summary>
        [Column(Name = "trDefaultOption")]
        public bool? IsDefault {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        /// <summary>
        /// Transition type
        /// </summary>
        [Column(Name = "idTransitionType")]
        public TransitionType TransitionType {
            get { return _transitionType; }
            set { _transitionType = value; }
        }

        /// <summary>
        /// Deploment information
        /// </summary>
        [Column(Name = "dplyTransition")]
        public MetadataDeploymentState DeploymentState {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Start port
        /// </summary>
        [Column(Name = "trStartPort")]
        public int? StartPort {
            get { return _startPort; }
            set { _startPort = value; }
        }

        /// <summary>
        /// End port
        /// </summary>
        [Column(Name = "trEndPort")]
        public int? EndPort {
            get { return _endPort; }
            set { _endPort = value; }
        }

        /// <summary>
        /// Error code identifier
        /// </summary>
        [Column(Name = "idErrorCode")]
        public int? IdErrorCode {
            get { return _idErrorCode; }
            set { _idErrorCode = value; }
        }

        /// <summary>
        /// Information of the origin task
        /// </summary>
        private Task _taskFrom = null;
        /// <summary>
        /// Holds only what was assigned or loaded. Setting IdTaskFrom does not refresh TaskFrom,
        /// and setting TaskFrom does not change IdTaskFrom, so keep both in step when editing; the
        /// same holds for TaskTo and IdTaskTo.
        /// </summary>
        [Association(ThisKey = "IdTaskFrom", OtherKey = "Id" )]
        public Task TaskFrom {
            get { return _taskFrom; }
            set { _taskFrom = value; }
        }

        /// <summary>
        /// Information of the destination task
        /// </summary>
        private Task _taskTo = null;
        [Association(ThisKey = "IdTaskTo", OtherKey = "Id" )]
        public Task TaskTo {
            get { return _taskTo; }
            set { _taskTo = value; }
        }

        /// <summary>
        /// Gets a workflow instance
        /// </summary>
        private Workflow _workflow = null;
        /// <summary>
        /// Matched on IdWorkflow against Workflow.Id, the same way the task references use their
        /// ids.
        /// </summary>
        [Association(ThisKey = "IdWorkflow", OtherKey = "Id" )]
        public Workflow Workflow {
            get { return _workflow; }
            set { _workflow = value; }
        }

        /// <summary>
        /// Information of the error code
        /// </summary>
        private ErrorCode _errorCode = null;
        /// <summary>
        /// Resolved through the nullable IdErrorCode, so there is no match whenever IdErrorCode is
        /// null.
        /// </summary>
        [Association(ThisKey = "IdErrorCode", OtherKey = "Id" )]
        public ErrorCode ErrorCode {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// Points defined on the transition
        /// </summary>
        private List<TransitionPoint> _points = null;
        /// <summary>
        /// With no ThisKey, this association joins this transition's primary key Id to
        /// TransitionPoint.IdTransition. The list starts null, so callers must check for null
        /// rather than assume an empty list.
        /// </summary>
        [Association(OtherKey = "IdTransition" )]
        public List<TransitionPoint> Points
        {
            get { return _points; }
            set { _points = value; }
        }

        /// <summary>
        /// Conditions defined on this transition
        /// </summary>
        private List<TransitionCondition> _transitionConditions = null;
        /// <summary>
        /// Joined the same way, from Id to TransitionCondition.IdTransition, and likewise null
        /// until it is assigned or loaded.
        /// </summary>
        [Association(OtherKey = "IdTransition")]
        public List<TransitionCondition> TransitionConditions {
            get { return _transitionConditions; }
            set { _transitionConditions = value; }
        }
    }
}
