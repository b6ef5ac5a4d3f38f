namespace Prirenor.MD.BusinessEntities.Processes
{
    using System;
    using global::Prirenor.Catalog;

    /// <summary>
    /// This class represents a Process Category
    /// </summary>
    public class Category : MetadataObject
    {
        #region Properties

        /// <summary>
        /// Gets or sets the category display name
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the help text
        /// </summary>
        public string HelpText { get; set; }

        /// <summary>
        /// Gets or sets the display order
        /// </summary>
        public int? DisplayOrder { get; set; }

        /// <summary>
        /// Gets or sets the creation date
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override global::Prirenor.Catalog.Objects Type
        {
            // A Category is reported as Objects.Category. The parameterless constructor assigns a
            // new Guid and leaves CreationDate at DateTime.MinValue.
            get { return global::Prirenor.Catalog.Objects.Category; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class
        /// </summary>
        public Category()
            : base(Guid.NewGuid(), string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Category"/> class
        /// </summary>
        /// <param name="id">The category identifier</param>
        /// <param name="name">The category name</param>
        /// <param name="displayName">The category display name</param>
        /// <param name="description">The category description</param>
        /// <param name="helpText">The category help text</param>
        /// <param name="displayOrder">The category display order</param>
        /// <param name="creationDate">The category creation date</param>
        public Category(Guid id, string name, string displayName, string description, string helpText, int? displayOrder, DateTime creationDate)
            : base(id, name)
        {
            // All values are copied unchanged from the arguments; none are checked or defaulted.
            this.DisplayName = displayName;
            this.Description = description;
            this.HelpText = helpText;
            // A null DisplayOrder means the category has no explicit order.
            this.DisplayOrder = displayOrder;
            // CreationDate is a non-nullable DateTime, so the caller must supply a real date.
            this.CreationDate = creationDate;
        }

        #endregion Constructor
    }
}
