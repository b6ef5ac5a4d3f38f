namespace PrireNor.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Defines the <see cref="CollaborationDiagram"/> class.
    /// </summary>
    [Table(Name = "BACOLLABDIAGRAM")]
    public class CollaborationDiagram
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
        /// Variable for the messageAttributes
        /// </summary>
        private byte[] _messageAttributes;

        /// <summary>
        /// Variable for the idContainingFolder
        /// </summary>
        private int? _idContainingFolder;

        /// <summary>
        /// Variable for the deployment state
        /// </summary>
        private MetadataDeploymentState _deploymentState;

        #region Related variables

        /// <summary>
        /// _containingFolder related variable
        /// </summary>
        private CollaborationFolder _containingFolder;

        /// <summary>
        /// _processes variables
        /// </summary>
        private List<CollaborationProcess> _processes;

        /// <summary>
        /// _messages variables
        /// </summary>
        private List<CollaborationMessage> _messages;
        #endregion
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CollaborationDiagram"/> class.
        /// </summary>
        public CollaborationDiagram()
        {
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the Id value.
        /// </summary>
        [Column(Name = "idCollabDiagram", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return this._id; }
            set { this._id = value; }
        }

        /// <summary>
        /// Gets or sets the Guid value.
        /// </summary>
        [Column(Name = "guidCollabDiagram")]
        public Guid Guid
        {
            // Each new instance gets a fresh Guid from its field initialiser; objects loaded from
            // the database have it overwritten with the stored value.
            get { return this._guid; }
            set { this._guid = value; }
        }

        /// <summary>
        /// Gets or sets the Name value.
        /// </summary>
        [Column(Name = "diagramName", CanBeNull = false)]
        public string Name
        {
            get { return this._name; }
            // The column is not nullable, so a null name fails on submit.
            set { this._name = value; }
        }

        /// <summary>
        /// Gets or sets the MessageAttributes value.
        /// </summary>
        [Column(Name = "messageAttribs")]
        public byte[] MessageAttributes
        {
            get { return this._messageAttributes; }
            // The array is kept by reference, so later edits to it change what gets saved.
            set { this._messageAttributes = value; }
        }

        /// <summary>
        /// Gets or sets the IdContainingFolder value.
        /// </summary>
        [Column(Name = "idContainingFolder")]
        public int? IdContainingFolder
        {
            get { return this._idContainingFolder; }
            // Null places the diagram at the root, outside any folder.
            set { this._idContainingFolder = value; }
        }

        /// <summary>
        /// Gets or sets the DeploymentState value.
        /// </summary>
        [Column(Name = "dplyCollabDiagram")]
        public MetadataDeploymentState DeploymentState
        {
            get { return this._deploymentState; }
            set { this._deploymentState = value; }
        }

        #region SubTables

        /// <summary>
        /// Gets or sets the ContainingFolder value.
        /// </summary>
        [Association(ThisKey = "IdContainingFolder", OtherKey = "Id")]
        public CollaborationFolder ContainingFolder
        {
            // Assigning the folder does not update IdContainingFolder; keep both consistent.
            get { return this._containingFolder; }
            set { this._containingFolder = value; }
        }

        /// <summary>
        /// Gets or sets the Processes
        /// </summary>
        [Association(OtherKey = "IdDiagram")]
        public List<CollaborationProcess> Processes
        {
            get
            {
                // Created lazily so callers can add processes without a null check; an empty list
                // is returned, never null.
                if (this._processes == null)
                {
                    this._processes = new List<CollaborationProcess>();
                }

                return this._processes;
            }

            set
            {
                // A null set is allowed; the next get replaces it with an empty list.
                this._processes = value;
            }
        }

        /// <summary>
        /// Gets or sets the Message Flows
        /// </summary>
        public List<CollaborationMessage> Messages
        {
            // No mapping attribute, so message flows are never loaded or saved with the diagram
            // table and exist only in memory.
            get
            {
                if (this._messages == null)
                {
                    // Lazily created, so the getter never returns null.
                    this._messages = new List<CollaborationMessage>();
                }

                return this._messages;
            }

            set
            {
                this._messages = value;
            }
        }

        #endregion
        #endregion
    }
}
