namespace Prirenor.MD.BusinessEntities.Organizations
{
    using System;
    using Prirenor.Catalog;

    /// <summary>
    /// Organization position
    /// </summary>
    public class Position : MetadataObject
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class
        /// </summary>
        public Position()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Position"/> class
        /// </summary>
        /// <param name="id">The Position  identifier</param>
        /// <param name="name">The Position name</param>
        /// <param name="displayName">The Position display name</param>
        public Position(Guid id, string name, string displayName)
            : base(id, name)
        {
            // Only the display name is added on top of the base id and name.
            this.DisplayName = displayName;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Positions are reported as Objects.Position. The parameterless constructor leaves the
            // id and name to the base class defaults.
            get { return Objects.Position; }
        }

        /// <summary>
        /// Gets or sets the display name
        /// </summary>
        public string DisplayName { get; set; }

        #endregion Properties
    }
}
