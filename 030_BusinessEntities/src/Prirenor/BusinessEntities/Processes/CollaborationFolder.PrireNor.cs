namespace PrireNor.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Defines the <see cref="CollaborationFolder"/> class
    /// </summary>
    [Table(Name = "BACOLLABFOLDER")]
    public class CollaborationFolder
    {
        #region Private variables

        /// <summary>
        /// Variable for the id
        /// </summary>
        private int _id;

        /// <summary>
        /// Variable for the Guid.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        /// <summary>
        /// Variable for the name
        /// </summary>
        private string _name;

        /// <summary>
        /// Variable for the idParentFolder
        /// </summary>
        private int? _idParentFolder;

        /// <summary>
        /// Variable for the deployment state
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        #region Related variables

        /// <summary>
        /// _parentFolder variable
        /// </summary>
        private CollaborationFolder _parentFolder;

        /// <summary>
        /// _diagrams variable
        /// </summary>
        private List<CollaborationDiagram> _diagrams;

        /// <summary>
        /// _subFolders variable
        /// </summary>
        private List<CollaborationFolder> _subFolders;
        #endregion
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaborationFolder"/> class.
        /// </summary>
        public CollaborationFolder()
        {
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [Column(Name = "idCollabFolder", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the Guid value.
        /// </summary>
        [Column(Name = "guidCollabFolder")]
        public Guid Guid
        {
            // A fresh Guid is assigned on construction and overwritten when loaded from the
            // database.
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [Column(Name = "folderName", CanBeNull = false)]
        public string Name
        {
            get { return this._name; }
            // Not nullable in the table, so a null name fails on submit.
            set { this._name = value; }
        }

        /// <summary>
        /// Gets or sets the IdParentFolder value.
        /// </summary>
        [Column(Name = "idParentFolder")]
        public int? IdParentFolder
        {
            get { return this._idParentFolder; }
            // Null marks a root folder. Nothing here stops a folder from naming itself or a
            // descendant as parent, so cycles must be prevented by callers.
            set { this._idParentFolder = value; }
        }

        /// <summary>
        /// Gets or sets the DeploymentState value.
        /// </summary>
        [Column(Name = "dplyCollabFolder")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        #region SubTables

        /// <summary>
        /// Gets or sets the ParentFolder value.
        /// </summary>
        [Association(ThisKey = "IdParentFolder", OtherKey = "Id")]
        public CollaborationFolder ParentFolder
        {
            // Setting the parent object does not update IdParentFolder.
            get { return this._parentFolder; }
            set { this._parentFolder = value; }
        }

        /// <summary>
        /// Gets or sets the Diagrams
        /// </summary>
        [Association(OtherKey = "IdContainingFolder")]
        public List<CollaborationDiagram> Diagrams
        {
            get
            {
                if (this._diagrams == null)
                {
                    // Created on first access so the getter never returns null.
                    this._diagrams = new List<CollaborationDiagram>();
                }

                return this._diagrams;
            }

            set
            {
                this._diagrams = value;
            }
        }

        /// <summary>
        /// Gets or sets the sub folders.
        /// </summary>
        [Association(OtherKey = "IdParentFolder")]
        public List<CollaborationFolder> SubFolders
        {
            get
            {
                if (this._subFolders == null)
                {
                    // Created on first access; null assigned through the setter is replaced again
                    // on the next get.
                    this._subFolders = new List<CollaborationFolder>();
                }

                return this._subFolders;
            }

            set
            {
                this._subFolders = value;
            }
        }

        #endregion
        #endregion
    }
}
