/*
 * Maps workflow rows read from VWBA_WORKFLOW through LINQ to SQL attributes, holding scalar
 * settings, stored content such as the document bytes, image, XPDL and documentation settings, and
 * the ids of related records. Association members link the row in two directions. IdWorkflowClass,
 * IdScopeDefinition, IdGlobalForm and IdSummaryForm point out to one WorkflowClass, one
 * ScopeDefinition and two Forms. Lane positions, milestones, tasks and transitions point back
 * through their own IdWorkflow. Each association property only stores what it is given, so each
 * key and its object have to be kept in step by whoever sets them.
 */
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Scopes;
using Prirenor.BusinessEntities.Forms;
using System.Drawing;
using System;

namespace Prirenor.BusinessEntities.Processes
{
    [Table(Name = "VWBA_WORKFLOW")]
    public class Workflow
    {
        private int _id;
        private bool _active;
        private string _version;
        private byte[] _document;
        private DateTime _creationDate;
        private int? _estimatedDuration;
        /// <summary>
        /// A fresh Guid for each new object; rows loaded through the mapping replace it with the
        /// guidWorkflow column value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private int _idWorkflowClass;
        private int? _lowTolerance;
        private int? _highTolerance;
        private int _extendedEstimatedDuration;
        private int? _environment;
        private int? _idScopeDefinition;
        private bool _supportsScopes;
        /// <summary>
        /// Same MetadataState enum that OrganizationPosition uses for its deployment column.
        /// </summary>
        private MetadataState _deploymentState;
        private Bitmap _image;
        private int? _idPool;
        private string _xpdl;
        private string _modelerCreationVersion;
        private string _modelerVersion;
        private string _documentationSettings;
        private WorkflowSecurityType? _caseAccessType;
        private int? _wfRenderVersion;
        private Guid? _idSummaryForm;
        private Guid? _idGlobalForm;
        private int _formsVersion;
        private bool _wfMobileAccess;
        private int? _riskTime;
        private WorkflowClass _workflowClass;
        private ScopeDefinition _scopeDefinition;
        private Form _summaryForm;
        private Form _globalForm;

        /// <summary>
        /// The child collections start null, since the constructor does not create them; they stay
        /// null until the mapper or a caller assigns a list.
        /// </summary>
        private List<LanePosition> _lanePositions;
        private List<Milestone> _milestones;
        private List<Task> _tasks;
        private List<Transition> _transitions;

        public Workflow() 
        {
        }

        /// <summary>
        /// Database-generated key, read back after insert; it is also the key the four child
        /// collections match against their IdWorkflow.
        /// </summary>
        [Column(Name = "idWorkflow", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Column(Name = "wfActive")]
        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        [Column(Name = "atRiskTime")]
        public int? RiskTime
        {
            get { return _riskTime; }
            set { _riskTime = value; }
        }

        /// <summary>
        /// CanBeNull = false tells LINQ to SQL the column takes no null, unlike the other string
        /// columns here.
        /// </summary>
        [Column(Name = "wfVersion", CanBeNull = false)]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Raw bytes, passed through unchanged by this class.
        /// </summary>
        [Column(Name = "wfDocument")]
        public byte[] Document
        {
            get { return _document; }
            set { _document = value; }
        }

        [Column(Name = "wfCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        [Column(Name = "wfEstimatedDuration")]
        public int? EstimatedDuration
        {
            get { return _estimatedDuration; }
            set { _estimatedDuration = value; }
        }

        [Column(Name = "idWFClass")]
        public int IdWorkflowClass
        {
            get { return _idWorkflowClass; }
            set { _idWorkflowClass = value; }
        }

        [Column(Name = "guidWorkflow")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        [Column(Name = "wfLowTolerance")]
        public int? LowTolerance
        {
            get { return _lowTolerance; }
            set { _lowTolerance = value; }
        }

        [Column(Name = "wfHighTolerance")]
        public int? HighTolerance
        {
            get { return _highTolerance; }
            set { _highTolerance = value; }
        }

        /// <summary>
        /// EstimatedDuration is nullable while this one is not, so the extended duration reads 0
        /// when never set.
        /// </summary>
        [Column(Name = "wfExtEstimatedDuration")]
        public int ExtendedEstimatedDuration
        {
            get { return _extendedEstimatedDuration; }
            set { _extendedEstimatedDuration = value; }
        }

        [Column(Name = "wfEnvironment")]
        public int? Environment
        {
            get { return _environment; }
            set { _environment = value; }
        }

        [Column(Name = "idScopeDef")]
        public int? IdScopeDefinition
        {
            get { return _idScopeDefinition; }
            set { _idScopeDefinition = value; }
        }

        [Column(Name = "wfSupportsScopes")]
        public bool SupportsScopes
        {
            get { return _supportsScopes; }
            set { _supportsScopes = value; }
        }

        [Column(Name = "dplyWorkflow")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Exposes the wfImage column as a System.Drawing Bitmap; this class does no conversion to
        /// or from bytes.
        /// </summary>
        [Column(Name = "wfImage")]
        public Bitmap Image
        {
            get { return _image; }
            set { _image = value; }
        }

        [Column(Name = "idPool")]
        public int? IdPool
        {
            get { return _idPool; }
            set { _idPool = value; }
        }

        /// <summary>
        /// A string property stored in a column with DbType Image, a SQL Server binary type, rather
        /// than a text type.
        /// </summary>
        [Column(Name = "wfXPDL", DbType = "Image")]
        public string Xpdl
        {
            get { return _xpdl; }
            set { _xpdl = value; }
        }

        [Column(Name = "wfModelerCreationVersion")]
        public string ModelerCreationVersion
        {
            get { return _modelerCreationVersion; }
            set { _modelerCreationVersion = value; }
        }

        [Column(Name = "wfModelerVersion")]
        public string ModelerVersion
        {
            get { return _modelerVersion; }
            set { _modelerVersion = value; }
        }

        /// <summary>
        /// Same Image column type as Xpdl, with a string on the object side.
        /// </summary>
        [Column(Name = "wfDocumentationSettings", DbType = "Image")]
        public string DocumentationSettings
        {
            get { return _documentationSettings; }
            set { _documentationSettings = value; }
        }

        [Column(Name = "wfRenderVersion")]
        public int? RenderVersion
        {
            get { return _wfRenderVersion; }
            set { _wfRenderVersion = value; }
        }

        /// <summary>
        /// Nullable enum, so a row may carry no access type.
        /// </summary>
        [Column(Name = "wfCaseAccessType")]
        public WorkflowSecurityType? CaseAccessType
        {
            get { return _caseAccessType; }
            set { _caseAccessType = value; }
        }

        /// <summary>
        /// Optional form key; GlobalForm below resolves the Form whose Id equals this value.
        /// </summary>
        [Column(Name = "idGlobalForm")]
        public Guid? IdGlobalForm
        {
            get { return _idGlobalForm; }
            set { _idGlobalForm = value; }
        }

        /// <summary>
        /// Optional form key resolved by SummaryForm below.
        /// </summary>
        [Column(Name = "idSummaryForm")]
        public Guid? IdSummaryForm
        {
            get { return _idSummaryForm; }
            set { _idSummaryForm = value; }
        }

        [Column(Name = "formsVersion")]
        public int FormsVersion
        {
            get { return _formsVersion; }
            set { _formsVersion = value; }
        }

        [Column(Name = "wfMobileAccess")]
        public bool MobileAccess
        {
            get { return _wfMobileAccess; }
            set { _wfMobileAccess = value; }
        }		

        // Associations

        [Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
        public WorkflowClass WorkflowClass
        {
            // Holds the WorkflowClass whose Id matches IdWorkflowClass; the setter changes only
            // this field, not IdWorkflowClass.
            get { return _workflowClass; }
            set { _workflowClass = value; }
        }

        /// <summary>
        /// Same pattern through the nullable IdScopeDefinition, which can leave a workflow without
        /// a scope definition.
        /// </summary>
        [Association(ThisKey = "IdScopeDefinition", OtherKey = "Id")]
        public ScopeDefinition ScopeDefinition
        {
            get { return _scopeDefinition; }
            set { _scopeDefinition = value; }
        }

        /// <summary>
        /// No ThisKey is given, so LINQ to SQL uses this class's primary key, Id, and matches it
        /// against each LanePosition's IdWorkflow; the same holds for Milestones, Tasks and
        /// Transitions below.
        /// </summary>
        [Association(OtherKey = "IdWorkflow")]
        public List<LanePosition> LanePositions
        {
            get { return _lanePositions; }
            set { _lanePositions = value; }
        }

        [Association(OtherKey = "IdWorkflow")]
        public List<Milestone> Milestones
        {
            get { return _milestones; }
            set { _milestones = value; }
        }

        [Association(OtherKey = "IdWorkflow")]
        public List<Task> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }

        [Association(OtherKey = "IdWorkflow")]
        public List<Transition> Transitions
        {
            get { return _transitions; }
            set { _transitions = value; }
        }

        /// <summary>
        /// ThisKey names the nullable IdGlobalForm, so a workflow with no global form id resolves
        /// no GlobalForm; SummaryForm below follows the same rule with IdSummaryForm.
        /// </summary>
        [Association(ThisKey= "IdGlobalForm", OtherKey = "Id")]
        public Form GlobalForm
        {
            get { return _globalForm; }
            set { _globalForm = value; }
        }

        [Association(ThisKey = "IdSummaryForm", OtherKey = "Id")]
        public Form SummaryForm
        {
            get { return _summaryForm; }
            set { _summaryForm = value; }
        }
    }
}
