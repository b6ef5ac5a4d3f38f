namespace Prirenor.BusinessEntities.Processes
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using Prirenor.DA.Defs;

    /// <summary>
    /// Defines a Workflow
    /// </summary>
    [TableAttribute(Name = "WORKFLOW")]
    public class WorkflowSummary
    {
        #region Internal variables

        /// <summary>
        /// Filled by the database on insert (IsDbGenerated).
        /// </summary>
        private int _id;
        private bool _active;
        private string _version;
        private DateTime _creationDate;
        private int? _estimatedDuration;
        /// <summary>
        /// Like the workflow class, each new instance gets its own Guid, so two unsaved workflows
        /// never share Guid.Empty.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private int _idWorkflowClass;
        /// <summary>
        /// The tolerances and estimated duration are nullable ints with no unit or range checked
        /// here; null means not set.
        /// </summary>
        private int? _lowTolerance;
        private int? _highTolerance;
        /// <summary>
        /// Unlike EstimatedDuration this is a non-nullable int, so a NULL in the column cannot be
        /// materialized into it.
        /// </summary>
        private int _extendedEstimatedDuration;
        private int? _environment;
        private bool _supportsScopes;
        private MetadataState _deploymentState;
        private int? _idPool;
        private string _modelerCreationVersion;
        private string _modelerVersion;
        private string _documentationSettings;
        private int? _caseAccessType;
        private bool _wfMobileAccess;


        /// <summary>
        /// The associated type is WorkflowClass, not WorkflowClassSummary, so the two entity types
        /// over WFCLASS are not linked to each other here.
        /// </summary>
        private WorkflowClass _workflowClass;

        #endregion

        /// <summary>
        /// Creates an workflow
        /// </summary>        
        public WorkflowSummary()
        {
        }

        /// <summary>
        /// Get and set the Id
        /// </summary>
        [Column(Name = "idWorkflow", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// Get and set the Active status
        /// </summary>
        [Column(Name = "wfActive")]
        public bool Active
        {
            get
            {
                return this._active;
            }
            set
            {
                this._active = value;
            }
        }

        /// <summary>
        /// Get and set the Version of the Workflow
        /// </summary>
        [Column(Name = "wfVersion", CanBeNull = false)]
        public string Version
        {
            // Mapped with CanBeNull = false; a workflow needs a version string before it can be
            // saved.
            get
            {
                return this._version;
            }
            set
            {
                this._version = value;
            }
        }

        /// <summary>
        /// Get and set the creationDate
        /// </summary>
        [Column(Name = "wfCreationDate")]
        public DateTime CreationDate
        {
            get
            {
                return this._creationDate;
            }
            set
            {
                this._creationDate = value;
            }
        }

        /// <summary>
        /// Get or set the EstimatedDuration
        /// </summary>
        [Column(Name = "wfEstimatedDuration")]
        public int? EstimatedDuration
        {
            get
            {
                return this._estimatedDuration;
            }
            set
            {
                this._estimatedDuration = value;
            }
        }

        /// <summary>
        /// Get or set the Id of the WorkflowClass
        /// </summary>
        [Column(Name = "idWFClass")]
        public int IdWorkflowClass
        {
            get
            {
                return this._idWorkflowClass;
            }
            set
            {
                this._idWorkflowClass = value;
            }
        }

        /// <summary>
        /// Get and set the Guid for this Workflow
        /// </summary>
        [Column(Name = "guidWorkflow")]
        public Guid Guid
        {
            get
            {
                return this._guid;
            }
            set
            {
                this._guid = value;
            }
        }

        /// <summary>
        /// Get and set the LowTolerance tiemout for the cases
        /// </summary>
        [Column(Name = "wfLowTolerance")]
        public int? LowTolerance
        {
            get
            {
                return this._lowTolerance;
            }
            set
            {
                this._lowTolerance = value;
            }
        }

        /// <summary>
        /// Get and set the HighTolerance for in this workflow.
        /// </summary>
        [Column(Name = "wfHighTolerance")]
        public int? HighTolerance
        {
            get
            {
                return this._highTolerance;
            }
            set
            {
                this._highTolerance = value;
            }
        }

        /// <summary>
        /// Get and set the ExtendedEstimatedDuration to case finalized.
        /// </summary>
        [Column(Name = "wfExtEstimatedDuration")]
        public int ExtendedEstimatedDuration
        {
            get
            {
                return this._extendedEstimatedDuration;
            }
            set
            {
                this._extendedEstimatedDuration = value;
            }
        }

        /// <summary>
        /// Get and set the EnvironmentCode
        /// </summary>
         [Column(Name = "wfEnvironment")]
        public int? Environment
        {
            get
            {
                return this._environment;
            }
            set
            {
                this._environment = value;
            }
        }

         /// <summary>
         /// Get and set the SupportsScopes
         /// </summary>
        [Column(Name = "wfSupportsScopes")]
        public bool SupportsScopes
        {
            get
            {
                return this._supportsScopes;
            }
            set
            {
                this._supportsScopes = value;
            }
        }

        /// <summary>
        /// Gets or sets deployment state
        /// </summary>
        [Column(Name = "dplyWorkflow")]
        public MetadataState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the pool id
        /// </summary>
        [Column(Name = "idPool")]
        public int? IdPool
        {
            get { return _idPool; }
            set { _idPool = value; }
        }

        /// <summary>
        /// Gets or sets the modeler version when the process was created
        /// </summary>
        [Column(Name = "wfModelerCreationVersion")]
        public string ModelerCreationVersion
        {
            get { return _modelerCreationVersion; }
            set { _modelerCreationVersion = value; }
        }

        /// <summary>
        /// Gets or sets the modeler version
        /// </summary>
        [Column(Name = "wfModelerVersion")]
        public string ModelerVersion
        {
            get { return _modelerVersion; }
            set { _modelerVersion = value; }
        }

        /// <summary>
        /// Gets or sets documentation settings
        /// </summary>
        [Column(Name = "wfDocumentationSettings", DbType = "Image")]
        public string DocumentationSettings
        {
            get { return _documentationSettings; }
            set { _documentationSettings = value; }
        }

        /// <summary>
        /// Gets/Sets workflow case access type
        /// </summary>        
        [Column(Name = "wfCaseAccessType")]
        public int? CaseAccessType
        {
            get { return _caseAccessType; }
            set { _caseAccessType = value; }
        }

        /// <summary>
        /// Gets/Sets mobile access
        /// </summary>                
        [Column(Name = "wfMobileAccess")]
        public bool MobileAccess
        {
            get { return _wfMobileAccess; }
            set { _wfMobileAccess = value; }
        }

        /// <summary>
        /// Get the WorkflowClass for this
        /// </summary>
        [Association(ThisKey = "IdWorkflowClass", OtherKey = "Id")]
        public WorkflowClass WorkflowClass
        {
            get { return this._workflowClass; }
            set { this._workflowClass = value; }
        }
    }
}
