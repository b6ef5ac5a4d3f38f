using System;

namespace Prirenor.MD.BusinessEntities.Organizations
{
    using Prirenor.Catalog;

    /// <summary>
    /// Organization user group
    /// </summary>
    public class UserGroup : MetadataObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroup"/> class
        /// </summary>
        public UserGroup()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserGroup"/> class
        /// </summary>
        /// <param name="id">The user group identifier</param>
        /// <param name="name">The user group name</param>
        /// <param name="displayName">The user group display name</param>
        /// <param name="description">The user group description</param>
        public UserGroup(Guid id, string name, string displayName, string description):base(id, name)
        {
            // The display name and description are copied unchanged and may be null.
            this.DisplayName = displayName;
            this.Description = description;
        }

        #region Properties

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // User groups are reported as Objects.UserGroup. The parameterless constructor leaves
            // the id and name to the base defaults.
            get { return Objects.UserGroup; }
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
