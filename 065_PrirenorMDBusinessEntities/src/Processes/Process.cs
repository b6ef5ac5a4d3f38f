namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using System.Collections.Generic;
    using global::Prirenor.Catalog;
    using global::Prirenor.MD.BusinessEntities.Policies;

    /// <summary>
    /// Process version
    /// </summary>   
    public class Process : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Process"/> class
        /// </summary>
        public Process()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Process"/> class
        /// </summary>
        /// <param name="id">The process identifier</param>
        /// <param name="name">The process version</param>
        public Process(Guid id, string name)
            : base(id, name)
        {
            // Policies and Vocabularies start empty when an id is given. Tasks is never created by
            // any constructor and stays null until assigned.
            this.Policies = new List<Policy>();
            this.Vocabularies = new List<Vocabulary>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Process"/> class
        /// </summary>
        /// <param name="id">The process identifier</param>
        /// <param name="name">The process version</param>
        /// <param name="version">The process version</param>
        public Process(Guid id, string name, string version)
            : base(id, name)
        {
            // Version holds the version text; Name comes from the base class.
            this.Version = version;
            this.Policies = new List<Policy>();
            this.Vocabularies = new List<Vocabulary>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the process version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the list of Policies
        /// </summary>
        public List<Policy> Policies { get; set; }

        /// <summary>
        /// Gets or sets the list of Vocabularies
        /// </summary>
        public List<Vocabulary> Vocabularies { get; set; }

        /// <summary>
        /// Gets or sets the activities
        /// </summary>
        public List<global::Prirenor.MD.BusinessEntities.Processes.Task> Tasks { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // A process version is reported as Objects.Workflow, not as a process type. Tasks use
            // this object as their parent, which is why their IdWorkflow reads ParentId.
            get { return global::Prirenor.Catalog.Objects.Workflow; }
        }

        /// <summary>
        /// Gets or sets the identifier that corresponds to the workflow scope
        /// </summary>
        public Guid? IdScopeDefinition { get; set; }

        #endregion Properties
    }
}
