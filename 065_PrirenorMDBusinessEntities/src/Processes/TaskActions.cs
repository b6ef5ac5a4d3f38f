namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;
    using global::Prirenor.Catalog.BackwardCompatibility.Entities;

    /// <summary>
    /// Process Actions
    /// </summary>   
    [Serializable]
    public class TaskActions : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskActions"/> class
        /// </summary>
        public TaskActions()
        {
            // Every TaskActions object carries the fixed name "TASK_ACTIONS" from either
            // constructor.
            Name = "TASK_ACTIONS";
            // Initalize sets DeployOnParent, and both constructors call it.
            this.Initalize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskActions"/> class
        /// </summary>
        /// <param name="id">Metadata object identifier</param>
        /// <param name="json">Json text with the entire propeties</param>
        public TaskActions(Guid id, string json)
            : base(id, "TASK_ACTIONS")
        {
            // The task actions are kept as one JSON string holding all properties; this class does
            // not parse it.
            this.Json = json;
            this.Initalize();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the json
        /// </summary>
        public string Json { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            get { return global::Prirenor.Catalog.Objects.TaskActions; }
        }

        /// <summary>
        /// Gets the overriden style
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            // Task actions use Merge as their override style.
            get { return OverrideStyle.Merge; }
        }

        #endregion Properties

        #region Private
        
        /// <summary>
        /// Initialize properties
        /// </summary>
        private void Initalize()
        {
            // Every instance is set to deploy with its parent.
            this.DeployOnParent = true;
        }

        #endregion Private
    }
}
