/*
 * Maps the WFCLASS table through LINQ to SQL as WorkflowClassSummary, with its columns and two
 * associations: Category, matched through IdCategory, and Workflows, the WorkflowSummary rows
 * whose IdWorkflowClass equals this class's Id. A field initializer gives each constructed
 * instance a fresh Guid, which is replaced by any value loaded from the database or assigned
 * later. WorkflowGuidDisplayNamePair is an unmapped holder for a workflow guid, display name and
 * version, kept as three strings that its constructor fills and its setters can change.
 */
namespace Prirenor.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using Prirenor.DA.Defs;

    /// <summary>
    /// Represent an workflow class
    /// </summary>
    [TableAttribute(Name = "WFCLASS")]
    public class WorkflowClassSummary
    {
        
        #region Internal Variables
        /// <summary>
        /// Each field backs one WFCLASS column; _displayOrder, _guidCustomizedResult and
        /// _useParentRadNumber can take NULL from the table, while the other value-type fields read
        /// as their type's default when never set.
        /// </summary>
        private int _id;
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        private int? _displayOrder;
        private DateTime _creationDate;
        /// <summary>
        /// Guid.NewGuid() gives instances built with the constructor distinct Guids even before
        /// saving; when LINQ to SQL loads a row it sets Guid from guidWFClass after construction,
        /// replacing this value.
        /// </summary>
        private Guid _guid = Guid.NewGuid();
        private int _idCategory;
        private AllocationPrinciple _allocationPrinciple;
        private WorkflowAccessType _workflowAccessType;
        private bool _display;
        private Guid? _guidCustomizedResult;
        private bool? _useParentRadNumber;
        private MetadataState _deploymentState;
        private string _helpUrl;

        /// <summary>
        /// These are association targets, not columns; both start null, so reading Workflows on a
        /// new instance returns null rather than an empty list.
        /// </summary>
        private Category _category;
        private List<WorkflowSummary> _workflows;

        #endregion
        
        #region Attributes [Columns, associations, and properties of the Table WFCLASS]

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkflowClassSummary()
        {
        }

        /// <summary>
        /// Get and set The Id
        /// </summary>
        [Column(Name = "idWfClass", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            // Database-generated, so the row's Id is known only after the insert is submitted;
            // Workflows matches its rows against this value.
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
        /// Get and set the Name
        /// </summary>
        [Column(Name = "wfClsName", CanBeNull = false)]
        public string Name
        {
            // Name is the only column in this class marked CanBeNull = false; the setter still
            // accepts null.
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Get and set the DisplayName
        /// </summary>
        [Column(Name = "wfClsDisplayName")]
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                this._displayName = value;
            }
        }

        /// <summary>
        /// Get and set the Description
        /// </summary>
        [Column(Name = "wfClsDescription")]
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }

        /// <summary>
        /// Get and set the HelpText
        /// </summary>
        [Column(Name = "wfClsHelpText")]
        public string HelpText
        {
            get
            {
                return this._helpText;
            }
            set
            {
                this._helpText = value;
            }
        }

        /// <summary>
        /// Get and set the Display Order
        /// </summary>
        [Column(Name = "wfClsDisplayOrder")]
        public int? DisplayOrder
        {
            // Nullable, so a workflow class can have no display order at all.
            get
            {
                return this._displayOrder;
            }
            set
            {
                this._displayOrder = value;
            }
        }

        /// <summary>
        /// Get and set the CreationDate
        /// </summary>
        [Column(Name = "wfClsCreationDate")]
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
        /// Get and set the Guid
        /// </summary>
        [Column(Name = "guidWFClass")]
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
        /// Get and set the IdCategory
        /// </summary>
        [Column(Name = "idCategory")]
        public int IdCategory
        {
            // IdCategory is the key the Category association reads; changing it neither reloads
            // nor clears Category.
            get
            {
                return this._idCategory;
            }
            set
            {
                this._idCategory = value;
            }
        }

        /// <summary>
        /// Get and set the IdAllocationPrinciple
        /// </summary>
        [Column(Name = "idAllocPrinciple")]
        public AllocationPrinciple AllocationPrinciple
        {
            get
            {
                return this._allocationPrinciple;
            }
            set
            {
                this._allocationPrinciple = value;
            }
        }

        /// <summary>
        /// Get and set the WorkflowAccessType
        /// </summary>
        [Column(Name = "idwfAccessType")]
        public WorkflowAccessType WorkflowAccessType
        {
            get
            {
                return this._workflowAccessType;
            }
            set
            {
                this._workflowAccessType = value;
            }
        }

        /// <summary>
        /// Get and set Display
        /// </summary>
        [Column(Name = "display")]
        public bool Display
        {
            get
            {
                return this._display;
            }
            set
            {
                this._display = value;
            }
        }

        /// <summary>
        /// Get and set the GuidCustomizedResult
        /// </summary>
        [Column(Name = "guidCustomizedResult")]
        public Guid? GuidCustomizedResult
        {
            get
            {
                return this._guidCustomizedResult;
            }
            set
            {
                this._guidCustomizedResult = value;
            }
        }

        /// <summary>
        /// Get and set the UseParentRadNumber
        /// </summary>
        [Column(Name = "wfClsUseParentRadNumber")]
        public bool? UseParentRadNumber
        {
            // bool? gives three states, true, false and null; a NULL column arrives as null, not
            // as false.
            get
            {
                return this._useParentRadNumber;
            }

            set
            {
                this._useParentRadNumber = value;
            }
        }

        /// <summary>
        /// Gets/Sets deployment state
        /// </summary>
        [Column(Name = "dplyWFClass")]
        public MetadataState DeploymentState
        {
            get
            {
                return _deploymentState;
            }
            set
            {
                _deploymentState = value;
            }
        }
        
        /// <summary>
        /// Gets/Sets url context help
        /// </summary>
        [Column(Name = "wfClsHelpURL")]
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

        #endregion

        /// <summary>
        /// Get the Category related with this WorkflowClass
        /// </summary>
        [Association(ThisKey = "IdCategory", OtherKey = "Id")]
        public Category Category
        {
            // Category association: IdCategory on this class is matched to Category.Id.
            get
            {
                return _category;
            }
            // The setter stores the reference only and leaves IdCategory as it was.
            set
            {
                _category = value;
            }
        }
        
        /// <summary>
        /// Get the Workflows defined for this WorkflowClass
        /// </summary>
        [Association(OtherKey = "IdWorkflowClass")]
        public List<WorkflowSummary> Workflows
        {
            // ThisKey is omitted, so LINQ to SQL matches on this class's primary key Id: a class
            // with Id 7 pairs with every WorkflowSummary whose IdWorkflowClass is 7.
            get
            {
                return _workflows;
            }
            set
            {
                _workflows = value;
            }
        }
    }

    /// <summary>
    /// Mapped to no table; the guid is held as a string, so nothing checks that it parses as a
    /// Guid.
    /// </summary>
    public class WorkflowGuidDisplayNamePair
    {
        private string guid;
        private string displayname;
        private string version;

        public string Guid 
        {
            get { return guid; }
            set { guid = value; }
        }

        public string DisplayName
        {
            get { return displayname; }
            set { displayname = value; }
        }

        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// The only constructor takes all three values and stores them straight into the fields;
        /// the setters hold no logic, so this gives the same result as setting the properties.
        /// </summary>
        public WorkflowGuidDisplayNamePair(string guidString, string displayNameString, string versionString)
        {
            guid = guidString;
            displayname = displayNameString;
            version = versionString;
        }
    }
}
