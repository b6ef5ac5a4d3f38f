using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Drawing;
using PrireNor.BusinessEntities.Scopes;
using PrireNor.BusinessEntities.Forms;
using Form = Prirenor.BusinessEntities.Forms.Form;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// That object has relationship with table Workflow
    /// </summary>
    [TableAttribute(Name = "WORKFLOW")]
    public class Workflow
    {
        //---------------------------
        // Private Varables
        //---------------------------
        private int _id;
        private bool _active;
        private int? _riskTime;
        private string _version;
        private byte[] _document;
        private DateTime _creationDate;
        private int? _estimatedDuration;
        private int _idWorkflowClass;
        private int? _lowTolerance;
        private int? _highTolerance;
        /// <summary>
        /// Non-nullable, unlike EstimatedDuration, so a new Workflow starts with 0 here while
        /// EstimatedDuration starts as null.
        /// </summary>
        private int _extendedEstimatedDuration;
        private int? _environment;
        private int? _idScopeDefinition;
        private bool _supportsScopes;
        /// <summary>
        /// Assigned on construction like WorkflowClass.Guid; a loaded row replaces it with the
        /// stored guidWorkflow value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private MetadataDeploymentState _deploymentState;
        /// <summary>
        /// System.Drawing.Bitmap mapped straight to wfImage; a Bitmap holds GDI+ resources, so
        /// whoever replaces or discards the image owns its disposal.
        /// </summary>
        private Bitmap _image;
        private int? _idPool;
        /// <summary>
        /// Xpdl and DocumentationSettings are strings mapped with DbType "Image", so changing the
        /// column type needs the mapping changed as well.
        /// </summary>
        private string _xpdl;
        private string _modelerCreationVersion;
        private string _modelerVersion;
        private string _documentationSettings;
        /// <summary>
        /// Nullable int with no enum type, so the allowed values are not enforced here.
        /// </summary>
        private int? _caseAccessType;
        private int? _wfRenderVersion;
        private Guid? _idSummaryForm;
        private Guid? _idGlobalForm;
        /// <summary>
        /// Non-nullable, so a row where formsVersion is null cannot be loaded into this property.
        /// </summary>
        private int _formsVersion;
        private bool _wfMobileAccess;
        
        private WorkflowClass _workflowClass;
        private ScopeDefinition _scopeDefinition;
        private Form _summaryForm;
        private Form _globalForm;

        private List<LanePosition> _lanePositions;
        private List<Milestone> _milestones;
        private List<Task> _tasks;
        private List<Transition> _transitions;
        private List<ExtendedAttributeValue> _extendedAttributeValues;
        private List<PresentationAction> _presentationActions;

        //---------------------------
        // Constructors
        //---------------------------
        public Workflow()
        {
        }

        //---------------------------
        // Public Properties (Mapped to WORKFLOW table)
        //---------------------------

        /// <summary>
        /// Gets or sets the Workflow ID
        /// </summary>
        [ColumnAttribute(Name = "idWorkflow", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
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
        /// Gets or sets the Workflow Active
        /// </summary>
        [ColumnAttribute(Name = "wfActive")]
        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        /// <summary>
        /// Nullable, like the tolerances; null means no value is stored in atRiskTime.
        /// </summary>
        [ColumnAttribute(Name = "atRiskTime")]
        public int? RiskTime
        {
            get
            {
                return _riskTime;
            }
            set
            {
                _riskTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow Version
        /// </summary>
        [ColumnAttribute(Name = "wfVersion", CanBeNull = false)]
        public string Version
        {
            // wfVersion is declared CanBeNull = false, so a Workflow must have a Version before it
            // is inserted.
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow Document
        /// </summary>
        [ColumnAttribute(Name = "wfDocument")]
        public byte[] Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow CreationDate
        /// </summary>
        [ColumnAttribute(Name = "wfCreationDate")]
        public DateTime CreationDate
        {
            get
            {
                return _creationDate;
            }
            set
            {
                _creationDate = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow EstimatedDuration
        /// </summary>
        [ColumnAttribute(Name = "wfEstimatedDuration")]
        public int? EstimatedDuration
        {
            get
            {
                return _estimatedDuration;
            }
            set
            {
                _estimatedDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow IdWorkflowClass
        /// </summary>
        [ColumnAttribute(Name = "idWFClass")]
        public int IdWorkflowClass
        {
            // Foreign key to WorkflowClass.Id, and the key used by the WorkflowClass.Workflows
            // association.
            get
            {
                return _idWorkflowClass;
            }
            set
            {
                _idWorkflowClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the Worfklow Guid
        /// </summary>
        [ColumnAttribute(Name = "guidWorkflow")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }
        
        /// <summary>
        /// Gets or sets the Workflow LowTolerance
        /// </summary>
        [ColumnAttribute(Name = "wfLowTolerance")]
        public int? LowTolerance
        {
            get
            {
                return _lowTolerance;
            }
            set
            {
                _lowTolerance = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow HighTolerance
        /// </summary>
        [ColumnAttribute(Name = "wfHighTolerance")]
        public int? HighTolerance
        {
            get
            {
                return _highTolerance;
            }
            set
            {
                _highTolerance = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow ExtendedEstimatedDuration
        /// </summary>
        [ColumnAttribute(Name = "wfExtEstimatedDuration")]
        public int ExtendedEstimatedDuration
        {
            get
            {
                return _extendedEstimatedDuration;
            }
            set
            {
                _extendedEstimatedDuration = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow Environment
        /// </summary>
        [ColumnAttribute(Name = "wfEnvironment")]
        public int? Environment
        {
            get
            {
                return _environment;
            }
            set
            {
                _environment = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow IdScopeDefinition
        /// </summary>
        [ColumnAttribute(Name = "idScopeDef")]
        public int? IdScopeDefinition
        {
            // Nullable foreign key; when it is null, the ScopeDefinition association finds no row.
            get
            {
                return _idScopeDefinition;
            }
            set
            {
                _idScopeDefinition = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow SupportsScopes
        /// </summary>
        [ColumnAttribute(Name = "wfSupportsScopes")]
        public bool SupportsScopes
        {
            // Stored independently of IdScopeDefinition; this class does not require a scope
            // definition when this flag is true.
            get
            {
                return _supportsScopes;
            }
            set
            {
                _supportsScopes = value;
            }
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [ColumnAttribute(Name = "dplyWorkflow")]
        public MetadataDeploymentState DeploymentState
        {
            // Deployment state of this version, stored in dplyWorkflow, separate from the state of
            // its WorkflowClass.
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the Workflow Image
        /// </summary>
        [ColumnAttribute(Name = "wfImage")]
        public Bitmap Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow IdPool
        /// </summary>
        [ColumnAttribute(Name = "idPool")]
        public int? IdPool
        {
            get
            {
                return _idPool;
            }
            set
            {
                _idPool = value;
            }
        }

        /// <summary>
        /// Gets or sets the Workflow XPDL
        /// </summary>
        [ColumnAttribute(Name = "wfXPDL",  DbType="Image")]
        public string Xpdl
        {
            get
            {
                return _xpdl;
            }
            set
            {
                _xpdl = value;
            }
        }

        /// <summary>
        /// Gets or sets the ModelerCreationVersion
        /// </summary>
        [ColumnAttribute(Name = "wfModelerCreationVersion")]
        public string ModelerCreationVersion
        {
            get
            {
                return _modelerCreationVersion;
            }
            set
            {
                _modelerCreationVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the ModelerVersion
        /// </summary>
        [ColumnAttribute(Name = "wfModelerVersion")]
        public string ModelerVersion
        {
            get
            {
                return _modelerVersion;
            }
            set
            {
                _modelerVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the DocumentationSettings
        /// </summary>
        [ColumnAttribute(Name = "wfDocumentationSettings", DbType = "Image")]
        public string DocumentationSettings
        {
            get
            {
                return _documentationSettings;
            }
            set
            {
                _documentationSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the RenderVersion
        /// </summary>
        [ColumnAttribute(Name = "wfRenderVersion")]
        public int? RenderVersion
        {
            get
            {
                return _wfRenderVersion;
            }
            set
            {
                _wfRenderVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the CaseAccessType
        /// </summary>
        [ColumnAttribute(Name = "wfCaseAccessType")]
        public int? CaseAccessType
        {
            get
            {
                return _caseAccessType;
            }
            set
            {
                _caseAccessType = value;
            }
        }

        /// <summary>
        /// Gets or sets the global form id
        /// </summary>
        [ColumnAttribute(Name = "idGlobalForm")]
        public Guid? IdGlobalForm
        {
            // Form keys are Guids, unlike the int keys used elsewhere; null leaves GlobalForm with
            // nothing to load.
            get
            {
                return _idGlobalForm;
            }
            set
            {
                _idGlobalForm = value;
            }
        }


        /// <summary>
        /// Gets or sets the form id for Summary form
        /// </summary>
        [ColumnAttribute(Name = "idSummaryForm")]
        public Guid? IdSummaryForm
        {
            get
            {
                return _idSummaryForm;
            }
            set
            {
                _idSummaryForm = value;
            }
        }

        /// <summary>
        /// Gets or sets the forms version
        /// </summary>
        [ColumnAttribute(Name = "formsVersion")]
        public int FormsVersion
        {
            get
            {
                return _formsVersion;
            }
            set
            {
                _formsVersion = value;
            }
        }

        [ColumnAttribute(Name = "wfMobileAccess")]
        public bool MobileAccess
        {
            get
            {
                return _wfMobileAccess;
            }
            set
            {
                _wfMobileAccess = value;
            }
        }

        /// <summary>
        /// Relationship with WorkflowClass by IdWorkflowClass column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
        public WorkflowClass WorkflowClass
        {
            // Setting WorkflowClass does not change IdWorkflowClass; the key column decides what
            // is saved.
            get
            {
                return _workflowClass;
            }
            set
            {
                _workflowClass = value;
            }
        }

        /// <summary>
        /// Relationship with ScopeDefinition by IdScopeDefinition column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdScopeDefinition", OtherKey = "Id")]
        public ScopeDefinition ScopeDefinition
        {
            get
            {
                return _scopeDefinition;
            }
            set
            {
                _scopeDefinition = value;
            }
        }

        /// <summary>
        /// Relationship with LanePosition by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<LanePosition> LanePositions
        {
            // The child lists below all join on their IdWorkflow and stay null until they are
            // loaded or assigned.
            get
            {
                return _lanePositions;
            }
            set
            {
                _lanePositions = value;
            }
        }

        /// <summary>
        /// Relationship with Milestone by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<Milestone> Milestones
        {
            get
            {
                return _milestones;
            }
            set
            {
                _milestones = value;
            }
        }

        /// <summary>
        /// Relationship with Task by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<Task> Tasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                _tasks = value;
            }
        }

        /// <summary>
        /// Relationship with Transition by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<Transition> Transitions
        {
            get
            {
                return _transitions;
            }
            set
            {
                _transitions = value;
            }
        }

        /// <summary>
        /// Relationship with ExtendedAttributeValue by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<ExtendedAttributeValue> ExtendedAttributeValues
        {
            get
            {
                return _extendedAttributeValues;
            }
            set
            {
                _extendedAttributeValues = value;
            }
        }

        /// <summary>
        /// Relationship with PresentationAction by IdWorkflow column
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflow")]
        public List<PresentationAction> PresentationActions
        {
            get
            {
                return _presentationActions;
            }
            set
            {
                _presentationActions = value;
            }
        }

        /// <summary>
        /// Relationship with Form by IdGlobalForm column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdGlobalForm", OtherKey = "Id")]
        public Form GlobalForm
        {
            get
            {
                return _globalForm;
            }
            set
            {
                _globalForm = value;
            }
        }

        /// <summary>
        /// Relationship with Form by IdSummaryForm column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdSummaryForm", OtherKey = "Id")]
        public Form SummaryForm
        {
            get
            {
                return _summaryForm;
            }
            set
            {
                _summaryForm = value;
            }
        }
    }
}
