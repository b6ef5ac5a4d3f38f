using System;

namespace Prirenor.MD.BusinessEntities.Organizations
{
    using Prirenor.Catalog;

    /// <summary>
    /// Organization area
    /// </summary>
    public class Area : MetadataObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the area display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the area description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the area cost
        /// </summary>
        public double? Cost { get; set; }

        /// <summary>
        /// Gets or sets the deploy
        /// </summary>
        public int Deploy { get; set; }

        /// <summary>
        /// Gets the type of metadata object.
        /// </summary>
        public override Objects Type
        {
            // The Area constructor gives each instance a new Guid, so two parameterless Areas
            // never share an id.
            get { return Objects.Area; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Area"/> class
        /// </summary>
        public Area():base(Guid.NewGuid(), string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Area"/> class
        /// </summary>
        /// <param name="id">The area identifier</param>
        /// <param name="name">The area name</param>
        /// <param name="displayName">The area display name</param>
        /// <param name="description">The area description</param>
        /// <param name="cost">The area cost</param>
        /// <param name="deploy">The area deploy</param>
        public Area(Guid id, string name, string displayName, string description, double? cost, int deploy) : base(id, name)
        {
            // Cost is nullable, so an area may have no cost, which is different from a cost of
            // zero.
            this.DisplayName = displayName;
            this.Description = description;
            this.Cost = cost;
            // Deploy is stored exactly as passed in; nothing here limits its range.
            this.Deploy = deploy;
        }

        #endregion Constructor
    }
}
