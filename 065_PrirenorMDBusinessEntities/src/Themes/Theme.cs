namespace Prirenor.MD.BusinessEntities.Themes
{
    using System;
    using Prirenor.Catalog;
    using Prirenor.Catalog.BackwardCompatibility.Entities;

    /// <summary>
    /// Represents a theme metadata
    /// </summary>
    [Serializable]
    public class Theme : MetadataObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Theme"/> class
        /// </summary>
        public Theme()
            : base(Guid.NewGuid(), string.Empty)
        {
            // Both constructors call Initialize, so every theme deploys with its parent.
            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Theme"/> class
        /// </summary>
        /// <param name="id">The theme identifier</param>
        /// <param name="name">The theme name</param>
        public Theme(Guid id, string name)
            : base(id, name)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes this instance
        /// </summary>
        private void Initialize()
        {
            // This is the only thing Initialize sets. The theme's content is held as raw JSON in
            // Json.
            this.DeployOnParent = true;
        }

        /// <summary>
        /// Gets or sets the json
        /// </summary>
        /// <value>The json.</value>
        public string Json { get; set; }

        /// <summary>
        /// Gets the type of metadata object
        /// </summary>
        public override Objects Type
        {
            get { return Objects.Theme; }
        }

        /// <summary>
        /// Themes use Merge as their override style.
        /// </summary>
        public override OverrideStyle OverrideStyle
        {
            get
            {
                return OverrideStyle.Merge;
            }
        }
     }
}
