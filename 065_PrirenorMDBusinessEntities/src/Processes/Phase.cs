namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;

    /// <summary>
    /// Process Phase
    /// </summary>   
    public class Phase : MetadataObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the phase display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // Phase is reported as Objects.Phase. The parameterless constructor gives each phase a
            // new Guid and an empty name.
            get { return global::Prirenor.Catalog.Objects.Phase; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Phase"/> class
        /// </summary>
        public Phase()
            : base(Guid.NewGuid(), string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Phase"/> class
        /// </summary>
        /// <param name="id">The Phase identifier</param>
        /// <param name="name">The Phase name</param>
        /// <param name="displayName">The Phase display name</param>
        /// <param name="description">The Phase description</param>
        public Phase(Guid id, string name, string displayName, string description)
            : base(id, name)
        {
            // The display name and description are copied unchanged and may be null.
            this.DisplayName = displayName;
            this.Description = description;
        }

        #endregion Constructor
    }
}
