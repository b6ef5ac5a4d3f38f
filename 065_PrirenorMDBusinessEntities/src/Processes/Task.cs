namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;
    using Entities;

    /// <summary>
    /// The process task class
    /// </summary>
    public class Task : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class
        /// </summary>
        public Task()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class
        /// </summary>
        /// <param name="id">The activity identifier</param>
        /// <param name="name">The activity name</param>
        public Task(Guid id, string name)
            :base(id, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Task"/> class
        /// </summary>
        /// <param name="id">The activity identifier</param>
        /// <param name="name">The activity name</param>
        /// <param name="displayName">The activity display name</param>
        public Task(Guid id, string name, string displayName)
            :base(id, name)
        {
            // Only DisplayName is set; both scope identifiers keep their defaults (null and
            // Guid.Empty).
            this.DisplayName = displayName;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the activity display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the identifier that corresponds to the task scope
        /// </summary>
        public int? IdIntScopeDefinition { get; set; }

        /// <summary>
        /// Gets or sets the identifier that corresponds to the task scope
        /// </summary>
        public Guid IdScopeDefinition { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Tasks are reported as Objects.Task.
            get { return Objects.Task; }
        }

        /// <summary>
        /// Gets the id of the workflow
        /// </summary>
        public Guid IdWorkflow
        {
            // The workflow id is the parent id. Reading it throws InvalidOperationException when
            // ParentId has no value, so the task must belong to a process first.
            get { return ParentId.Value; }
        }

        #endregion Properties
    }
}
