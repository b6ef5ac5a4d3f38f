using System;

namespace Prirenor.MD.BusinessEntities.Organizations
{
    using Prirenor.Catalog;

    /// <summary>
    /// Organization location
    /// </summary>
    public class Location : MetadataObject
    {
         #region Properties

        /// <summary>
        /// Gets or sets the location display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the location description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the location cost
        /// </summary>
        public double? Cost { get; set; }
 
        /// <summary>
        ///Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            // Location is reported to the catalog as Objects.Location. The parameterless
            // constructor gives it a new Guid and an empty name.
            get { return Objects.Location; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class
        /// </summary>
        public Location():base(Guid.NewGuid(), string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Location"/> class
        /// </summary>
        /// <param name="id">The location identifier</param>
        /// <param name="name">The location name</param>
        /// <param name="displayName">The location display name</param>
        /// <param name="description">The location description</param>
        /// <param name="cost">The location cost</param>
        public Location(Guid id, string name, string displayName, string description, double? cost) : base(id, name)
        {
            // DisplayName and Description are copied as given and may be null.
            this.DisplayName = displayName;
            this.Description = description;
            // Cost is nullable, so an unset cost stays null rather than becoming zero.
            this.Cost = cost;
        }

        #endregion Constructor
    }
}
