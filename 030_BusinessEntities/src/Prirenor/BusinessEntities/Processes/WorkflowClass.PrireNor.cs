using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// That object has relationship with table WFClass
    /// </summary>
    [TableAttribute(Name = "WFCLASS")]
    public class WorkflowClass
    {
        //---------------------------
        // Private Varables
        //---------------------------
        private int _id;
        /// <summary>
        /// Name maps to a column declared CanBeNull = false, so a null here fails when the row is
        /// inserted or updated.
        /// </summary>
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        /// <summary>
        /// Nullable, so a class may have no display order; any code that sorts by it has to decide
        /// where null values go.
        /// </summary>
        private int? _displayOrder;
        private DateTime _creationDate;
        private int _idCategory;
        /// <summary>
        /// Stored in the idAllocPrinciple column; LINQ to SQL converts between the enum and the
        /// column value, so the enum values have to match what the table holds.
        /// </summary>
        private AllocationPrinciple _allocationPrinciple;
        private WorkflowAccessType _workflowAccessType;
        private bool _display;
        private int? _idCustomizedResult;
        private int? _idSubProcessCustomizedResult;
        private bool? _useParentRadNumber;
        /// <summary>
        /// Deployment state is stored per class in dplyWFClass, separately from the deployment
        /// state of each Workflow version.
        /// </summary>
        private MetadataDeploymentState _deploymentState;
        private string _helpUrl;
        /// <summary>
        /// The Guid is assigned on construction, so a new instance already has a non-empty value
        /// before saving; when LINQ to SQL loads a row, the setter overwrites it with the stored
        /// column value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Filled by LINQ to SQL through IdCategory; a plain field without EntityRef means no
        /// deferred loading, so it stays null unless the context loads it eagerly or code assigns
        /// it.
        /// </summary>
        private Category _category;
        /// <summary>
        /// Workflow rows whose IdWorkflowClass equals this Id; this stays null until it is loaded
        /// or assigned, so callers should check for null before iterating.
        /// </summary>
        private List<Workflow> _workflows;
        /// <summary>
        /// WorkflowConfiguration rows joined on their IdWorkflowClass; like Workflows, this is null
        /// until populated.
        /// </summary>
        private List<WorkflowConfiguration> _configuration;

        //---------------------------
        // Constructors
        //---------------------------
        public WorkflowClass()
        {
        }

        //---------------------------
        // Public Properties (Mapped to WFCLASS table)
        //---------------------------

        /// <summary>
        /// Gets or sets the worfClass ID
        /// </summary>
        [ColumnAttribute(Name = "idWfClass", IsDbGenerated = true, IsPrimaryKey = true)]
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
        /// Gets or sets the worfClass Name
        /// </summary>
        [ColumnAttribute(Name = "wfClsName", CanBeNull = false)]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass DisplayName
        /// </summary>
        [ColumnAttribute(Name = "wfClsDisplayName")]
        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass Description
        /// </summary>
        [ColumnAttribute(Name = "wfClsDescription")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass HelpText
        /// </summary>
        [ColumnAttribute(Name = "wfClsHelpText")]
        public string HelpText
        {
            get
            {
                return _helpText;
            }
            set
            {
                _helpText = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass DisplayOrder
        /// </summary>
        [ColumnAttribute(Name = "wfClsDisplayOrder")]
        public int? DisplayOrder
        {
            get
            {
                return _displayOrder;
            }
            set
            {
                _displayOrder = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass CreationDate
        /// </summary>
        [ColumnAttribute(Name = "wfClsCreationDate")]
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
        /// Gets or sets the worfClass Guid
        /// </summary>
        [ColumnAttribute(Name = "guidWFClass")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the worfClass IdCategory
        /// </summary>
        [ColumnAttribute(Name = "idCategory")]
        public int IdCategory
        {
            get
            {
                return _idCategory;
            }
            set
            {
                _idCategory = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass AllocationPrinciple
        /// </summary>
        [ColumnAttribute(Name = "idAllocPrinciple")]
        public AllocationPrinciple AllocationPrinciple
        {
            get
            {
                return _allocationPrinciple;
            }
            set
            {
                _allocationPrinciple = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass WorkflowAccessType
        /// </summary>
        [ColumnAttribute(Name = "idwfAccessType")]
        public WorkflowAccessType WorkflowAccessType
        {
            get
            {
                return _workflowAccessType;
            }
            set
            {
                _workflowAccessType = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass Display
        /// </summary>
        [ColumnAttribute(Name = "display")]
        public bool Display
        {
            get
            {
                return _display;
            }
            set
            {
                _display = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass IdCustomizedResult
        /// </summary>
        [ColumnAttribute(Name = "idCustomizedResult")]
        public int? IdCustomizedResult
        {
            get
            {
                return _idCustomizedResult;
            }
            set
            {
                _idCustomizedResult = value;
            }
        }

        /// <summary>
        /// Gets or sets the worfClass IdSubProcessCustomizedResult
        /// </summary>
        [ColumnAttribute(Name = "idSubProcessCustomizedResult")]
        public int? IdSubProcessCustomizedResult
        {
            get
            {
                return _idSubProcessCustomizedResult;
            }
            set
            {
                _idSubProcessCustomizedResult = value;
            }
        }

        /// <summary>
        /// Nullable, so three states are possible: not set, true and false.
        /// </summary>
        [ColumnAttribute(Name = "wfClsUseParentRadNumber")]
        public bool? UseParentRadNumber
        {
            get
            {
                return _useParentRadNumber;
            }
            set
            {
                _useParentRadNumber = value;
            }
        }

        /// <summary>
        /// Deployment State
        /// </summary>
        [ColumnAttribute(Name = "dplyWFClass")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the worfClass HelpURL
        /// </summary>
        [ColumnAttribute(Name = "wfClsHelpURL")]
        public string HelpUrl
        {
            get
            {
                return _helpUrl;
            }
            set
            {
                _helpUrl = value;
            }
        }

        /// <summary>
        /// Relationship with Category by idCategory column
        /// </summary>
        [AssociationAttribute(ThisKey = "IdCategory", OtherKey = "Id")]
        public Category Category
        {
            // Changing Category does not update IdCategory, and changing IdCategory does not
            // update Category; when both are set they have to agree.
            get
            {
                return _category;
            }
            set
            {
                _category = value;
            }
        }

        /// <summary>
        /// Relationship with Workflow entities
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflowClass")]
        public List<Workflow> Workflows
        {
            // Adding to this list does not set IdWorkflowClass on the child, so each Workflow
            // still needs its key set to this Id.
            get
            {
                return _workflows;
            }
            set
            {
                _workflows = value;
            }
        }

        /// <summary>
        /// Relationship with Configurations entities
        /// </summary>
        [AssociationAttribute(OtherKey = "IdWorkflowClass")]
        public List<WorkflowConfiguration> Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                _configuration = value;
            }
        }
    }
}
