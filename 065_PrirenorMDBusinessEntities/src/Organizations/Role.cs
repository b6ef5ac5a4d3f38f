namespace Prirenor.MD.BusinessEntities.Organizations
{
    using System;
    using Prirenor.Catalog;

    /// <summary>
    /// Organization role
    /// </summary>
    public class Role : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Role"/> class
        /// </summary>
        public Role()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Role"/> class
        /// </summary>
        /// <param name="id">The role identifier</param>
        /// <param name="name">The role name</param>
        /// <param name="displayName">The role display name</param>
        /// <param name="description">The role description</param>
        public Role(Guid id, string name, string displayName, string description)
            : base(id, name)
        {
            // The display name and description are copied as given and may be null.
            this.DisplayName = displayName;
            this.Description = description;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Roles are reported as Objects.Role. Roles do not set DeployOnParent, unlike Skill
            // and Organization.
            get { return Objects.Role; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        #endregion Properties
    }
}
