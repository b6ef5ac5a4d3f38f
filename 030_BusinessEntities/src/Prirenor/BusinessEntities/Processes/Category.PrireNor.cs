using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Application = Prirenor.BusinessEntities.Processes.Application;

namespace PrireNor.BusinessEntities.Processes
{
    /// <summary>
    /// Represents a category
    /// </summary>
    [Table(Name = "CATEGORY")]
    public class Category
    {
        private int _id;
        private string _name;
        private string _displayName;
        private string _description;
        private string _helpText;
        /// <summary>
        /// A null means no explicit order is set.
        /// </summary>
        private int? _displayOrder;
        /// <summary>
        /// As a non-nullable DateTime this defaults to DateTime.MinValue when unset. That value
        /// lies outside SQL Server's datetime range, so the insert fails.
        /// </summary>
        private DateTime _creationDate;
        /// <summary>
        /// A null marks a root category. The parent id points back into the same table, so
        /// categories form a tree. Nothing here stops a cycle.
        /// </summary>
        private int? _idParentCategory;
        /// <summary>
        /// This is required, so zero points at no application.
        /// </summary>
        private int _idApplication;
        private MetadataDeploymentState _deploymentState;

        private Application _application;
        private Category _parentCategory;
        /// <summary>
        /// Both lists stay null until the data context fills them or a caller assigns them. Code
        /// that walks the tree must check for null.
        /// </summary>
        private List<Category> _childCategories;
        private List<WorkflowClass> _workflowClasses;

        /// <summary>
        /// Each construction generates a new Guid, and loading a row replaces it with the stored
        /// one.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class.
        /// </summary>
        public Category() { }

        /// <summary>
        /// Gets or sets the unique id
        /// </summary>
        [Column(Name = "idCategory", IsDbGenerated = true, IsPrimaryKey = true)]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Column(Name = "catName", CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        [Column(Name = "catDisplayName", CanBeNull = false)]
        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        [Column(Name = "catDescription")]
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the help text
        /// </summary>
        [Column(Name = "catHelpText")]
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        /// <summary>
        /// Gets or sets DisplayOrder
        /// </summary>
        [Column(Name = "catDisplayOrder")]
        public int? DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; }
        }

        /// <summary>
        /// Gets or sets CreationDate
        /// </summary>
        [Column(Name = "catCreationDate")]
        public DateTime CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        /// <summary>
        /// Gets or sets IdParentCategory
        /// </summary>
        [Column(Name = "idParentCategory")]
        public int? IdParentCategory
        {
            get { return _idParentCategory; }
            set { _idParentCategory = value; }
        }

        /// <summary>
        /// Gets or sets IdApplication
        /// </summary>
        [Column(Name = "idApplication")]
        public int IdApplication
        {
            get { return _idApplication; }
            set { _idApplication = value; }
        }        
        
        /// <summary>
        /// Gets or sets the guid
        /// </summary>
        [Column(Name = "guidCategory")]
        public Guid Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// Gets or sets the deployment state.
        /// </summary>
        [Column(Name = "dplyCategory")]
        public MetadataDeploymentState DeploymentState
        {
            get { return _deploymentState; }
            set { _deploymentState = value; }
        }

        /// <summary>
        /// Gets or sets the application
        /// </summary>
        [Association(ThisKey = "IdApplication", OtherKey = "Id")]
        public Application Application
        {
            get { return _application; }
            set { _application = value; }
        }

        /// <summary>
        /// Gets the parent category
        /// </summary>
        [Association(ThisKey = "IdParentCategory", OtherKey = "Id")]
        public Category ParentCategory
        {
            get { return _parentCategory; }
            set { _parentCategory = value; }
        }

        /// <summary>
        /// Gets the child categories
        /// </summary>
        [Association(OtherKey = "IdParentCategory")]
        public List<Category> ChildCategories
        {
            get { return _childCategories; }
            set { _childCategories = value; }
        }

        /// <summary>
        /// Gets the workflow classes.
        /// </summary>
        [Association(OtherKey="IdCategory")]
        public List<WorkflowClass> WorkflowClasses 
        {
            get { return _workflowClasses; }
            set { _workflowClasses = value; }
        }

    }
}
