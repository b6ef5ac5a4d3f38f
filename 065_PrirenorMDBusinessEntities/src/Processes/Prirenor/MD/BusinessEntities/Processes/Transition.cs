namespace Prirenor.MD.BusinessEntities.Processes.Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;
    using global::Prirenor.MD.BusinessEntities.Processes;

    /// <summary>
    /// The workflow transition class
    /// </summary>
    public class Transition : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Transition"/> class
        /// </summary>
        public Transition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Transition"/> class
        /// </summary>
        /// <param name="id">The transition identifier</param>
        /// <param name="name">The transition name</param>
        public Transition(Guid id, string name)
            :base(id, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Transition"/> class
        /// </summary>
        /// <param name="id">The transition identifier</param>
        /// <param name="name">The transition name</param>
        /// <param name="displayName">The transition display name</param>
        public Transition(Guid id, string name, string displayName)
            :base(id, name)
        {
            // Only DisplayName is set here; Description, TaskTo and TransitionType keep their
            // defaults.
            this.DisplayName = displayName;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the transition display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the task to which the transition leads
        /// </summary>
        public Task TaskTo { get; set; }

        /// <summary>
        /// Gets or sets the transition type
        /// </summary>
        public TransitionType TransitionType { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Transitions are reported as Objects.Transition.
            get { return Objects.Transition; }
        }

        /// <summary>
        /// Gets the id of the workflow
        /// </summary>
        public Guid IdWorkflow
        {
            // The workflow id is the parent id. Reading it throws InvalidOperationException when
            // ParentId has no value, so the transition must be attached to a workflow first.
            get { return ParentId.Value; }
        }

        #endregion Properties
    }
}
